/*
 * Start screen with a menu for exit, connection, language and help, plus connection info and a
 * firmware notice label. On Loaded it fills the language submenu and translates the menu headers.
 * Refresh, from IRefresh, translates the headers again and picks the firmware notice code. The
 * connect and disconnect items drive the ucCon checkbox and call its click handler directly, so
 * the menu and the checkbox share one state. Creating the screen sets StaticInfo.ReturnTomain to
 * true.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Seltefen.Priv;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for Main_07.xaml
    /// </summary>
    public partial class Main_07 : UserControl, IRefresh
    {
        public Main_07()
        {
            InitializeComponent();
            StaticInfo.ReturnTomain = true;
        }

        private void bExit_ItemClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // StaticInfo.MainWin must already be set before this item is used.
            StaticInfo.MainWin.Close();
        }

        private void bConnetti_ItemClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Accensione...
            if (!ucCon.ckConnetti.IsChecked.GetValueOrDefault())
            {
                ucCon.ckConnetti.IsChecked = true;
                // Setting IsChecked in code does not raise Click in WPF, so the handler is called
                // by hand and must accept a null sender and null args.
                ucCon.ckConnetti_Click(null, null);
            }
        }

        private void bDisconnetti_ItemClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // spegnimento...
            if (ucCon.ckConnetti.IsChecked.GetValueOrDefault())
            {
                ucCon.ckConnetti.IsChecked = false;
                ucCon.ckConnetti_Click(null, null);
            }
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Lingue();
            TraduzioniBarra();
        }

        private void ucPulsanteSalva_OnBtnClick(object sender, EventArgs e)
        {
            Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.FileManagerSaveMode = true;
        }

        private void ucPulsanteCarica_OnBtnClick(object sender, EventArgs e)
        {
            Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.FileManagerSaveMode = false;
        }

        public void Refresh()
        {
            // The headers are set at once, so Refresh must run on the UI thread. The notice logic
            // below is only queued to the dispatcher and runs later.
            TraduzioniBarra();
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                if (Dispaccio.Instance.ViewModelOneInstance != null)
                {
                    // Order of precedence: FLASH_MEMORY mode first, then a needed update, then a
                    // recommended one, then the WEBRESPONSE date check.
                    if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == Seltefen.EnumWorkingMode.FLASH_MEMORY)
                    {
                        lblFirmUpdate.TradCode = "txt_595";
                    }
                    else
                    {
                        switch (Dispaccio.Instance.ViewModelOneInstance.FirmManager.UpdateFirmwareType)
                        {
                            case Seltefen.EnumFirmwareUpdateType.FWUPDATE_SW_NEEDED:
                                lblFirmUpdate.TradCode = "txt_018";
                                break;
                            case Seltefen.EnumFirmwareUpdateType.FWUPDATE_SW_RECCOM:
                                lblFirmUpdate.TradCode = "txt_017";
                                break;
                            default:
                                // If nothing below matches, TradCode is left as it was, and the
                                // label keeps its previous code.
                                if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == Seltefen.EnumWorkingMode.WEBRESPONSE)
                                {
                                    // Example: a FirmwareReadDate one day later than
                                    // FirmwareLastAvail.Date selects txt_494. An equal or earlier
                                    // date, or a null FirmwareLastAvail, changes nothing.
                                    if (Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareLastAvail != null &&
                                        Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareReadDate > Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareLastAvail.Date)
                                    {
                                        lblFirmUpdate.TradCode = "txt_494";
                                    }
                                }
                                break;
                        }
                    }
                }

                // Called in every case, even when the view model is null and no code was chosen.
                lblFirmUpdate.Refresh();


            }));
        }

        // Language
        private void Lingue()
        {
            // In the designer it returns before touching Dispaccio.Instance or the submenu.
            if (DesignerProperties.GetIsInDesignMode(this))
            { // nel caso sono in Design ritorno
                return;
            }

            // Clearing first keeps entries from doubling when Loaded fires again, which WPF does
            // when the control is added back to the visual tree.
            bLingua.Items.Clear();

            for (int i = 0; i < Dispaccio.Instance.DictionarList.Count; i++)
            {
                MenuItem mnu = new MenuItem();
                mnu.Header = Dispaccio.Instance.DictionarList[i].Name;
                // The bound command receives the LANGUAGE=#= prefix followed by the dictionary
                // code.
                mnu.CommandParameter = "LANGUAGE=#=" + Dispaccio.Instance.DictionarList[i].CodDictionar;
                // Entries with a null or empty ImgName get no icon.
                if (Dispaccio.Instance.DictionarList[i].ImgName != null && Dispaccio.Instance.DictionarList[i].ImgName != string.Empty)
                {
                    //  The syntax: /{AssemblyName};component/resourcePath/filename.extension (note: paths are case-sensitive).
                    string assName = Assembly.GetExecutingAssembly().GetName().Name;
                    // ImgName must name a resource file under the Img folder of this assembly.
                    BitmapImage bmp = new BitmapImage(new Uri("pack://application:,,,/" + assName + ";component/Img/" + Dispaccio.Instance.DictionarList[i].ImgName));
                    mnu.Icon = new System.Windows.Controls.Image
                    {
                        Source = bmp,
                        Height = 20
                    };
                }

                // mi bindo
                mnu.SetBinding(MenuItem.CommandProperty, "btnCommand");

                // e lo aggiungo al menu
                bLingua.Items.Add(mnu);
            }
        }

        #region Traduzioni
        private void TraduzioniBarra()
        {
            // Runs on Loaded and on every Refresh, so a language change reaches these headers once
            // Refresh is called.
            bsFile.Header = Dispaccio.Instance.GetTranslation("txt_556");
            bExit.Header = Dispaccio.Instance.GetTranslation("menu_016");
            bsConnetti.Header = Dispaccio.Instance.GetTranslation("txt_557");
            bConnetti.Header = Dispaccio.Instance.GetTranslation("txt_558");
            bDisconnetti.Header = Dispaccio.Instance.GetTranslation("txt_008");
            bsImpostazioni.Header = Dispaccio.Instance.GetTranslation("txt_560");
            bLingua.Header = Dispaccio.Instance.GetTranslation("menu_007");
            bsAiuto.Header = Dispaccio.Instance.GetTranslation("txt_559");
            bIstruzioni.Header = Dispaccio.Instance.GetTranslation("txt_481");
            bInformazioni.Header = Dispaccio.Instance.GetTranslation("menu_017");
        }
        #endregion


    }
}
