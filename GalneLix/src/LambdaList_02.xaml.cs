/*
 * Code-behind with no logic beyond loading one empty GrdMain grid.
 */
namespace GalneLix;

/// <summary>
/// Logica di interazione per LambdaList_02.xaml
/// </summary>
public partial class LambdaList_02 : ViewBase
{
    public LambdaList_02()
    {
        this.InitializeComponent();
    }
}
