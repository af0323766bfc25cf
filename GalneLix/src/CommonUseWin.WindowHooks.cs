/*
 * Bridges the shared device logic to the WPF front end by overriding the CommonUse hooks.
 * GetBingingMessagesCode reads the data bindings of every open window through objectBindedList,
 * marks the matching parameters as on screen, and returns the codes of the messages that should be
 * polled. The dialog, close, focus and title helpers marshal onto the WPF dispatcher; the
 * Show/Update pair of the progress dialog is found again by window type. The two diagnostic
 * routines back up the ERRTIPODIAG enable parameters, write temporary values through Plist, run a
 * locking diagnostic message, and publish the result text and LED style on ApplicationStatus. They
 * then write the backups back and clear IsSkippingInstallerData two seconds later on a separate
 * thread.
 */
using Seltefen;
using Seltefen.Common;
using Seltefen.Models;
using Seltefen.D;
using Seltefen.Priv;
using LiveCharts;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Data;
using Ionic.Zip;
using Sentry;
using Seltefen.DTC;
using InTheHand.Net.Sockets;
using System.Management;
using System.IO.Ports;
using System.Windows.Shapes;

namespace GalneLix
{
    public partial class CommonUseWin : Seltefen.Priv.CommonUse
    {
        /// <summary>
        /// Shared helper used only by ReloadParametersFromFile and WriteFirmwareToDevice; it is
        /// created once per instance and reused for every call.
        /// </summary>
        private readonly Shared sharedCommon = new Shared();

