/*
 * Screen with a ucPulsanteText button and a ucECUinfo_10 panel. The click handler checks the
 * shared working mode: in WEBRESPONSE mode it asks the communication engine to refresh four view
 * model values by their message codes, and in any other mode it shows a message box instead.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Seltefen.Models;
using Seltefen.Priv;

namespace GalneLix
{
/// <summary>
/// Interaction logic for Main_10.xaml
/// </summary>
public partial class Main_10 : UserControl
{
    public Main_10()
    {
        InitializeComponent();
    }

    private void Update_Param_OnBtnClick(object sender, EventArgs e)
    {
        if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == Seltefen.EnumWorkingMode.WEBRESPONSE)
        {
            // One request per value, identified by its CodMessage and always sent with false as
            // the second argument, in this fixed order.
            Dispaccio.Instance.MotoreComunicazione.RichiestaAggiornamentoMessaggio(Dispaccio.Instance.ViewModelOneInstance.TEMPOINIETTATA_0.CodMessage, false);
            Dispaccio.Instance.MotoreComunicazione.RichiestaAggiornamentoMessaggio(Dispaccio.Instance.ViewModelOneInstance.VAL_PID_00.CodMessage, false);
            Dispaccio.Instance.MotoreComunicazione.RichiestaAggiornamentoMessaggio(Dispaccio.Instance.ViewModelOneInstance.VAL_PID_01_A.CodMessage, false);
            Dispaccio.Instance.MotoreComunicazione.RichiestaAggiornamentoMessaggio(Dispaccio.Instance.ViewModelOneInstance.VAL_PID_21_A.CodMessage, false);
        }
        else
        {
            // Uses the Windows Forms MessageBox, not WPF's, and puts the current SwWorkingMode
            // into the text so the user sees which mode blocked the refresh.
            System.Windows.Forms.MessageBox.Show("Sono " + Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode.ToString() + ", solo quando sono collegato al simulatore posso aggiornare.", "Impossibile aggiornare parametri");
        }
    }
}
}
