/*
 * Eight label-and-button rows where a click starts an on/off test for that row's injector, unless
 * a test is already running; the request runs on a background thread.
 */
using System;


namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per InjectorGroupControl39.xaml
    /// </summary>
    public partial class InjectorGroupControl39
    {
        public InjectorGroupControl39()
        {
            this.InitializeComponent();
        }

        private void ucInj_OnBtnClick(object sender, EventArgs e)
        {
            // Button names Btn0 to Btn7 give the injector index, so Btn3 yields "3".
            var inj = ((ucPulsanteImg)sender).Name.Replace("Btn", string.Empty);
            
            if (!Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsInjOnOff)
            {
                // Set here, on the click's own thread, so a second click sees the test running.
                Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsInjOnOff = true;
                new System.Threading.Thread(() =>
                {
                    Seltefen.Priv.Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=InjOnOff#" + inj);
                }).Start();
            }
        }

    }
}
