/*
 * The firmware update: the firmware and loader in the unit beside the newest available, with its
 * news, and the button that starts the update (FUNC=#=ProgFirmware) when the update is allowed
 * (FirmManager.UpdateFirmwareEnabled). The bar and text follow the update. While the unit is being
 * written the window cannot be closed: the update closes it (CloseWindow, which sets canClose).
 */
using System.ComponentModel;
using System.Windows;
using Seltefen.Priv;

namespace GalneLix
{
    public partial class FirmwareUpdate : Window
    {
        public FirmwareUpdate()
        {
            InitializeComponent();
            DataContext = Dispaccio.Instance.ViewModelOneInstance;
        }

        /// <summary>Set by the program when it closes the window itself.</summary>
        public bool canClose { get; set; }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = !canClose && Dispaccio.Instance.ViewModelOneInstance.FirmManager.IsUpdatingFirmware;
        }
    }
}
