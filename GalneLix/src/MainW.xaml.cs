/*
 * Builds the application's main window. The constructor runs the first setup stage, checks for
 * updates and licence expiry, and then either reports the expiry to Sentry and ends the process or
 * goes on to the second setup stage. The first stage registers this window in StaticInfo, wires
 * Dispaccio's shared services and merges the theme. The second stage picks the cockpit panel, sets
 * window limits and state, and binds Tag so that working-mode changes refresh the view. Closing
 * chooses between staying open, going back to a menu, asking to save, or saving the profile and
 * exiting.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Seltefen.Common;
using Seltefen.Priv;
using Sentry;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per MainW.xaml
    /// </summary>
    public partial class MainW : windowBase, IRefresh
    {
        /// <summary>
        /// Helper whose checks the constructor calls in a fixed order: update check, then expiry
        /// check, then expiry warning.
        /// </summary>
        private readonly Shared shared = new Shared();
        /// <summary>
        /// The resize and visibility handlers do nothing while this is false; it is public and this
        /// class never sets it.
        /// </summary>
        public  bool    init = false;

        public MainW()
        {
            // In the designer, returns before any process, licence or Dispaccio work runs.
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            Visibility = Visibility.Hidden;
            // Runs first so that the theme and Dispaccio's CommonUse instance exist before any
            // check runs.
            InitBeforeSWNotExpired();
            shared.CheckUpdateSW(false);
            // When expired, it sends one Sentry Info message with a tag and a context, flushes it,
            // shows a modal message box and exits with code 0, so InitAfterSWNotExpired never
            // runs.
            if (shared.CheckExpire())
            {
                // SE SCADUTO SENTRY
                SentrySdk.CaptureMessage("Software expired", scope =>
                {
                    scope.SetTag("log.type", "expire.expired");

                    // The anonymous object gives the event the expiry date, the last online date
                    // (nullable, read through ?.), today's UTC date and the result of the expiry
                    // check.
                    scope.Contexts["expire.expired"] = new
                    {
                        ExpireDate = Execution.Scadenza.Date,
                        OnlineDate = Dispaccio.Instance.UserProfileSettingsInUse.LastOnlineDate?.Date, // PuÃ² essere nulla
                        OfflineDate = DateTime.UtcNow.Date,
                        ExpireTriggeredBy = Dispaccio.Instance.ExpireCheckResult.ToString()
                    };

                }, SentryLevel.Info);

                // Flushing before Environment.Exit keeps the queued event from being dropped when
                // the process ends.
                SentrySdk.Flush(); // Assicura invio prima di exit
                
                // Shows a fixed generic error text, not an expiry message; after OK the process
                // exits.
                System.Windows.MessageBox.Show(
                    "Fatal internal error" + Environment.NewLine + Environment.NewLine + "STOP 0xC000021A",
                    "Error", MessageBoxButton.OK, MessageBoxImage.Hand
                );
                Environment.Exit(0);
            }

            // Reached only when the licence is not expired.
            shared.CheckExpireWarning();
            InitAfterSWNotExpired();
        }

        /// <summary>
        /// Merges a theme dictionary into the application resources and falls back to
        /// Themes/Styles.xaml. The requested name is used only when it is non-empty and its
        /// extension is exactly ".xaml"; the match is case-sensitive, so "X.XAML" falls back. A Uri
        /// that fails to load throws and also falls back. Returns false only when the fallback
        /// fails too; then nothing is merged and SetStyle is not called.
        /// </summary>
        private bool LoadUIStyle(string ThemeName = @"Themes/Styles.xaml")
        {
            ResourceDictionary parValXaml = new ResourceDictionary();
            bool open = false;

            if (!string.IsNullOrEmpty(ThemeName))
            {
                if (System.IO.Path.GetExtension(ThemeName) == ".xaml")
                {
                    try
                    {
                        parValXaml.Source = new Uri(ThemeName, UriKind.Relative);
                        open = true;
                    }
                    catch
                    {
                        open = false;
                    }
                }
                else
                {
                    open = false;
                }
            }

            if (!open)
            {
                try
                {
                    parValXaml.Source = new Uri(@"Themes/Styles.xaml", UriKind.Relative);
                    open = true;
                }
                catch
                {
                    open = false;
                }
            }

            if (open)
            {
                Application.Current.Resources.MergedDictionaries.Add(parValXaml);
                SetStyle();

                BrushNameToBrushConverter colorConverter = new BrushNameToBrushConverter();
                StaticInfo.DefaultTextColor = (Brush)colorConverter.Convert("DefaultTextColor", null, null, null);
            }
            return open;
        }


        private void InitBeforeSWNotExpired()
        {
            //se l'app è già in esecuzione termina
            KillSameProcess();

            // InitializeComponent runs before StaticInfo.MainWin is set, so the named panels and
            // lblFenridor already exist when other code reaches them through it.
            InitializeComponent();

            StaticInfo.MainWin = this;

            // Language
            DefLanguage.Init();

            Dispaccio.Instance.AfterParametersInit += new EventHandler(Instance_AfterParametersInit);

            Dispaccio.Instance.CommonUseIntance = new CommonUseWin();
            Dispaccio.Instance.CommonUseIntance.CreatePath();
            Dispaccio.Instance.CommonUseIntance.CanCloseUpdateMessage = true;

            // The path comes from the distribution, e.g. ThemeName "Styles" gives "Themes/Styles.xaml". If
            // even the fallback fails, the text colour defaults to black.
            if (!this.LoadUIStyle("Themes/" + Dispaccio.Instance.DistributionInUse.ThemeName + ".xaml"))
                StaticInfo.DefaultTextColor = System.Windows.Media.Brushes.Black;
        }
        
        private void InitAfterSWNotExpired()
        {
            SnapsToDevicePixels = false;

            // Each cockpit position maps to its docked panel. Nascosto uses the bottom panel and
            // sets HideCockpit, so new views keep the cockpit hidden; any unknown value uses the
            // bottom panel without setting it.
            switch (Dispaccio.Instance.DistributionInUse.CockpitPosition)
            {
                case (int)DistribCockpitPos.COCKPIT_POS.Sopra:
                    StaticInfo.pnlCockpit = pnlCockpitSopra;
                    break;

                case (int)DistribCockpitPos.COCKPIT_POS.Destra:
                    StaticInfo.pnlCockpit = pnlCockpitDx;
                    break;

                case (int)DistribCockpitPos.COCKPIT_POS.Sinistra:
                    StaticInfo.pnlCockpit = pnlCockpitSx;
                    break;

                case (int)DistribCockpitPos.COCKPIT_POS.Sotto:
                    StaticInfo.pnlCockpit = pnlCockpitSotto;
                    break;

                case (int)DistribCockpitPos.COCKPIT_POS.Nascosto:
                    StaticInfo.pnlCockpit = pnlCockpitSotto;
                    StaticInfo.HideCockpit = true;
                    break;

                default:
                    StaticInfo.pnlCockpit = pnlCockpitSotto;
                    break;
            }

            // A minimum is applied only when the primary screen's working area can hold it, e.g. a
            // 1366x700 area gets MinWidth 1024 but no MinHeight.
            if (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width >= 1024)
                MinWidth = 1024;

            if (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height >= 720)
                MinHeight = 720;

            // An explicit profile choice wins; any other value restores LastWindowState, the int
            // that Window_Closing saves from WindowState.
            if (Dispaccio.Instance.UserProfileSettingsInUse.StartingWindowState == (int)UserProfile.WSTATE.Maximize)
                WindowState = WindowState.Maximized;
            else if (Dispaccio.Instance.UserProfileSettingsInUse.StartingWindowState == (int)UserProfile.WSTATE.Normal)
                WindowState = WindowState.Normal;
            else if (Dispaccio.Instance.UserProfileSettingsInUse.StartingWindowState == (int)UserProfile.WSTATE.Minimize)
                WindowState = WindowState.Minimized;
            else
                WindowState = (WindowState)Dispaccio.Instance.UserProfileSettingsInUse.LastWindowState;

            Title = Dispaccio.Instance.DistributionInUse.Name;

            // Tag mirrors ApplicationStatus.SwWorkingMode through the DataContext, and the
            // descriptor calls ChangeConnectionStatusEvent each time that value changes.
            this.SetBinding(TagProperty, "ApplicationStatus.SwWorkingMode");
            DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(TagProperty, typeof(System.Windows.Window));
            descriptor?.AddValueChanged(this, ChangeConnectionStatusEvent);

            //Inizio processo
            Avvio();
        }

        /// <summary>
        /// Kills every other process with this executable's process name and leaves the current one
        /// running; with a single process nothing happens.
        /// </summary>
        private void KillSameProcess()
        {
            Process curProcess = Process.GetCurrentProcess();
            Process[] processes = Process.GetProcessesByName(curProcess.ProcessName);
            if (processes.Length > 1)
            {
                for (int i = 0; i < processes.Length; ++i)
                {
                    if (processes[i].Id != curProcess.Id)
                    {
                        processes[i].Kill();
                    }
                }
            }
        }

        /// <summary>
        /// BeginInvoke queues ss on the UI dispatcher and returns at once, so ss runs on the UI
        /// thread whichever thread raises the event.
        /// </summary>
        private void Instance_AfterParametersInit(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(ss));
        }

        /// <summary>
        /// Loads every LiveCharts*.dll in the current working directory unless an assembly with a
        /// matching name is already loaded in the AppDomain, so no second copy of the same identity
        /// is loaded.
        /// </summary>
        private void PrecaricaDLL()
        {
            DirectoryInfo di = new DirectoryInfo(Environment.CurrentDirectory);

            AssemblyName assemblyName = null;

            foreach (FileInfo fi in di.GetFiles("LiveCharts*.dll"))
            {
                assemblyName = AssemblyName.GetAssemblyName(fi.FullName);

                bool loaded = AppDomain.CurrentDomain.GetAssemblies().Any(assembly => AssemblyName.ReferenceMatchesDefinition(assembly.GetName(), assemblyName));
                if (!loaded)
                {
                    Assembly.LoadFrom(fi.FullName);
                }
            }
        }

        /// <summary>
        /// Runs its checks in order, each only while closing is still allowed: a non-zero
        /// AUTOTUNESTEP blocks it; with ReturnTomain set and Main not visible, it goes to the main
        /// menu instead; with AskForSave set, it asks the user. A blocked close sets e.Cancel.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            bool canclose = true;

            if (Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP != null)        // viewModelOne variabile non istanziata
            {
                // Any non-zero step value, e.g. 3, keeps the window open without a message.
                if (SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value) != 0)
                {
                    canclose = false;
                }
            }

            if (canclose && StaticInfo.ReturnTomain)
            {
                // If MainWin or Main is null, the comparison is true and the window also goes to
                // the menu.
                if (StaticInfo.MainWin?.Main?.Visibility != Visibility.Visible)
                {
                    // va verso il menu principale invece di chiudere il SW
                    Dispaccio.Instance.CommonUseIntance.ExecuteCommand("MENU=#=Main");
                    canclose = false;
                }
            }

            if (canclose && StaticInfo.AskForSave == true)
            {
                var message = Dispaccio.Instance.CommonUseIntance.RequestConfirmCancelMSGShow(Dispaccio.Instance.GetTranslation("txt_551"));

                // OK means save: it opens the file manager in save mode and clears both flags, so
                // the next close neither asks again nor returns to the menu. Cancel closes without
                // saving; any other result keeps the window open.
                switch ((MessageBoxResult)message)
                {
                    case MessageBoxResult.OK:
                        canclose = false;
                        Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.FileManagerSaveMode = true;
                        StaticInfo.AskForSave = false;
                        StaticInfo.ReturnTomain = false;
                        Dispaccio.Instance.CommonUseIntance.ExecuteCommand("MENU=#=FileManager");
                        break;

                    case MessageBoxResult.Cancel:
                        //Chiude
                        canclose = true;
                        break;

                    case MessageBoxResult.None:
                    default:
                        //cancel operation
                        canclose = false;
                        break;

                }
            }

            // Shutdown order: report and flush the exit event, hide the window, mark Dispaccio as
            // disposing, stop communication, save the window state, then call Environment.Exit, so
            // the normal window close never completes.
            if (canclose)
            {
                // SE ESCO SENTRY
                SentrySdk.CaptureMessage("Software exit", scope =>
                {
                    scope.SetTag("log.type", "sw.exit");
                }, SentryLevel.Info);
                SentrySdk.Flush(); // Assicura invio prima di exit

                Hide();
                Dispaccio.Instance.IsDisposing = true;

                Dispaccio.Instance.MotoreComunicazione?.ComunicationStop(true);
                Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=DestroySecurityCheckFile");

                //Salva opzioni
                Dispaccio.Instance.UserProfileSettingsInUse.LastWindowState = (int)WindowState;
                Dispaccio.Instance.UserProfileSettingsInUse.Save();
                Environment.Exit(0);
            }
            else
            {
                e.Cancel = true;
            }
        }
        
        /// <summary>
        /// Once init has ended, the whole window refreshes. Before that, only descendants whose
        /// direct base type is UcConnectionInfoBase refresh; BaseType is compared exactly, so a
        /// class derived one level further down is skipped.
        /// </summary>
        public void ChangeConnectionStatusEvent(object sender, EventArgs e)
        {
            if (Dispaccio.Instance.ViewModelOneInstance.InitEnded)
            {
                Refresh();                
            }
            else
            {
                //Se è Init, potrei chiamare i refresch dei figli
                ChildControls children = new ChildControls();
                children.GetChildren(this, 10).ForEach(x =>
                {
                    if (x.GetType().BaseType == typeof(UcConnectionInfoBase))
                    {
                        ((UcConnectionInfoBase)x).Refresh();
                    }

                });                
            }
        }

        /// <summary>
        /// Each resize while init is true starts a thread that waits 50 ms and then queues
        /// RefreshForced on the UI thread. The handler returns at once, and rapid resizes each
        /// queue their own refresh.
        /// </summary>
        private void windowBase_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //Devo resettare i sotto controlli
            if (init)
            {
                var t = new Thread(() =>
                {
                    Thread.Sleep(50);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RefreshForced();
                    }));
                });
                t.Start();

            }

        }

        /// <summary>
        /// Acts only when the sender becomes visible and init is true. Invoke blocks until Refresh
        /// finishes, so BindingsSetLoopMessage always runs after the refresh.
        /// </summary>
        public void pnl_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                if (init)
                {
                    Application.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        this.Refresh();
                    }));

                    Dispaccio.Instance.CommonUseIntance.BindingsSetLoopMessage();
                }
            }
        }

        /// <summary>
        /// Only when Execution.Ver is set, shows "Mask: " plus the read mask text and, on the next
        /// line, "ECU: " plus the ECU name in lblFenridor. Without mask text the label keeps its old
        /// content, and any exception is swallowed. The base refresh always runs.
        /// </summary>
        public override void Refresh()
        {
            if (Execution.Ver)
            {
                try
                {
                    if (Dispaccio.Instance.ViewModelOneInstance.FirmManager?.MaskRead?.MaskTextRead != null)
                        this.lblFenridor.Content = "Mask: " + Dispaccio.Instance.ViewModelOneInstance.FirmManager.MaskRead.MaskTextRead + Environment.NewLine +
                            "ECU: " + Dispaccio.Instance.ViewModelOneInstance.FirmManager.MaskRead.ECUName
                            ;
                }
                catch
                {
                }
            }

            base.Refresh();
        }


    }
}
