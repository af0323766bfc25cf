/*
 * Diagnosis view with one SafetyCarInfoControl, which its visibility-change handler refreshes.
 */
using System.Windows;

namespace GalneLix
{
  public partial class DiagnosisList_04 : ViewBase
  {
    public DiagnosisList_04() : base()
    {
      InitializeComponent();
    }

    private void ViewBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      gcsafetycar.Refresh();
    }
  }
}
