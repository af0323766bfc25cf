/*
 * Connection control with a connect toggle: checking it starts a search over every port,
 * unchecking it stops the search and the link. The label shows the engine's text for the link and
 * the toggle follows whether the unit is connected.
 */
using System;
using System.Windows;
using Seltefen;
using Seltefen.Priv;

namespace GalneLix
{
    public partial class UcConnectionInfo_01 : UcConnectionInfoBase
    {
        public UcConnectionInfo_01()
        {
            InitializeComponent();
        }

        /// <summary>Also called by the start screen's menu with null arguments.</summary>
        public void ckConnetti_Click(object sender, RoutedEventArgs e)
        {
            if (ckConnetti.IsChecked.GetValueOrDefault())
            {
                OnlyPolling = false;
                portOnPolling = string.Empty;
                startThreadFindPort();
            }
            else
            {
                _stopSearchCom = true;
                Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=CloseComunication");
            }
        }

        public override void Refresh()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (Dispaccio.Instance.ViewModelOneInstance == null)
                    return;
                EnumWorkingMode mode = Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode;
                lblStatus.lblTitle.Text = Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ConnectionStatusString;
                ckConnetti.IsChecked = mode == EnumWorkingMode.On_Connecting || Dispaccio.Instance.MotoreComunicazione.IsConnected;
            }));
        }

        public override void ShowPB1()
        {
            Dispatcher.Invoke(() => PortProgressBar.Visibility = Visibility.Visible);
        }

        public override void HidePB1()
        {
            Dispatcher.Invoke(() => PortProgressBar.Visibility = Visibility.Hidden);
        }

        /// <summary>Shows the translation of changeStatus, or of "txt_001" when it is empty.</summary>
        public override void ShowComboPort(string changeStatus)
        {
            UpdateLabelStatus(Dispaccio.Instance.GetTranslation(changeStatus == string.Empty ? "txt_001" : changeStatus));
        }

        public override void UpdateLabelStatus(string tx)
        {
            Dispatcher.Invoke(() => lblStatus.lblTitle.Text = tx);
        }

        /// <summary>This control offers no port to pick: the search it starts tries them all.</summary>
        public override void UpdatePortList()
        {
            Dispatcher.Invoke(() => ckConnetti.ToolTip = string.Join(Environment.NewLine, listCom.ConvertAll(x => x.Value)));
        }
    }
}
