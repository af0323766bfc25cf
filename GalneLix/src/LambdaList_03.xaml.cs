/*
 * Loads its markup only, whose single content is an empty GrdMain grid.
 */
namespace GalneLix;

/// <summary>
/// Logica di interazione per LambdaList_03.xaml
/// </summary>
public partial class LambdaList_03 : ViewBase
{
    public LambdaList_03()
    {
        InitializeComponent();
    }
}
