/*
 * Code-behind for a view whose markup is just an empty GrdMain grid.
 */
namespace GalneLix;

/// <summary>
/// Logica di interazione per InfoList_01.xaml
/// </summary>
public partial class InfoList_01 : ViewBase
{
    public InfoList_01()
    {
        InitializeComponent();
    }
}
