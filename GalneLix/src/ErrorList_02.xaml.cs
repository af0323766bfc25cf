/*
 * Error view whose code only loads XAML holding one BorderHostGroupView.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
  public partial class ErrorList_02 : ViewBase
  {
    public ErrorList_02()
    {
      InitializeComponent();
    }
  }
}
