/*
 * Diagnosis view whose code only loads its XAML, an empty grid.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
  public partial class DiagnosisList_50 : ViewBase
  {
    public DiagnosisList_50()
    {
      InitializeComponent();
    }

  }
}
