/*
 * Base of the screens opened from the menu: refreshing a screen refreshes every control in it
 * that can be refreshed (panels re-check the user level, labels translate again).
 */
using System.Linq;
using System.Windows.Controls;

namespace GalneLix
{
    public class ViewBase : UserControl, IRefresh
    {
        public virtual void Refresh()
        {
            foreach (IRefresh r in new ChildControls().GetChildren(this, int.MaxValue).OfType<IRefresh>())
                r.Refresh();
        }
    }
}
