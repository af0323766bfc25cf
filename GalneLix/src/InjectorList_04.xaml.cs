/*
 * Loads a view whose grid splits into two equal rows, UpperGrid and LowerGrid.
 */
namespace GalneLix;

/// <summary>
/// Logica di interazione per InjectorList_04.xaml
/// </summary>
public partial class InjectorList_04 : ViewBase
{
    public InjectorList_04()
    {
        InitializeComponent();
    }
}
