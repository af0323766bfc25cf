/*
 * Builds a view holding a single empty grid named GrdMain, nothing more.
 */
namespace GalneLix;

/// <summary>
/// Logica di interazione per LambdaList_04.xaml
/// </summary>
public partial class LambdaList_04 : ViewBase
{
    public LambdaList_04()
    {
        InitializeComponent();
    }
}
