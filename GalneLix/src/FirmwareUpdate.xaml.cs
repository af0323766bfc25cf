/*
 * The firmware update: the firmware and loader in the unit beside the newest available, with its
 * news, and the button that starts the update (FUNC=#=ProgFirmware) when the update is allowed
 * (FirmManager.UpdateFirmwareEnabled). The bar and text follow the update. While the unit is being
 * written the window cannot be closed: the update closes it (CloseWindow, which sets canClose).
 */
using Seltefen.Priv;

namespace GalneLix
{
    public partial class FirmwareUpdate : FirmwareWindowBase
    {
        public FirmwareUpdate()
        {
            InitializeComponent();
            DataContext = Dispaccio.Instance.ViewModelOneInstance;
        }
    }
}
