/*
 * Loads a view with ucLineControl and MultiplierControl placed in the same grid cell.
 */
namespace GalneLix;

/// <summary>
/// Logica di interazione per LineList_50.xaml
/// </summary>
public partial class LineList_50 : ViewBase
{
    public LineList_50()
    {
        InitializeComponent();
    }
}
