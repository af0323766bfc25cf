/*
 * Diagnosis view with one SafetyCarInfoControl, which its visibility-change handler refreshes.
 */
using System.Windows;

namespace GalneLix
{
  public partial class DiagnosisList_01 : ViewBase
  {
    public DiagnosisList_01() : base()
    {
      InitializeComponent();
    }

    private void ViewBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      gcsafetycar.Refresh();
    }
  }
}
