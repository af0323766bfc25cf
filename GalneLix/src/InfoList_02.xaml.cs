/*
 * Only loads its markup, a view holding a single empty grid named GrdMain.
 */
namespace GalneLix;

/// <summary>
/// Logica di interazione per InfoList_02.xaml
/// </summary>
public partial class InfoList_02 : ViewBase
{
    public InfoList_02()
    {
        InitializeComponent();
    }
}
