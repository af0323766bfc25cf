/*
 * Shows the unit's connection state in a status label that shares its grid cell with a port combo,
 * and keeps both in step with the application's working mode. The overrides marshal through the
 * Dispatcher, so they can be called from any thread. The combo lists the listCom key/value pairs,
 * and a pick made while the search is stopped closes any open port and starts a search on that
 * key. The ignoreComboPorte flag keeps combo changes made by code from being taken as such a pick.
 */
using Seltefen.Priv;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per ConnectionInfoPanel03.xaml
    /// </summary>
    public partial class ConnectionInfoPanel03 : UcConnectionInfoBase
    {
        #region Private Fields

        /// <summary>
        /// Set just before code changes the combo selection; the next SelectionChanged clears it
        /// and returns without acting.
        /// </summary>
        private bool ignoreComboPorte;

        #endregion Private Fields

        #region Public Constructors

        public ConnectionInfoPanel03()
        {
            InitializeComponent();

            this.vbCombo.Visibility = Visibility.Hidden;
            this.lblStatus.Visibility = Visibility.Visible;
        }

        #endregion Public Constructors

        #region Public Methods

        public override void Refresh()
        {
            // BeginInvoke queues the work on the UI thread and returns at once, so the working
            // mode is read when the queued work runs, not when Refresh is called.
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if(Dispaccio.Instance.ViewModelOneInstance != null && Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus!=null)
                {
                    if(Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == Seltefen.EnumWorkingMode.On_Connecting)
                    {
                        this.lblStatus.lblTitle.Text = Dispaccio.Instance.GetTranslation("txt_003") + " : " + this.listCom[loopConnectionKey].Value;

                        // SelectedValuePath is Value, so SelectedValue is the entry's shown text,
                        // turned into a string for the comparison; the flag must be set before the
                        // assignment because SelectionChanged fires during it.
                        if(Seltefen.Common.SELTEFENConvert.ToString(this.cmbPorte.SelectedValue) != this.listCom[loopConnectionKey].Value)
                        {
                            this.ignoreComboPorte = true;
                            this.cmbPorte.SelectedValue = this.listCom[loopConnectionKey].Value;
                        }
                    }

                    if(Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == Seltefen.EnumWorkingMode.On_Connected)
                    {
                        this.lblStatus.lblTitle.Text = Dispaccio.Instance.GetTranslation(this.tradCodeConnectionStatus);
                        // This sets the label again with the same key; on the UI thread
                        // Dispatcher.Invoke runs its work inline.
                        ShowComboPort(this.tradCodeConnectionStatus);

                        // The guard sets the flag only when the selection really changes, so the
                        // flag is used up by the event it was meant for.
                        if(this.cmbPorte.SelectedIndex != 0)
                        {
                            this.ignoreComboPorte = true;
                            this.cmbPorte.SelectedIndex = 0;
                        }
                    }

                    if(Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == Seltefen.EnumWorkingMode.On_Disconnect || Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == Seltefen.EnumWorkingMode.OFF_LINE)
                    {
                        // With FirmwareMissed set, the label is left blank instead of showing the
                        // disconnect text.
                        if (Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareMissed)
                        {
                            this.lblStatus.lblTitle.Text = string.Empty;
                        }
                        else
                        {
                            this.lblStatus.lblTitle.Text = Dispaccio.Instance.GetTranslation("txt_012");
                            ShowComboPort("txt_012");
                        }

                        if(this.cmbPorte.SelectedIndex != 0)
                        {
                            this.ignoreComboPorte = true;
                            this.cmbPorte.SelectedIndex = 0;
                        }
                    }

                    if(Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == Seltefen.EnumWorkingMode.On_FlashErrors)
                    {
                        this.lblStatus.lblTitle.Text = Dispaccio.Instance.GetTranslation("txt_482");
                        ShowComboPort("txt_482");
                       
                    }
                }
            }));
        }

        /// <summary>
        /// Only sets the status label: an empty key falls back to "txt_001", and any other string
        /// is used as the translation key; Invoke blocks the caller until this is done.
        /// </summary>
        public override void ShowComboPort(string changeStatus)
        {
            if (changeStatus == string.Empty)
            {
                this.Dispatcher.Invoke(new System.Action(() =>
                {
                    this.lblStatus.lblTitle.Text = Dispaccio.Instance.GetTranslation("txt_001");
                }));
            }
            else
            {
                this.Dispatcher.Invoke(new System.Action(() =>
                {
                    this.lblStatus.lblTitle.Text = Dispaccio.Instance.GetTranslation(changeStatus);
                }));
            }
        }

        #endregion Public Methods

        #region Private Methods

        private void UcConnectionInfoBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires each time the control re-enters the visual tree; the inherited loaded
            // flag lets only the first one start a search, and later ones just refresh.
            if (this.loaded == false)
            {
                this.loaded = true;
                this.lblStatus.lblTitle.Text = Dispaccio.Instance.GetTranslation("txt_004");

                if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                    return;

                startThreadFindPort();
            }
            else
            {
                Refresh();
            }
        }

        #endregion Private Methods

        #region Default

        public override void ShowPB1()
        {
            // Invoke makes the caller wait until the bar is shown; Hidden keeps its layout space.
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                this.PortProgressBar.Visibility = Visibility.Visible;
            }));
        }

        public override void HidePB1()
        {
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                this.PortProgressBar.Visibility = Visibility.Hidden;
            }));
        }

        public override void SetActiveConnectionInfo()
        {
            base.SetActiveConnectionInfo();

            // Marks the search as stopped, which is what lets cmbPorte_SelectionChanged act on a
            // user's pick.
            this._stopSearchCom = true;

            SaveConnPort();
        }

        public override void UpdatePortList()
        {
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                // Clearing first makes the combo rebuild its items even when listCom is the same
                // instance, because assigning an unchanged reference does nothing.
                this.cmbPorte.ItemsSource = null;
                this.cmbPorte.ItemsSource = this.listCom;
                this.cmbPorte.SelectedIndex = 0;
            }));
        }

        public override void UpdateLabelStatus(string tx)
        {
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                // Shows tx as given, with no translation lookup.
                this.lblStatus.lblTitle.Text = tx;
            }));
        }

        private void ucPulsanteImg_OnBtnClick(object sender, System.EventArgs e)
        {
            this.vbCombo.Visibility = Visibility.Hidden;
            this.lblStatus.Visibility = Visibility.Visible;

            OnlyPolling = false;

            // Outside On_Connecting the button clears portOnPolling and starts a new search;
            // during On_Connecting it marks the search as stopped, so that no other port is tried,
            // and stops the communication, which ends the connection in progress.
            if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode != Seltefen.EnumWorkingMode.On_Connecting)
            {
                this.portOnPolling = string.Empty;
                startThreadFindPort();
            }
            else
            {
                this._stopSearchCom = true;

                if (Dispaccio.Instance.MotoreComunicazione != null)
                {
                    Dispaccio.Instance.MotoreComunicazione.ComunicationStop(true);
                    this.lblStatus.lblTitle.Text = Dispaccio.Instance.GetTranslation("txt_001");
                }
            }
        }

        private void cmbPorte_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Checked first so that the flag is used up by exactly one event, even one whose
            // selected item is null.
            if (this.ignoreComboPorte == true)
            {
                this.ignoreComboPorte = false;
                return;
            }

            if (this.cmbPorte.SelectedItem == null)
                return;

            // Picks count only while the search is stopped; during a search, Refresh moves the
            // combo to listCom[loopConnectionKey].
            if (this._stopSearchCom == false)
                return;


            System.Collections.Generic.KeyValuePair<string, string> selectedPort = (System.Collections.Generic.KeyValuePair<string, string>)this.cmbPorte.SelectedItem;

            this.vbCombo.Visibility = Visibility.Hidden;
            this.lblStatus.Visibility = Visibility.Visible;


            // Any open port is stopped and closed before the chosen entry is tried.
            if (Dispaccio.Instance.MotoreComunicazione != null && Dispaccio.Instance.MotoreComunicazione.PortOpen())
            {
                Dispaccio.Instance.MotoreComunicazione.ComunicationStop(true);
                Dispaccio.Instance.MotoreComunicazione.PortClose();
            }

            // Key "0" only closes the port; any other key becomes portOnPolling and clears
            // _stopSearchCom, so later picks are ignored until the search stops again.
            if (selectedPort.Key != "0")
            {
                this._stopSearchCom = false;
                this.portOnPolling = selectedPort.Key;
                startThreadFindPort();
            }
        }

        private void ucPulsanteImg_OnBtnPreviewMouseRightButtonDown(object sender, System.EventArgs e)
        {
            // Right-click swaps which of the two overlapping views is shown.
            if (this.vbCombo.Visibility == Visibility.Visible)
            {
                this.vbCombo.Visibility = Visibility.Hidden;
                this.lblStatus.Visibility = Visibility.Visible;
            }
            else
            {
                this.vbCombo.Visibility = Visibility.Visible;
                this.lblStatus.Visibility = Visibility.Hidden;
            }
        }

        #endregion Default
    }
}
