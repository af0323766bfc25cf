/*
 * Ties the four adaptivity maps to whether this view is visible. Showing the view reads the Isto
 * map, then activates all four maps by request. Hiding it deactivates them. The XAML wires
 * IsVisibleChanged to the handler, and designer mode skips it so the designer never reaches
 * Dispaccio.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for AdaptivityMapList_04.xaml
    /// </summary>
    public partial class AdaptivityMapList_04 : ViewBase
    {
        public AdaptivityMapList_04()
        {
            InitializeComponent();
        }

        private void ViewBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            if ((bool)e.NewValue)
            {
                // ReadMap runs before any activation, so the Isto map is read before it is
                // activated together with Benz, Gas and Ris.
                Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AdaptMapIsto.ReadMap();
                Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AdaptMapBenz.ActivateByRequest(true);
                Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AdaptMapGas.ActivateByRequest(true);
                Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AdaptMapRis.ActivateByRequest(true);
                Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AdaptMapIsto.ActivateByRequest(true);
            }
            else
            {
                // Hiding deactivates the same four maps in the same order but reads nothing.
                Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AdaptMapBenz.ActivateByRequest(false);
                Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AdaptMapGas.ActivateByRequest(false);
                Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AdaptMapRis.ActivateByRequest(false);
                Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AdaptMapIsto.ActivateByRequest(false);
            }
        }
    }
}
