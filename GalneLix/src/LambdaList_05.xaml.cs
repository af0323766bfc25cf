/*
 * The constructor loads a view made of one empty GrdMain grid.
 */
namespace GalneLix;

/// <summary>
/// Logica di interazione per LambdaList_05.xaml
/// </summary>
public partial class LambdaList_05 : ViewBase
{
    public LambdaList_05()
    {
        InitializeComponent();
    }
}
