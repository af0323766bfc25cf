/*
 * The constructor only runs InitializeComponent for a view with an empty GrdMain.
 */
namespace GalneLix;

/// <summary>
/// Logica di interazione per InjectorList_03.xaml
/// </summary>
public partial class InjectorList_03 : ViewBase
{
    public InjectorList_03()
    {
        InitializeComponent();
    }
}
