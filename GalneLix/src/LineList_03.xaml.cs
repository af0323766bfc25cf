/*
 * Loads the line's commands (LineTabOri), MultiplierControl and below them ucLineControl.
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
