/*
 * Only loads its markup, one empty grid named GrdMain, nothing else.
 */
namespace GalneLix;

/// <summary>
/// Logica di interazione per InjectorList_50.xaml
/// </summary>
public partial class InjectorList_50 : ViewBase
{
    public InjectorList_50()
    {
        InitializeComponent();
    }
}
