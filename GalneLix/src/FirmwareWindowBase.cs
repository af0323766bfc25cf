/*
 * Base of the windows that write the firmware (FirmwareUpdate, FirmwareUpdateReqConfig): while the
 * unit is being written the window cannot be closed; the writing closes it (CloseWindow, which sets
 * canClose).
 */
using System.ComponentModel;
using System.Windows;
using Seltefen.Priv;

namespace GalneLix
{
    public class FirmwareWindowBase : Window
    {
        /// <summary>Set by the program when it closes the window itself.</summary>
        public bool canClose { get; set; }

        protected void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = !canClose && Dispaccio.Instance.ViewModelOneInstance.FirmManager.IsUpdatingFirmware;
        }
    }
}
