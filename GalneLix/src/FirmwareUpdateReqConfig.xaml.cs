/*
 * Writing the firmware again from scratch (FUNC=#=RESETALL): a warning that the unit's
 * configuration is lost and must be made again, the firmware in the unit beside the one that will
 * be written, and the button that starts the writing (FUNC=#=ProgFirmware) under the same rule as
 * an update (FirmManager.UpdateFirmwareEnabled). While the unit is being written the window cannot
 * be closed: the writing closes it (CloseWindow, which sets canClose).
 */
using Seltefen.Priv;

namespace GalneLix
{
    public partial class FirmwareUpdateReqConfig : FirmwareWindowBase
    {
        public FirmwareUpdateReqConfig()
        {
            InitializeComponent();
            DataContext = Dispaccio.Instance.ViewModelOneInstance;
        }
    }
}