        /// <summary>
        /// Builds the list of message codes to poll in two passes. First it collects the root
        /// binding paths of the controls in every open window. Then it resolves each name as a
        /// plain parameter, then as an extended parameter, then as a grid class name. The returned
        /// codes are unique and in first-seen order. As a side effect every resolved parameter gets
        /// OnScreen = true; nothing here ever resets it to false.
        /// </summary>
        private List<string> GetBingingMessagesCode()
        {
            List<string> bindList = new List<string>();
            List<string> retVal = new List<string>();

            Window wnd = null;

            foreach (Window win in Application.Current.Windows)
            {
                string wName = win.GetType().ToString();
                if (wName.IndexOf(".") > -1)
                {
                    wName = wName.Substring(wName.LastIndexOf(".") + 1);
                }
                wnd = win;

                // The exact type test means only MainW itself gets the selective scan. Its hidden
                // dock panels are skipped, so parameters bound only inside them yield no polled
                // message.
                if (wnd.GetType() == typeof(MainW))
                {
                    ((MainW)wnd).panelGroup.Children.OfType<DockPanel>().Where(x => x.Visibility == Visibility.Visible).ToList().ForEach(y =>
                    {
                        objectBindedList(y, ref bindList);
                    });
                    // The cockpit panel is scanned separately, and only while visible; it is not
                    // among the panelGroup dock panels checked above.
                    if(StaticInfo.pnlCockpit.Visibility == Visibility.Visible)
                    {
                        objectBindedList(StaticInfo.pnlCockpit, ref bindList);
                    }
                }
                else
                {
                    // Every other window is scanned in full, whatever the visibility of its
                    // content.
                    objectBindedList(wnd, ref bindList);
                }
            }

            foreach (string s in bindList)
            {
                // A plain parameter maps to a message through its CodParameter, and only the first
                // MessageParameter with that code is used.
                Parametro par = Dispaccio.Instance.ViewModelOneInstance.GetParametroByName(s);
                if (par != null)
                {
                    par.OnScreen = true;
                    MessageParameter messparam = Dispaccio.Instance.MessageParameterList.FirstOrDefault(x => x.CodParameter == par.CodParameter);
                    if (messparam != null)
                    {
                        // A message qualifies when its LoopType is 0 or 1, or when it is 5 and the
                        // parameter has RequestPolling set. For example, LoopType 5 with
                        // RequestPolling false is left out, and so is any other LoopType. The same
                        // test is repeated in the two branches below.
                        if(messparam.Message.LoopType == 0 || messparam.Message.LoopType == 1 || (messparam.Parameter.RequestPolling && messparam.Message.LoopType == 5))
                        {
                            // The Contains check keeps codes unique, so many parameters carried by
                            // one message add its code once.
                            if (!retVal.Contains(messparam.CodMessage))
                            {
                                retVal.Add(messparam.CodMessage);
                            }
                        }
                    }
                }
                else
                {
                    // Extended parameters group several base parameters; each name in ParaNameList
                    // is matched by Parameter.Name rather than by code. Only the extended
                    // parameter is marked OnScreen, not its members.
                    ParametroEx par2 = Dispaccio.Instance.ViewModelOneInstance.GetParametroEXByName(s);
                    if (par2 != null)
                    {
                        par2.OnScreen = true;
                        foreach (string bindPar in par2.ParaNameList)
                        {
                            MessageParameter messparam = Dispaccio.Instance.MessageParameterList.FirstOrDefault(x => x.Parameter.Name == bindPar);
                            if (messparam != null)
                            {
                                if (messparam.Message.LoopType == 0 || messparam.Message.LoopType == 1 || (messparam.Parameter.RequestPolling && messparam.Message.LoopType == 5))
                                {
                                    if (!retVal.Contains(messparam.CodMessage))
                                    {
                                        retVal.Add(messparam.CodMessage);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // The last fallback treats the binding root as a grid class name; this is
                        // what a DataGrid ItemsSource binding usually resolves to. A name that
                        // matches none of the three lookups is ignored.
                        List<string> bPar = Dispaccio.Instance.ViewModelOneInstance.GetGridBindingParametersByGridClassName(s);
                        if (bPar != null)
                        {
                            foreach (string bindPar in bPar)
                            {
                                MessageParameter messparam = Dispaccio.Instance.MessageParameterList.FirstOrDefault(x => x.Parameter.Name == bindPar);
                                if (messparam != null)
                                {
                                    if (messparam.Message.LoopType == 0 || messparam.Message.LoopType == 1 || (messparam.Parameter.RequestPolling && messparam.Message.LoopType == 5))
                                    {
                                        if (!retVal.Contains(messparam.CodMessage))
                                        {
                                            retVal.Add(messparam.CodMessage);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Walks the children returned by ChildControls.GetChildren for vv. For a fixed set of
        /// control types it reads the binding of one property and adds the part of its path before
        /// the first dot to listS, without duplicates. Each control is wrapped in its own try, so a
        /// failing control is skipped and the walk goes on.
        /// </summary>
        private void objectBindedList(Visual vv, ref List<string> listS)
        {
            ChildControls cc = new ChildControls();
            BindingExpression be = null;
            foreach (object ctrl in cc.GetChildren(vv, 10))
            {
                FrameworkElement ctrl2 = ctrl as FrameworkElement;
                if (ctrl2 != null)
                {
                    try
                    {
                        Type tt = ctrl2.GetType();
                        be = null;
                        // Types are compared exactly, so a control that derives from Label,
                        // TextBox or the others contributes nothing. Each type is read only
                        // through the single property listed here.
                        if (tt == typeof(Label))
                        {
                            be = ctrl2.GetBindingExpression(Label.ContentProperty);
                        }
                        if (tt == typeof(ComboBox))
                        {
                            be = ctrl2.GetBindingExpression(ComboBox.ItemsSourceProperty);
                        }
                        if (tt == typeof(TextBox))
                        {
                            be = ctrl2.GetBindingExpression(TextBox.TextProperty);
                        }
                        if (tt == typeof(CheckBox))
                        {
                            be = ctrl2.GetBindingExpression(CheckBox.IsCheckedProperty);
                        }
                        if (tt == typeof(ScrollBar))
                        {
                            be = ctrl2.GetBindingExpression(ScrollBar.ValueProperty);
                        }
                        if (tt == typeof(Ellipse))
                        {
                            // For an Ellipse the binding is read from Tag, the only property
                            // inspected for that shape.
                            be = ctrl2.GetBindingExpression(Ellipse.TagProperty);
                        }
                        if (tt == typeof(DataGrid))
                        {
                            be = ctrl2.GetBindingExpression(DataGrid.ItemsSourceProperty);
                        }
                        if (be != null)
                        {
                            // A binding with no Path throws here, and the catch below skips that
                            // control.
                            string pathPar = be.ParentBinding.Path.Path;
                            // Only the root segment is kept, so "Foo.Value" becomes "Foo". A path
                            // with no dot, or one whose only dot is at index 0, is kept whole.
                            if (pathPar.IndexOf(".") > 0)
                            {
                                pathPar = pathPar.Substring(0, pathPar.IndexOf("."));
                            }
                            if (!listS.Contains(pathPar))
                            {
                                listS.Add(pathPar);
                            }
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Queues the dialog on the dispatcher and returns at once. ShowDialog then blocks only
        /// inside that queued action, keeping the dialog modal to the main window until it is
        /// closed.
        /// </summary>
        public override void MessageProgressShow(string text, bool closeButton, int progMax)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                MessageProgress mp = new MessageProgress
                {
                    Owner = StaticInfo.MainWin,
                    TextToShow = text,
                    CloseButtonVisible = closeButton,
                    ProgressBarMax = progMax,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Title = "Info"
                };
                mp.ShowDialog();
            }));
        }

        /// <summary>
        /// Follows MessageProgressShow and updates its MessageProgress window; with no such window
        /// open (closed by the user, or never shown) the update is dropped. It is queued with
        /// BeginInvoke as well, so it runs in order after the show action. While the dialog is
        /// open, it runs inside the dialog's nested message loop. If several progress windows
        /// exist, the last one listed receives the update.
        /// </summary>
        public override void MessageProgressUpdate(string text, bool closeButton, int progVal)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                MessageProgress mp = null;
                foreach (Window win in Application.Current.Windows)
                {
                    if (win.GetType() == typeof(MessageProgress))
                    {
                        mp = (MessageProgress)win;
                    }
                }
                if (mp == null)
                    return;
                mp.TextToShow = text;
                mp.CloseButtonVisible = closeButton;
                mp.ProgerssBarValue = progVal;
            }));
        }

        public override void CreatePath()
        {
            Dispaccio.Instance.CreatePath();
        }

        /// <summary>
        /// Accepts "AARRGGBB" with or without a leading "#", and takes the first four converted
        /// bytes as alpha, red, green and blue. An empty string throws at the Substring call.
        /// </summary>
        public override object GetColorFromARGB(string argb)
        {
            if (argb.Substring(0, 1) == "#")
            {
                argb = argb.Substring(1);
            }
            byte[] bb = SELTEFENConvert.StringHexToArrByte(argb);
            return System.Windows.Media.Color.FromArgb(bb[0], bb[1], bb[2], bb[3]);
        }

        public override void CloseWindow(String formName)
        {
            CloseWindow(formName, string.Empty);
        }

        /// <summary>
        /// Runs synchronously on the dispatcher, so the caller continues only after the close. The
        /// type name is trimmed up to its first dot: "GalneLix.FirmwareUpdate" becomes
        /// "FirmwareUpdate". A type in a deeper namespace keeps its remaining parts, which formName
        /// must then include.
        /// </summary>
        public override void CloseWindow(String formName, string risultato)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                foreach (Window win in Application.Current.Windows)
                {
                    try
                    {
                        string name = win.GetType().ToString();
                        if (name.IndexOf(".") > 0)
                        {
                            name = name.Substring(name.IndexOf(".") + 1);
                        }
                        if (name == formName)
                        {
                            // canClose is raised on the two firmware window types before Close is
                            // called on them.
                            if (win.GetType() == typeof(FirmwareUpdateReqConfig))
                            {
                                ((FirmwareUpdateReqConfig)win).canClose = true;
                            }
                            if (win.GetType() == typeof(FirmwareUpdate))
                            {
                                ((FirmwareUpdate)win).canClose = true;
                            }
                            // Only the first window whose name matches is closed. The return ends
                            // the whole loop, so later windows with the same name stay open.
                            win.Close();
                            return;
                        }
                    }
                    catch { }
                }
            }));
        }

        /// <summary>
        /// Creates and shows the window on the calling thread and blocks there until it is closed.
        /// If setting the owner throws, the dialog is still shown, only without an owner.
        /// </summary>
        public override void RequestPressureReading()
        {
            PressureReading pressureReading = new PressureReading();
            try
            {
                pressureReading.Owner = StaticInfo.MainWin;
            }
            catch { }
            pressureReading.Topmost = true;
            pressureReading.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            pressureReading.Title = "Info";
            pressureReading.ShowDialog();
        }

        public override void PlayBeep(int freq, int duration)
        {
            // Console.Beep throws ArgumentOutOfRangeException for a frequency outside 37–32767 Hz
            // or a duration of zero or less.
            Console.Beep(freq, duration);
        }

        public override void SetMainWindowTitle()
        {
            // SetTitle runs on a new thread, so this call returns without waiting for the title to
            // be built.
            Thread thr = new Thread(StaticInfo.MainWin.SetTitle);
            thr.Start();
        }

        public override void FocusMain()
        {
            // Invoke is synchronous. The null check covers calls made before the main window is
            // assigned.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (StaticInfo.MainWin != null)
                {
                    StaticInfo.MainWin.Focus();
                    StaticInfo.MainWin.Activate();
                }
            }));
        }

        public override void CloseSoftware()
        {
            // Ends the process directly with exit code 0, without going through
            // Application.Shutdown.
            Environment.Exit(0);
        }

        /// <summary>
        /// Returns false only when the battery is below 20% (BatteryLifePercent is a 0–1 fraction)
        /// and not charging, and the user level is below Developer. For example, 0.15 while
        /// discharging shows txt_711 and blocks the update, while a Developer sees txt_712 and may
        /// continue. An Unknown charge status shows txt_710 but still returns true.
        /// </summary>
        public override bool CheckBatteryForUpdate()
        {
            bool toRet = true;
            System.Windows.Forms.PowerStatus pStatus = System.Windows.Forms.SystemInformation.PowerStatus;
            if (pStatus.BatteryChargeStatus.HasFlag(System.Windows.Forms.BatteryChargeStatus.Unknown))
            {
                Dispaccio.Instance.CommonUseIntance.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_710"), true);
            }
            else if (pStatus.BatteryLifePercent < 0.2 && !pStatus.BatteryChargeStatus.HasFlag(System.Windows.Forms.BatteryChargeStatus.Charging))
            {
                if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel >= EnumUserLevel.Developer)
                {
                    Dispaccio.Instance.CommonUseIntance.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_712"), true);
                }
                else
                {
                    Dispaccio.Instance.CommonUseIntance.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_711"), true);
                    toRet = false;
                }
            }
            return toRet;
        }

        /// <summary>
        /// Polling is stopped first so the locking message exchanges below run without the poll
        /// loop. The current ERRTIPODIAG18/19 values are backed up, then 18 is forced to 1 and 19
        /// is set from the user's answer. After DIAG_EV runs, the result is turned into text and an
        /// LED2 style. The backups are always written back, even when DIAG_EV fails. CMD_ER_INT_ER
        /// is then sent and polling restarts.
        /// </summary>
        private void RunEvDiagnostic()
        {
            Dispaccio.Instance.MotoreComunicazione.StopPollingProcess(false);
            MessageParameter mpErrTipoDiag = Dispaccio.Instance.MessageParameterList.FirstOrDefault(x => x.Parameter.Name == ParametersNameList.ERRTIPODIAG18.ToString());
            // The backups are refreshed only when the message exists; otherwise the values
            // restored at the end are whatever the backup properties already held.
            if (mpErrTipoDiag.Exist())
            {
                Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage(mpErrTipoDiag.CodMessage);
                // The backups are read from the view model right after their message was fetched,
                // and the cast to byte keeps only the low byte.
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG18_BK = (byte)Dispaccio.Instance.ViewModelOneInstance.ERRTIPODIAG18.Value;
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG19_BK = (byte)Dispaccio.Instance.ViewModelOneInstance.ERRTIPODIAG19.Value;
            }
            Dispaccio.Instance.Plist.Add(ParametersNameList.ERRTIPODIAG18.ToString(), 1);
            // A yes sets ERRTIPODIAG19 to 1 for the test; a no sets it to 0.
            if (RequestConfirmMSGShow(Dispaccio.Instance.GetTranslation("txt_181"), 1))
            {
                Dispaccio.Instance.Plist.Add(ParametersNameList.ERRTIPODIAG19.ToString(), 1);
            }
            else
            {
                Dispaccio.Instance.Plist.Add(ParametersNameList.ERRTIPODIAG19.ToString(), 0);
            }
            // This flag is raised before the temporary values are written and is cleared only two
            // seconds after the method ends, by the thread below.
            Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = true;
            Dispaccio.Instance.Plist.Execute(false, true);
            // Any non-zero return counts as failure. txt_112 is then shown as an alert and as the
            // diagnostic text, and DiagStyleLed2 is left unchanged.
            if (Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage("DIAG_EV") != EnumErrEsitoCmd.ESITO_OK)
            {
                AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_112"), true);
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagText = Dispaccio.Instance.GetTranslation("txt_112");
            }
            else
            {
                string diagText = string.Empty;
                int diagStyle = 1;
                bool inAtt = false;
                // DIAGRES01 and DIAGRES02 are compared exactly: 2.0 adds txt_152 and 1.0 adds
                // txt_151, under the labels par_104 and par_105. Any other value adds nothing. For
                // example, DIAGRES01 = 1 and DIAGRES02 = 2 give two lines separated by a blank
                // line, with style 3.
                if (Dispaccio.Instance.ViewModelOneInstance.DIAGRES01.ValueDouble == 2.0)
                {
                    diagText = Dispaccio.Instance.GetTranslation("par_104") + ": " + Dispaccio.Instance.GetTranslation("txt_152");
                    diagStyle = 3;
                    inAtt = true;
                }
                else if (Dispaccio.Instance.ViewModelOneInstance.DIAGRES01.ValueDouble == 1.0)
                {
                    diagText = Dispaccio.Instance.GetTranslation("par_104") + ": " + Dispaccio.Instance.GetTranslation("txt_151");
                    diagStyle = 3;
                    inAtt = true;
                }
                if (Dispaccio.Instance.ViewModelOneInstance.DIAGRES02.ValueDouble == 2.0)
                {
                    // The blank-line separator is added only when the first result already
                    // produced text.
                    diagText = diagText + (inAtt ? Environment.NewLine + Environment.NewLine : string.Empty) + Dispaccio.Instance.GetTranslation("par_105") + ": " + Dispaccio.Instance.GetTranslation("txt_152");
                    diagStyle = 3;
                    inAtt = true;
                }
                else if (Dispaccio.Instance.ViewModelOneInstance.DIAGRES02.ValueDouble == 1.0)
                {
                    diagText = diagText + (inAtt ? Environment.NewLine + Environment.NewLine : string.Empty) + Dispaccio.Instance.GetTranslation("par_105") + ": " + Dispaccio.Instance.GetTranslation("txt_151");
                    diagStyle = 3;
                    inAtt = true;
                }
                // When neither result reported anything, the text is txt_180 and diagStyle stays
                // 1.
                if (!inAtt)
                {
                    diagText = Dispaccio.Instance.GetTranslation("txt_180");
                }
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagText = diagText;
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagStyleLed2 = diagStyle;
            }
            // Restoring runs on both the success and failure paths, so the device gets back its
            // original enable values.
            Dispaccio.Instance.Plist.Add(ParametersNameList.ERRTIPODIAG18.ToString(), Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG18_BK);
            Dispaccio.Instance.Plist.Add(ParametersNameList.ERRTIPODIAG19.ToString(), Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG19_BK);
            Dispaccio.Instance.Plist.Execute(false, true);
            Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage("CMD_ER_INT_ER");
            Dispaccio.Instance.MotoreComunicazione.StartPollingProcess(true);
            Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsInDiagnostic = false;
            // IsSkippingInstallerData is cleared on a separate thread after two seconds; the
            // method returns without waiting for it.
            Thread th = new Thread(() =>
            {
                Thread.Sleep(2000);
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = false;
            });
            th.Start();
        }

        /// <summary>
        /// Same back-up, write, diagnose and restore pattern as RunEvDiagnostic, applied to the
        /// eight ERRTIPODIAG01–08 injector enables. Only cylinders up to N_CIL are enabled, the
        /// DIAG_INJGAS result goes to DiagText and DiagStyleLed3, and polling is neither stopped
        /// nor restarted here.
        /// </summary>
        private void RunInjectorDiagnostic()
        {
            MessageParameter mpErrTipoDiag = Dispaccio.Instance.MessageParameterList.FirstOrDefault(x => x.Parameter.Name == ParametersNameList.ERRTIPODIAG18.ToString());
            // When the message is missing, no fresh backup is taken, and the values restored at
            // the end are the ones stored earlier.
            if (mpErrTipoDiag.Exist())
            {
                Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage(mpErrTipoDiag.CodMessage);
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG01_BK = (byte)Dispaccio.Instance.ViewModelOneInstance.ERRTIPODIAG01.Value;
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG02_BK = (byte)Dispaccio.Instance.ViewModelOneInstance.ERRTIPODIAG02.Value;
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG03_BK = (byte)Dispaccio.Instance.ViewModelOneInstance.ERRTIPODIAG03.Value;
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG04_BK = (byte)Dispaccio.Instance.ViewModelOneInstance.ERRTIPODIAG04.Value;
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG05_BK = (byte)Dispaccio.Instance.ViewModelOneInstance.ERRTIPODIAG05.Value;
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG06_BK = (byte)Dispaccio.Instance.ViewModelOneInstance.ERRTIPODIAG06.Value;
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG07_BK = (byte)Dispaccio.Instance.ViewModelOneInstance.ERRTIPODIAG07.Value;
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG08_BK = (byte)Dispaccio.Instance.ViewModelOneInstance.ERRTIPODIAG08.Value;
            }
            // The cylinder count selects which enables are set to 1. For example, a count of 4
            // writes 1 to ERRTIPODIAG01–04 and 0 to 05–08. A count of 8 or more enables all eight,
            // and 0 disables all eight.
            int nCil = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.N_CIL.Value);
            for (int i = 1; i < 9; i++)
            {
                // "00" gives two-digit names, so i = 3 produces "ERRTIPODIAG03" to match the
                // parameter names.
                Dispaccio.Instance.Plist.Add("ERRTIPODIAG" + i.ToString("00"), (i > nCil) ? 0 : 1);
            }
            Dispaccio.Instance.Plist.Execute(true, true);
            // Blocks the calling thread for 200 ms between writing the enables and sending
            // DIAG_INJGAS.
            Thread.Sleep(200);
            if (Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage("DIAG_INJGAS") != EnumErrEsitoCmd.ESITO_OK)
            {
                AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_112"), true);
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagText = Dispaccio.Instance.GetTranslation("txt_112");
            }
            else
            {
                string diagText = string.Empty;
                // Each DIAGRESnn up to the cylinder count must exist as a parameter, and any
                // non-zero value flags that cylinder. For example, with 6 cylinders and DIAGRES02
                // and DIAGRES05 non-zero, the text is txt_185 followed by " #2 #5", with LED3
                // style 3.
                for (int i = 1; i <= nCil; i++)
                {
                    if (Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("DIAGRES" + i.ToString("00")).ValueDouble != 0.0)
                    {
                        diagText = diagText + " #" + i.ToString();
                    }
                }
                if (diagText != string.Empty)
                {
                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagText = $"{Dispaccio.Instance.GetTranslation("txt_185")}{diagText}";
                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagStyleLed3 = 3;
                }
                else
                {
                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagText = Dispaccio.Instance.GetTranslation("txt_180");
                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagStyleLed3 = 1;
                }
            }
            // The original enables are written back on both paths; this Execute uses its default
            // arguments rather than the flags used above.
            Dispaccio.Instance.Plist.Add(ParametersNameList.ERRTIPODIAG01.ToString(), Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG01_BK);
            Dispaccio.Instance.Plist.Add(ParametersNameList.ERRTIPODIAG02.ToString(), Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG02_BK);
            Dispaccio.Instance.Plist.Add(ParametersNameList.ERRTIPODIAG03.ToString(), Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG03_BK);
            Dispaccio.Instance.Plist.Add(ParametersNameList.ERRTIPODIAG04.ToString(), Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG04_BK);
            Dispaccio.Instance.Plist.Add(ParametersNameList.ERRTIPODIAG05.ToString(), Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG05_BK);
            Dispaccio.Instance.Plist.Add(ParametersNameList.ERRTIPODIAG06.ToString(), Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG06_BK);
            Dispaccio.Instance.Plist.Add(ParametersNameList.ERRTIPODIAG07.ToString(), Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG07_BK);
            Dispaccio.Instance.Plist.Add(ParametersNameList.ERRTIPODIAG08.ToString(), Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG08_BK);
            Dispaccio.Instance.Plist.Execute();
            Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsInDiagnostic = false;
            // As in the valve diagnostic, IsSkippingInstallerData is cleared two seconds later on
            // its own thread while the method returns at once.
            Thread th = new Thread(() =>
            {
                Thread.Sleep(2000);
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = false;
            });
            th.Start();
        }

        private void ReloadParametersFromFile()
        {
            // Delegates the parameter reload to the shared helper held in sharedCommon.
            sharedCommon.UpdateAllParameterFromFile(EnumConstByte.AllZeroTestVal, true);
        }

        private void WriteFirmwareToDevice()
        {
            // Firmware writing is delegated to the same shared helper instance.
            sharedCommon.WriteFirmware();
        }
    }
}
