/*
 * Switches between two compensation pages that share the same grid row. Each button shows its own
 * page, hides the other, refreshes the shared RefreshTarget control, then makes the page's
 * ucGridComp2 children visible. Clicking the button of the page already shown does nothing.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
  public partial class ucCompsControl : UserControl
  {
    public ucCompsControl()
    {
      InitializeComponent();

    }

    private void btn_1_Click(object sender, RoutedEventArgs e)
    {
      if (PageOne.Visibility !=  Visibility.Visible) {
        PageOne.Visibility = Visibility.Visible;
        PageTwo.Visibility = Visibility.Hidden;
        RefreshTarget.Refresh();
        ChildControls childControls = new ChildControls();
        // Only results of type ucGridComp2 are forced visible; anything else GetChildren returns
        // keeps its current visibility.
        var children = childControls.GetChildren(PageOne, 1).OfType<ucGridComp2>();
        foreach (var child in children) {
          child.Visibility = Visibility.Visible;
        }
      }
    }

    private void btn_2_Click(object sender, RoutedEventArgs e)
    {
      if (PageTwo.Visibility != Visibility.Visible) {
        PageTwo.Visibility = Visibility.Visible;
        PageOne.Visibility = Visibility.Hidden;
        RefreshTarget.Refresh();
        ChildControls childControls = new ChildControls();
        var children = childControls.GetChildren(PageTwo, 1).OfType<ucGridComp2>();
        foreach (var child in children) {
          child.Visibility = Visibility.Visible;
        }
      }
    }
  }
}
