/*
 * Loads ucLineControl and MultiplierControl, which overlap in one cell of GrdMain.
 */
namespace GalneLix;

/// <summary>
/// Logica di interazione per LineList_03.xaml
/// </summary>
public partial class LineList_03 : ViewBase
{
    public LineList_03()
    {
        InitializeComponent();
    }
}
