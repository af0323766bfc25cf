/*
 * Plain user control whose code only loads its XAML, an empty grid.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
  /// <summary>
  /// Logica di interazione per ErrTabVert_50.xaml
  /// </summary>
  public partial class ErrTabVert_50 : UserControl
  {
    public ErrTabVert_50()
    {
      InitializeComponent();
    }
  }
}
