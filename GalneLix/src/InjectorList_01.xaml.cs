/*
 * Code-behind that just builds a view holding one empty GrdMain grid.
 */
namespace GalneLix;

/// <summary>
/// Logica di interazione per InjectorList_01.xaml
/// </summary>
public partial class InjectorList_01 : ViewBase
{
    public InjectorList_01()
    {
        InitializeComponent();
    }
}
