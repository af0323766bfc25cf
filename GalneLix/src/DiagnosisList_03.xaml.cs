/*
 * Diagnosis view; constructing it sets the global StaticInfo.HideCockpit flag to true.
 */
using System.Windows.Controls;

namespace GalneLix
{
  public partial class DiagnosisList_03 : ViewBase
  {
    public DiagnosisList_03()
    {
      InitializeComponent();
      StaticInfo.HideCockpit = true;
    }
  }
}
