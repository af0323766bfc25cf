/*
 * The Bluetooth end-of-line test: the button starts the test (a scan, then each unit found is
 * tested) or asks a running one to stop after the units in progress. The state of the test and
 * the outcome of each unit are shown again when a round of tests ends.
 */
using System;
using System.Linq;
using Seltefen.Priv;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per GroupControl30.xaml
    /// </summary>
    public partial class GroupControl30
    {
        public GroupControl30()
        {
            this.InitializeComponent();
            Dispaccio.Instance.MotoreComunicazione.OnFinishCollaudo += (s, e) => Dispatcher.BeginInvoke(new Action(ShowCollaudo));
        }

        private void btnCollaudo_OnBtnClick(object sender, EventArgs e)
        {
            Dispaccio.Instance.ViewModelOneInstance.BottoneCollBT.ToggleStatoBottone();
            ShowCollaudo();
        }

        private void ShowCollaudo()
        {
            ViewModelOne vm = Dispaccio.Instance.ViewModelOneInstance;
            lblStato.Text = vm.BottoneCollBT.StaPistolando.ToString();
            devices.ItemsSource = vm.ListaDispositivi.Select(x => x.Name + " " + x.MacAddress + " " + x.StatoCollaudo).ToList();
        }
    }
}
