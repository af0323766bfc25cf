/*
 * Emission view whose code only loads its XAML, an empty grid.
 */
namespace GalneLix
{
  public partial class EmissionList_03 : ViewBase
  {
    public EmissionList_03()
    {
      InitializeComponent();
    }
  }
}
