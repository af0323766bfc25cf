/*
 * Loads its markup only, a single empty grid named GrdMain, no logic.
 */
namespace GalneLix;

/// <summary>
/// Logica di interazione per InjectorList_02.xaml
/// </summary>
public partial class InjectorList_02 : ViewBase
{
    public InjectorList_02()
    {
        InitializeComponent();
    }
}
