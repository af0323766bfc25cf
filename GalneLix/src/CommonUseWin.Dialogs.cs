/*
 * Opens feature panels and dialogs by creating types of this assembly by name, where the name is
 * the CodVisualization of a distribution function chosen for the connected firmware. NewMenuView
 * keeps a cache of named DockPanels inside the main window's panelGroup and shows one at a time,
 * while FindDistributionFunction picks the configuration entry. The message, confirmation and
 * update windows, the unlock dialog and the refresh calls all run their UI work through the WPF
 * dispatcher. Most of them finish with a window refresh or with BindingsSetLoopMessage, which
 * later moves message LoopType values according to GetBingingMessagesCode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Seltefen;
using Seltefen.Common;
using Seltefen.IoInterface.UsbInterface;
using GalneLix;
using Sentry;

namespace GalneLix
{
    public partial class CommonUseWin : Seltefen.Priv.CommonUse
    {
        /// <summary>
        /// Holds the worker thread started by BindingsSetLoopMessage, so a new one is created only
        /// when none exists or the last one has ended.
        /// </summary>
        Thread ttBinding;
        /// <summary>
        /// Builds the type named by the function's CodVisualization, qualified with this class's
        /// namespace. It returns default(T) when the argument is null, or when creating or casting
        /// the instance throws, because the empty catch swallows every exception.
        /// </summary>
        public override T CreateDistributionFunctionInstance<T>(Seltefen.Models.DistributionFunction distributionFunction)
        {
            T ret = default(T);

            if (distributionFunction != null)
            {
                try
                {
                   
                    Type t = this.GetType();

                    ret = (T)Assembly.GetExecutingAssembly().CreateInstance(t.Namespace + "." + distributionFunction.CodVisualization);


                }
                catch
                {
                }
            }
            return ret;
        }

        /// <summary>
        /// Runs synchronously on the UI thread and blocks the caller until the modal window is
        /// closed. The window is owned by the main window, so it stays above it.
        /// </summary>
        public override void OpenFormDialog(string formName)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                Window dialog = CreateWindow(formName);

                dialog.Owner = StaticInfo.MainWin;

                dialog.ShowDialog();
            });
        }

        /// <summary>
        /// Shows the view for df inside the main window, or opens it as a separate window when the
        /// created type is not a UserControl. The "Main" view is handled at once on the calling
        /// thread. Every other view is queued with BeginInvoke, so the logging and the binding
        /// refresh at the end run before that queued work does.
        /// </summary>
        void NewMenuView(string arg, string toOpenTab, Seltefen.Models.DistributionFunction df)
        {

            // Whatever the caller passes as toOpenTab is replaced here, so the search for an
            // already open window later always uses df's CodVisualization.
            toOpenTab = df.CodVisualization;
            if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance != null)
            {
                Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SelectedMenu = arg;
            }

            if (arg == "Main")
            {

                // A non-zero AUTOTUNESTEP blocks the switch to Main. The early return also skips
                // the UI log entry and the binding refresh at the end of the method.
                if ((Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance != null) && (SELTEFENConvert.ToInt32(Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value) != 0))
                {
                    return;
                }



                // The Main content is built only once, the first time Main has no children, and
                // later calls reuse it.
                if (StaticInfo.MainWin.Main.Children.Count == 0)
                {
                    Type t = this.GetType();

                    System.Reflection.Assembly a = t.Assembly;

                    UserControl oUserControl = null;
                    object o = null;
                    try
                    {


                        o = a.CreateInstance(string.Format("{0}.{1}", t.Namespace, df.CodVisualization));

                    }
                    catch
                    {

                    }
                    try
                    {
                        // If o is not a UserControl the cast throws, and the exception is
                        // swallowed, so oUserControl stays null.
                        oUserControl = (UserControl)o;
                    }
                    catch
                    {
                    }
                    StaticInfo.MainWin.Main.Children.Add(oUserControl);
                    Seltefen.Priv.Dispaccio.Instance.PanelToRefresh("Main", StaticInfo.MainWin.Height, StaticInfo.MainWin.Width, false);
                }


                // Brings Main forward only when it is not already visible. Every visible DockPanel
                // is hidden, and the panel named arg is removed and added again so that it becomes
                // the last child of panelGroup. The cockpit is collapsed while Main is shown.
                if (StaticInfo.MainWin.Main.Visibility != System.Windows.Visibility.Visible)
                {
                    (from x in StaticInfo.MainWin.panelGroup.Children.OfType<DockPanel>() where x.Visibility == Visibility.Visible select x).ToList().ForEach(y => y.Visibility = Visibility.Collapsed);

                    DockPanel p = (from x in StaticInfo.MainWin.panelGroup.Children.OfType<DockPanel>() where x.Name == arg select x).FirstOrDefault();

                    StaticInfo.MainWin.panelGroup.Children.Remove(p);
                    StaticInfo.MainWin.panelGroup.Children.Add(p);


                    StaticInfo.MainWin.Main.Visibility = System.Windows.Visibility.Visible;
                    StaticInfo.pnlCockpit.Visibility = System.Windows.Visibility.Collapsed;

                    StaticInfo.MainWin.Refresh();
                }

                // Execution.Ver decides what happens to the WELRANIX panel. When it is true the
                // panel is made visible; otherwise the panel is taken out of panelGroup altogether
                // and is not restored by this method.
                if (Seltefen.Priv.Execution.Ver)
                {
                    DockPanel p2 = (from x in StaticInfo.MainWin.panelGroup.Children.OfType<DockPanel>() where x.Name == "WELRANIX" select x).FirstOrDefault();
                    if (p2 != null)
                    {
                        p2.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    DockPanel p2 = (from x in StaticInfo.MainWin.panelGroup.Children.OfType<DockPanel>() where x.Name == "WELRANIX" select x).FirstOrDefault();
                    if (p2 != null)
                    {

                        StaticInfo.MainWin.panelGroup.Children.Remove(p2);
                    }
                }


            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Type t = this.GetType();

                    System.Reflection.Assembly a = t.Assembly;

                    UserControl oUserControl = null;
                    object o = null;

                    // A DockPanel named arg means the view was built earlier and is still cached,
                    // so it is shown again instead of being created anew.
                    DockPanel thiPan = (from x in StaticInfo.MainWin.panelGroup.Children.OfType<DockPanel>() where x.Name == arg select x).FirstOrDefault();
                    if (thiPan != null)
                    {
                        // An already visible panel is left as it is, so clicking the same menu
                        // twice does nothing.
                        if (thiPan.Visibility != System.Windows.Visibility.Visible)
                        {
                            StaticInfo.MainWin.panelGroup.Children.Remove(thiPan);
                            StaticInfo.MainWin.panelGroup.Children.Add(thiPan);
                            (from x in StaticInfo.MainWin.panelGroup.Children.OfType<DockPanel>() where x.Visibility == Visibility.Visible select x).ToList().ForEach(y => y.Visibility = Visibility.Collapsed);
                            thiPan.Visibility = Visibility.Visible;


                            try
                            {
                                // Cockpit visibility follows the PanelInfoList entry for this
                                // panel. When no entry exists, FirstOrDefault returns null and
                                // reading CockpitVisible throws, so the catch below shows the
                                // cockpit by default.
                                if (Seltefen.Priv.Dispaccio.Instance.PanelInfoList.FirstOrDefault(x => x.PanelName == thiPan.Name).CockpitVisible)
                                {
                                    StaticInfo.pnlCockpit.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    StaticInfo.pnlCockpit.Visibility = Visibility.Collapsed;
                                }
                            }
                            catch
                            {
                                StaticInfo.pnlCockpit.Visibility = Visibility.Visible;
                            }
                        }
                        StaticInfo.MainWin.Cursor = System.Windows.Input.Cursors.Arrow;
                    }
                    else
                    {
                        StaticInfo.MainWin.Cursor = System.Windows.Input.Cursors.Wait;

                        try
                        {


                            // Assembly.CreateInstance returns null when no type of that name
                            // exists, so o can be null here as well as when an exception is
                            // thrown.
                            o = a.CreateInstance(string.Format("{0}.{1}", t.Namespace, df.CodVisualization));
                        }
                        catch
                        {
                        }

                        try
                        {

                            // This cast fails when o is a Window rather than a UserControl, and
                            // control jumps to the catch block below, which shows such types as
                            // separate windows.
                            oUserControl = (UserControl)o;



                            // The new panel takes the menu argument as its Name, so a later call
                            // with the same arg finds it in the cache above.
                            DockPanel pn = new DockPanel();

                            pn.Name = arg;

                            pn.Children.Add(oUserControl);
                            pn.Background = Brushes.Transparent;

                            pn.Visibility = System.Windows.Visibility.Visible;
                            pn.IsVisibleChanged += new DependencyPropertyChangedEventHandler(StaticInfo.MainWin.pnl_IsVisibleChanged);

                            // PanelToRefresh receives the negation of HideCockpit as it stood
                            // before the toggle below changes it.
                            Seltefen.Priv.Dispaccio.Instance.PanelToRefresh(arg, StaticInfo.MainWin.Height, StaticInfo.MainWin.Width, !StaticInfo.HideCockpit);

                            (from x in StaticInfo.MainWin.panelGroup.Children.OfType<DockPanel>() where x.Visibility == Visibility.Visible select x).ToList().ForEach(y => y.Visibility = Visibility.Collapsed);

                            // The other visible panels are hidden before this one is added, so the
                            // new visible panel is not hidden along with them.
                            StaticInfo.MainWin.panelGroup.Children.Add(pn);
                            StaticInfo.MainWin.Cursor = System.Windows.Input.Cursors.Arrow;

                            // The cockpit content is created only once. It comes from the
                            // "CockPit" distribution function, or from CockPit_01 when no entry
                            // for that function is found.
                            if (StaticInfo.pnlCockpit.Children.Count == 0)
                            {

                                Seltefen.Models.DistributionFunction distCp = FindDistributionFunction("CockPit");

                                if (distCp != null)
                                {
                                    StaticInfo.pnlCockpit.Children.Add(a.CreateInstance(string.Format("{0}.{1}", t.Namespace, distCp.CodVisualization)) as UIElement);
                                }
                                else
                                {
                                    CockPit_01 cp01 = new CockPit_01();
                                    StaticInfo.pnlCockpit.Children.Add(cp01);
                                }


                            }

                            // Visualizzazione pannello cockpit

                            if (StaticInfo.HideCockpit)
                            {
                                // HideCockpit toggles between new panels according to
                                // CockpitPosition. When CockpitPosition is 4 the flag starts true
                                // (MainW), so every new panel collapses the cockpit while the flag
                                // stays true. For any other position the flag is cleared again.
                                StaticInfo.pnlCockpit.Visibility = System.Windows.Visibility.Collapsed;
                                if (Seltefen.Priv.Dispaccio.Instance.DistributionInUse.CockpitPosition != 4)
                                {
                                    StaticInfo.HideCockpit = false;
                                }
                            }
                            else
                            {
                                StaticInfo.pnlCockpit.Visibility = System.Windows.Visibility.Visible;
                                if (Seltefen.Priv.Dispaccio.Instance.DistributionInUse.CockpitPosition == 4)
                                {
                                    StaticInfo.HideCockpit = true;
                                }
                            }



                        }
                        catch
                        {
                            // Reached when the created object could not be placed in a DockPanel,
                            // for example because it is a Window. A visible window whose type name
                            // ends with "." plus toOpenTab is restored and activated. Otherwise
                            // the created object is shown as a new non-modal window, and nothing
                            // is shown when o is null.
                            if (oUserControl == null) // se è visibile una interfaccia  utente la metto in primo piano se ho cliccato sul bottone per visualizzarla....oppure apro la finestra di dialogo relativa alle funz. di distribuzione
                            {
                                try
                                {
                                    bool foundWin = false;
                                    foreach (Window w in App.Current.Windows)
                                    {
                                        if (w.GetType().ToString().EndsWith("." + toOpenTab) && (w.IsVisible))
                                        {
                                            w.WindowState = WindowState.Normal;
                                            w.Activate();
                                            foundWin = true;
                                        }

                                    }
                                    if (!foundWin)
                                    {


                                        Window dialog = (Window)o;

                                        if (dialog != null)
                                        {
                                            dialog.Show();
                                        }
                                    }
                                    else
                                    {
                                        o = null; // già rotocalato e portato il focus alla finestra già aperta
                                    }
                                    // The wait cursor set above goes back to the arrow.
                                    StaticInfo.MainWin.Cursor = System.Windows.Input.Cursors.Arrow;
                                }
                                catch
                                {

                                }
                            }
                        }



                        // Limits the panel cache. Once there are seven or more DockPanels, the
                        // first Collapsed panel other than WELRANIX and Main is removed. Panels
                        // this method hides are collapsed, so they take no room beside the shown one.
                        if (StaticInfo.MainWin.panelGroup.Children.OfType<DockPanel>().Count() >= 7)
                        {
                            StaticInfo.MainWin.panelGroup.Children.Remove((from x in StaticInfo.MainWin.panelGroup.Children.OfType<DockPanel>() where x.Visibility == Visibility.Collapsed && x.Name != "WELRANIX" && x.Name != "Main" select x).ToList().First());
                        }

                    }
                }));
            }
            // Both of these calls run for every view except a Main switch that was blocked by the
            // autotune step.
            LogUIView.Instance.AddLogUiView(df);

            BindingsSetLoopMessage();
        }


        /// <summary>
        /// Closes only the first window that is active, if any, and then returns focus to the main
        /// window, all on the UI thread.
        /// </summary>
        void CurrWindowClose()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                foreach (Window w in App.Current.Windows)
                {
                    try
                    {
                        if (w.IsActive)
                        {
                            w.Close();
                            break;
                        }
                    }
                    catch
                    {
                    }

                }

                FocusMain();
            });
        }

        /// <summary>
        /// Resolves the name in MainW's namespace and assembly. Assembly.CreateInstance returns
        /// null when no such type exists, and the cast throws when the type is not a Window.
        /// </summary>
        Window CreateWindow(string name)
        {
            Type t = typeof(MainW);

            System.Reflection.Assembly a = t.Assembly;

            return (Window)a.CreateInstance(string.Format("{0}.{1}", t.Namespace, name));
        }


        /// <summary>
        /// Queues a new non-modal, topmost message window for each call, so repeated calls stack
        /// several windows. The closeButton argument decides whether the user can dismiss it.
        /// </summary>
        public override void AlertMSGShow(string text, bool closeButton)
        {

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                MessageToUser sa = new MessageToUser();
                sa.Owner = StaticInfo.MainWin;
                sa.SetText(text);
                sa.SetCloseButtonShow(closeButton);
                sa.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                sa.Title = "Info";
                sa.Topmost = true;
                sa.Show();
            }));


        }

        /// <summary>
        /// Closes every open MessageToUser window, not only the latest, and reactivates the main
        /// window after each one. Any exception is swallowed.
        /// </summary>
        public override void AlertMSGClose()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    foreach (Window w in App.Current.Windows)
                    {
                        if (w.GetType() == typeof(MessageToUser))
                        {
                            w.Close();
                            StaticInfo.MainWin.Activate();
                        }
                    }
                }
                catch
                {

                }
            }));
        }

        /// <summary>
        /// Puts the challenge code c on the clipboard, then shows PassExpert modally with c, v and
        /// the target level. The user level is raised only when the dialog returns true.
        /// </summary>
        public override void UnlokCode(string c, string v, Seltefen.EnumUserLevel toGo)
        {
            PassExpert oPassExpert = new PassExpert();

            oPassExpert._Cod = c;
            oPassExpert._Codv = v;
            oPassExpert._toGo = toGo;

            // Clipboard access can fail with a COMException while another process holds the
            // clipboard, so the copy is retried up to 10 times with a 10 ms pause between tries.
            // If every try fails, the dialog is still shown.
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    System.Windows.Clipboard.SetText(c, TextDataFormat.Text);
                }
                catch (COMException ex)
                {
                    Thread.Sleep(10);

                    continue;
                }
                break;
            }


            if (oPassExpert.ShowDialog() == true)
            {


                // Expert and Factory both set UserLevelExpertAvail. Any other target level is
                // treated as SuperExpert.
                if (toGo == Seltefen.EnumUserLevel.Expert)
                {
                    Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel = Seltefen.EnumUserLevel.Expert;
                    Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevelExpertAvail = true;
                }
                else if (toGo == Seltefen.EnumUserLevel.Factory)
                {
                    Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel = Seltefen.EnumUserLevel.Factory;
                    Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevelExpertAvail = true;
                }
                else
                {
                   // The Sentry event is sent only on the first super-expert unlock, because
                   // UserLevelSuperExpertAvail is set right after it. The event carries both the
                   // shown code and the entered code.
                   if(! Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevelSuperExpertAvail)
                    {
                        SentrySdk.CaptureMessage("Software Super-Expert unlock", scope =>
                        {
                            scope.SetTag("log.type", "sw.level.super.first");
                            scope.Contexts["sw.level.super.first"] = new
                            {
                                CodeToUser = c,
                                CodeFromUser = v

                             };
                            
                        }, SentryLevel.Info);
                    }


                    Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel = Seltefen.EnumUserLevel.SuperExpert;
                    Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevelSuperExpertAvail = true;

                }

                // A plain refresh, so that the open windows reflect the new user level.
                RefreshMainWindow(false);
            }




        }

        /// <summary>
        /// Reuses a single update window stored in StaticInfo.MsgUpdateWin. It is created and
        /// configured only on the first call, while its text and offline flag are refreshed on
        /// every call. Send priority runs this ahead of other pending dispatcher work.
        /// </summary>
        public override void UpdateMSGShow()
        {

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (StaticInfo.MsgUpdateWin == null)
                {
                    StaticInfo.MsgUpdateWin = new MsgUpdate();

                    StaticInfo.MsgUpdateWin.Title = "Info";
                    StaticInfo.MsgUpdateWin.Topmost = true;
                    StaticInfo.MsgUpdateWin.Owner = StaticInfo.MainWin;
                }
                StaticInfo.MsgUpdateWin.TextToShow = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_068");
                StaticInfo.MsgUpdateWin.IsOffline = (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == Seltefen.EnumWorkingMode.Offline);
                try
                {
                    StaticInfo.MsgUpdateWin.Show();
                }
                catch { }

            }), System.Windows.Threading.DispatcherPriority.Send);


        }

        /// <summary>
        /// Does nothing while CanCloseUpdateMessage is false. The window is hidden, not closed, so
        /// UpdateMSGShow can show the same instance again.
        /// </summary>
        public override void UpdateMSGClose()
        {
            if (CanCloseUpdateMessage)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        if ((StaticInfo.MsgUpdateWin != null) && (StaticInfo.MsgUpdateWin.IsVisible))
                        {
                            StaticInfo.MsgUpdateWin.Hide();
                            StaticInfo.MainWin.Activate();
                        }
                    }
                    catch
                    {
                    }
                }));
            }
        }



        /// <summary>
        /// Blocks until the refresh has run on the UI thread. Every other windowBase window is
        /// refreshed first, then the main window.
        /// </summary>
        public override void RefreshMainWindow(bool forced)
        {
            Application.Current.Dispatcher.Invoke(() =>
              {
                  foreach (Window w in App.Current.Windows)
                  {
                      if (!(w is MainW))
                      {
                          if (w is windowBase)
                          {
                              if (forced)
                              {
                                  (w as windowBase).RefreshForced();
                              }
                              else
                              {
                                  (w as windowBase).Refresh();
                              }
                          }
                      }
                  }

                  // A forced refresh also sets init on the main window before RefreshForced and
                  // then refreshes the message bindings again.
                  if (forced)
                  {
                      StaticInfo.MainWin.init = true;
                      StaticInfo.MainWin.RefreshForced();
                      BindingsSetLoopMessage();


                  }
                  else
                  {
                      StaticInfo.MainWin.Refresh();
                  }
              });
        }

        /// <summary>
        /// Matches windows by the short type name, the part after the last dot, against wName.
        /// RefreshForced or Refresh is called by reflection on the first match only. If the method
        /// is missing, GetMethod returns null, Invoke throws, and the loop still stops.
        /// </summary>
        public override void RefreshWindow(string wName, bool forced)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                try
                {
                    foreach (Window w in App.Current.Windows)
                    {
                        string n = w.GetType().ToString();

                        if (n.IndexOf(".") > -1)
                        {
                            n = n.Substring(n.LastIndexOf(".") + 1);
                        }

                        if (n == wName)
                        {
                            try
                            {
                                if (forced)
                                {
                                    w.GetType().GetMethod("RefreshForced").Invoke(w, null);
                                }
                                else
                                {
                                    w.GetType().GetMethod("Refresh").Invoke(w, null);
                                }
                                break;
                            }
                            catch
                            {

                                break;
                            }
                        }
                    }
                }
                catch
                {

                }
            });
        }

        /// <summary>
        /// Picks the configuration entry for a function code in four steps. It tries an exact
        /// firmware match first, then a related firmware with an equal or lower number, then the
        /// entry with firmware code "000". The "000" entry is also the only choice when there is no
        /// view model or firmware in use.
        /// </summary>
        public override Seltefen.Models.DistributionFunction FindDistributionFunction(string funcCode)
        {

            Seltefen.Models.DistributionFunction ret = null;

            // Drops everything from the first '#' onward, so "Setup#2" becomes "Setup". A '#' at
            // position 0 is kept, because the test needs an index greater than 0.
            if (funcCode.IndexOf("#") > 0)
            {
                funcCode = funcCode.Substring(0, funcCode.IndexOf("#"));
            }

            if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance != null)
            {

                if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance?.FirmManager?.FirmwareInUse != null)
                {
                    ret = Seltefen.Priv.Dispaccio.Instance.DistributionFunctionList.FirstOrDefault(x => x.CodFunction == funcCode && x.CodFirmware == Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareInUse.CodFirmware);


                    if (ret == null)
                    {

                        if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareInUse.CodFirmware != "000")
                        {

                            List<Seltefen.Models.DistributionFunction> lst = new List<Seltefen.Models.DistributionFunction>();
                            // Candidates share the in-use firmware's 64 characters starting at
                            // index 12. Codes shorter than 64 characters are skipped.
                            lst = Seltefen.Priv.Dispaccio.Instance.DistributionFunctionList.Where(x => x.CodFunction == funcCode && (x.CodFirmware.Length >= 64 ? x.CodFirmware.Substring(12, 64) == Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareInUse.CodFirmware.Substring(12, 64) : false)).ToList();

                            if (lst.Count > 0)
                            {
                                // The first four characters are compared as numbers. With in-use
                                // "0105…" and candidates listed in the order 0110, 0102, 0100, the
                                // value 110 is skipped and 0102 is chosen. The choice is the first
                                // candidate in list order that is not newer, not necessarily the
                                // closest one.
                                int numVal = SELTEFENConvert.ToInt32(Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareInUse.CodFirmware.Substring(0, 4));
                                foreach (Seltefen.Models.DistributionFunction d in lst)
                                {

                                    if (numVal >= SELTEFENConvert.ToInt32(d.CodFirmware.Substring(0, 4)))
                                    {
                                        ret = d;
                                        break;
                                    }
                                }
                            }
                        }

                        if (ret == null)
                        {
                            ret = Seltefen.Priv.Dispaccio.Instance.DistributionFunctionList.FirstOrDefault(x => x.CodFunction == funcCode && x.CodFirmware == "000");
                        }
                    }
                }
            }
            if (ret == null)
            {
                ret = Seltefen.Priv.Dispaccio.Instance.DistributionFunctionList.FirstOrDefault(x => x.CodFunction == funcCode && x.CodFirmware == "000");
            }
            return ret;
        }

        /// <summary>
        /// Uses button type 0.
        /// </summary>
        public override bool RequestConfirmMSGShow(string text)
        {
            return RequestConfirmMSGShow(text, 0);
        }

        /// <summary>
        /// Blocks the caller until the modal dialog closes. A failure to set the owner is ignored
        /// and the dialog still shows, and a null dialog result counts as false.
        /// </summary>
        public override bool RequestConfirmMSGShow(string text, int btnType)
        {
            bool ret = false;
            Application.Current.Dispatcher.Invoke(() =>
              {

                  RequestToUser dialog = new RequestToUser();
                  try
                  {
                      dialog.Owner = StaticInfo.MainWin;
                  }
                  catch
                  {
                  }
                  dialog.Topmost = true;
                  dialog.SetText(text);
                  dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                  dialog.Title = "Info";
                  dialog.ButtonsType = btnType;
                  ret = dialog.ShowDialog().GetValueOrDefault(false);
              });

            return ret;
        }

        /// <summary>
        /// Returns the dialog's Result after it closes, or 0 if the dispatcher call never sets it.
        /// </summary>
        public override int RequestConfirmCancelMSGShow(string text)
        {
            int ret = 0;
            Application.Current.Dispatcher.Invoke(() =>
            {

                RequestToUserCancel dialog = new RequestToUserCancel();
                try
                {
                    dialog.Owner = StaticInfo.MainWin;
                }
                catch
                {
                }
                dialog.Topmost = true;
                dialog.SetText(text);
                dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                dialog.Title = "Info";

                dialog.ShowDialog();
                ret = dialog.Result;
            });

            return ret;
        }

        /// <summary>
        /// Shows dt in a modal table dialog titled with text and returns the dialog result as a
        /// bool.
        /// </summary>
        public override bool RequestConfirmMSGTableShow(String text, DataTable dt, int btnType)
        {
            bool ret = false;
            Application.Current.Dispatcher.Invoke(() =>
            {

                RequestToUserTable dialog = new RequestToUserTable();
                try
                {
                    dialog.Owner = StaticInfo.MainWin;
                }
                catch
                {
                }
                dialog.Topmost = true;

                dialog.TxTitle = text;
                dialog.TableValues = dt;

                dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                dialog.Title = "Info";
                dialog.ButtonsType = btnType;
                ret = (bool)dialog.ShowDialog();
            });

            return ret;
        }
        /// <summary>
        /// Does nothing without a view model. At most one worker runs at a time, so calls made
        /// while one is alive are dropped. The worker reads the message list only when its queued
        /// work runs, so those calls lose no change.
        /// </summary>
        public override void BindingsSetLoopMessage()
        {
            if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance == null)
            {
                return;
            }
            if (ttBinding == null || (!ttBinding.IsAlive))
            {

                ttBinding = new Thread(new ThreadStart(() =>
                {
                    this.BindingsSetLoopMessageTHREAD();
                }));
                // The worker is a background thread, so it never keeps the process alive, and it
                // runs at the lowest priority.
                ttBinding.SetApartmentState(ApartmentState.STA);
                ttBinding.IsBackground = true;
                ttBinding.Priority = ThreadPriority.Lowest;
                ttBinding.Start();
            }
        }

        /// <summary>
        /// Waits 2 seconds, then queues the update onto the UI thread and ends, so a call made
        /// after that starts a new worker. Values 2 and 6 are first reset to 0 and 5.
        /// </summary>
        void BindingsSetLoopMessageTHREAD()
        {
            Thread.Sleep(2000);
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {

                foreach (Seltefen.Models.Message m in Seltefen.Priv.Dispaccio.Instance.MessageList.Where(x => x.LoopType == 2))
                {
                    m.LoopType = 0;
                }
                foreach (Seltefen.Models.Message m in Seltefen.Priv.Dispaccio.Instance.MessageList.Where(x => x.LoopType == 6))
                {
                    m.LoopType = 5;
                }
                // For each bound code, the first message with that code and LoopType 0 becomes 2,
                // and the first with LoopType 5 becomes 6. Thus a message at 2 whose code is no
                // longer bound ends up at 0.
                foreach (string s in GetBingingMessagesCode())
                {


                    Seltefen.Models.Message m = Seltefen.Priv.Dispaccio.Instance.MessageList.FirstOrDefault(x => x.CodMessage == s && x.LoopType == 0);
                    if (m != null)
                    {
                        m.LoopType = 2;
                    }

                    m = Seltefen.Priv.Dispaccio.Instance.MessageList.FirstOrDefault(x => x.CodMessage == s && x.LoopType == 5);
                    if (m != null)
                    {
                        m.LoopType = 6;
                    }

                }
            }));
        }

        /// <summary>
        /// Removes all bindings from the FrameworkElements that ChildControls returns for v, and
        /// ignores failures on single elements. v must be a Visual, or the cast throws.
        /// </summary>
        public override void BindingsClear(object v)
        {

            ChildControls chc = new ChildControls();
            foreach (object o in chc.GetChildren((System.Windows.Media.Visual)v, 30))
            {
                FrameworkElement oF = o as FrameworkElement;
                if (oF != null)
                {

                    try
                    {
                        BindingOperations.ClearAllBindings(oF);
                    }
                    catch
                    {
                    }
                }
            }
        }
    }

    
}
