/*
 * Screen with a ucECUinfo_03 panel, a language button and a warning grid. Refresh sets the grid's
 * visibility from the working mode and the cylinder count of the firmware in use.
 */
using Seltefen.Priv;
using Seltefen.Models;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for Main_04.xaml
    /// </summary>
    public partial class Main_04 : UserControl, IRefresh
    {
        public Main_04()
        {
            InitializeComponent();
        }

        // ===================================== INTERFACCIA IRefresh ==================================================
        public virtual void Refresh()
        {

            // DEMO mode always shows the warning and skips the firmware checks below.
            if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == Seltefen.EnumWorkingMode.DEMO)
            {
                gridWarningKey.Visibility = Visibility.Visible;
                return;
            }

            // With no read mask, the warning keeps whatever visibility it already had.
            if (Dispaccio.Instance.ViewModelOneInstance.FirmManager.MaskRead == null)
            {
                return;
            }

            // Example: NCil 8 shows the warning, while 6 or fewer hides it. Hidden still reserves
            // the grid's layout space.
            if (Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareInUse.Hardware.NCil > 6)
            {
                gridWarningKey.Visibility = Visibility.Visible;
            }
            else
            {
                gridWarningKey.Visibility = Visibility.Hidden;
            }

        }

    }
}
