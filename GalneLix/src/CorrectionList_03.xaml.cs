/*
 * Shows or hides the third grid column by user access level: on each Refresh it gets zero width,
 * or its 0.9 star share from the XAML.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Seltefen.Priv;

namespace GalneLix
{
  public partial class CorrectionList_03 : ViewBase
  {
    public CorrectionList_03()
    {
      InitializeComponent();
      // Outside the designer the column starts collapsed until Refresh checks the level.
      if (!DesignerProperties.GetIsInDesignMode(this)) {
        Col3.Width = new GridLength(0, GridUnitType.Star);
      }
    }

    public override void Refresh()
    {
      if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel < StaticInfo.Levels.UNSECURE) {
        Col3.Width = new GridLength(0, GridUnitType.Star);
      } else {
        Col3.Width = new GridLength(0.9, GridUnitType.Star);
      }
      base.Refresh();
    }
  }
}
