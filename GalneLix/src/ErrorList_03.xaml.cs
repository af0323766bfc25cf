/*
 * Error view whose code only loads its XAML, which holds one BorderHostGroupView named InfoPanel.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
  /// <summary>
  /// Logica di interazione per ErrorList_03.xaml
  /// </summary>
  public partial class ErrorList_03 : ViewBase
  {
    public ErrorList_03()
    {
      InitializeComponent();
    }

  }
}
