/*
 * Only loads the markup, an empty grid called GrdMain, with no behaviour.
 */
namespace GalneLix;

/// <summary>
/// Logica di interazione per LambdaList_50.xaml
/// </summary>
public partial class LambdaList_50 : ViewBase
{
    public LambdaList_50()
    {
        InitializeComponent();
    }
}
