/*
 * The large bottom bar of a map screen: a panel that follows the user level like the other
 * bottom bars (BorderPanelGroup). It lives in the global namespace, where MapBottomBarView's
 * markup looks for it.
 */
public partial class BottomBarLarge : GalneLix.gcBase
{
    public BottomBarLarge()
    {
        InitializeComponent();
    }
}
