/*
 * Takes text commands from the user interface and turns them into actions on the connected unit,
 * its parameter lists, maps, logger files and license state. ExecuteCommand splits its argument
 * into a group (LANGUAGE, MENU, FUNC or DEMO), a command name and optional '#'-separated
 * parameters, and a switch runs the matching block. Most FUNC blocks share state through
 * Dispaccio.Instance: they gather values with Plist.Add and apply them with Plist.Execute, and
 * they run named commands or message reads through MotoreComunicazione.ExecuteLockingMessage. Long
 * work runs on extra STA threads, and several blocks raise IsSkippingInstallerData and clear it
 * from another thread two seconds later. Some commands call ExecuteCommand again, either to switch
 * view or to choose a gas-switch variant.
 */
using Seltefen;
using Seltefen.Common;
using Seltefen.Models;
using Seltefen.Priv;
using Seltefen.Scope;
using Ionic.Zip;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;


namespace GalneLix
{

    public partial class CommonUseWin : CommonUse
    {

        /// <summary>
        /// MENU=#=Main
        /// FUNC=#=SWITCHGAS
        /// </summary>
        public override void ExecuteCommand(object parametro)
        {
            // The argument has the form GROUP=#=NAME#p1#p2. These locals hold the pieces, and they
            // start empty so that a null or malformed argument falls through every case below and
            // the method does nothing. param starts as an empty array, so blocks that test
            // param.Length work with no parameters. Blocks that index param[0] or param[1]
            // directly need the caller to supply those parameters.
            string initialCommand = string.Empty;
            string command = string.Empty;
            string[] param = new string[0];
            string[] paramSplitLev1;
            string[] paramSplitLev2;

            // With a null argument nothing is split and initialCommand stays empty, so the outer
            // switch matches no case.
            if (parametro != null)
            {

                // The split uses the three-character separator and drops empty entries, so
                // "FUNC=#=InjOnOff#3" gives ["FUNC", "InjOnOff#3"]. Any piece after the second is
                // ignored. Because empty entries are dropped, a leading separator shifts the
                // pieces: "=#=FUNC" yields only ["FUNC"], which becomes the group with no command.
                paramSplitLev1 = parametro.ToString().Split(new string[] { "=#=" }, StringSplitOptions.RemoveEmptyEntries);

                if (paramSplitLev1.Length > 0)
                {
                    initialCommand = paramSplitLev1[0];

                    // With only one piece, such as "LANGUAGE" with no separator, command stays
                    // string.Empty and the chosen group receives an empty name.
                    if (paramSplitLev1.Length > 1)
                    {
                        command = paramSplitLev1[1];

                        // Single '#' marks split the name from its parameters. "InjOnOff#3"
                        // becomes command "InjOnOff" with param ["3"], and "InfoEnablePsw#true#1"
                        // gives param ["true", "1"]. Empty segments are dropped, so "A##2" also
                        // gives ["2"], and a trailing '#' adds no parameter.
                        if (command.Contains("#"))
                        {
                            paramSplitLev2 = command.Split(new string[] { "#" }, StringSplitOptions.RemoveEmptyEntries);
                            command = paramSplitLev2[0];
                            // Array.Resize on the empty array allocates a new array of Length - 1.
                            // The copy starts at index 1 because index 0 of the split is the
                            // command name itself.
                            Array.Resize(ref param, paramSplitLev2.Length - 1);
                            Array.Copy(paramSplitLev2, 1, param, 0, paramSplitLev2.Length - 1);
                        }
                    }
                }
            }

            // Any unknown group, including the empty string left by a null argument, matches no
            // case, and the call returns without effect.
            switch (initialCommand)
            {
                case "LANGUAGE":
                    // Loads the translation set named by the command, then refreshes the main
                    // window with the true flag so that visible text picks up the new language.
                    Dispaccio.Instance.LoadTranslations(command);
                    RefreshMainWindow(true);
                    break;
                case "MENU":
                    string windowsTitle = string.Empty;
                    // MENU looks up the distribution function for the menu name. windowsTitle
                    // stays empty and is passed as it is.
                    DistributionFunction function = FindDistributionFunction(command);

                    // canOpenWin works as a re-entry guard. It is true only while NewMenuView
                    // runs, so a MENU command issued again during that call is ignored instead of
                    // opening a second view. An unknown menu name gives a null function and
                    // nothing happens.
                    if (function != null && !this.canOpenWin)
                    {
                        this.canOpenWin = true;
                        NewMenuView(command, windowsTitle, function);
                        this.canOpenWin = false;
                    }

                    break;
                case "FUNC":
                    // command is either set from the split pieces or left as string.Empty. An
                    // empty command therefore just matches no case in the inner switch.
                    if (command != null)
                    {
                        switch (command)
                        {
                            case "Close":
                                CurrWindowClose();
                                break;
                            case "VerPsw":
                                // The password check runs through the UI dispatcher because it
                                // reads and writes controls of the active window. The lambda
                                // handles the first active window it finds and returns after it,
                                // so other open windows are not looked at.
                                Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    foreach (Window w in Application.Current.Windows)
                                    {
                                        if (w.IsActive)
                                        {
                                            ChildControls ucc = new ChildControls();
                                            // The password box and labels are found by control
                                            // name. The active window must contain controls named
                                            // txtPsw, lblTry and lblErr, and the casts expect a
                                            // PasswordBox and ucLabel controls.
                                            PasswordBox pb = (PasswordBox)ucc.GetChildControlByName(w, "txtPsw");

                                            // On a correct password, passwordOK is set before the
                                            // window closes. Code that waits on the dialog can
                                            // read the flag as soon as it returns.
                                            if (Dispaccio.Instance.PasswordECUVerifyAccess(pb.Password))
                                            {
                                                Dispaccio.Instance.passwordOK = true;
                                                w.Close();
                                                return;
                                            }
                                            else
                                            {
                                                ucLabel lbl = (ucLabel)ucc.GetChildControlByName(w, "lblTry");
                                                // Each wrong password costs one try from the shared
                                                // passwordTry counter. While tries remain, the
                                                // window stays open: the remaining count is shown,
                                                // the error label appears and the box is cleared.
                                                // For example, with passwordTry at 3 the first wrong
                                                // entry shows 2. The third wrong entry brings it to
                                                // 0 and falls through to the closing branch below.
                                                Dispaccio.Instance.passwordTry--;

                                                if (Dispaccio.Instance.passwordTry > 0)
                                                {
                                                    lbl.lblTitle.Text = Dispaccio.Instance.passwordTry.ToString();
                                                    ((ucLabel)ucc.GetChildControlByName(w, "lblErr")).Visibility = Visibility.Visible;
                                                    pb.Password = string.Empty;
                                                    return;
                                                }

                                                // Out of tries: distributions that allow a
                                                // no-password level drop the user to NO_PASSWORD. In
                                                // every case passwordOK ends false and the window
                                                // closes, so the caller sees a failed verification.
                                                if (Dispaccio.Instance.DistributionInUse.NoPasswordLevel)
                                                {
                                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel = EnumUserLevel.NO_PASSWORD;
                                                }

                                                Dispaccio.Instance.passwordOK = false;
                                                w.Close();
                                                return;
                                            }
                                        }
                                    }
                                }));
                                break;
                            case "CloseComunication":
                                // Any exception from stopping communication or refreshing the
                                // panels is swallowed, so this command never throws to its caller.
                                try
                                {
                                    Dispaccio.Instance.MotoreComunicazione.ComunicationStop(true);
                                    // After the stop, each UcConnectionInfoBase found under the
                                    // main window's Main element is refreshed on the UI thread, so
                                    // the connection panels show the new state.
                                    Application.Current.Dispatcher.Invoke((Action)(() =>
                                    {
                                        ChildControls ucc = new ChildControls();
                                        foreach (UcConnectionInfoBase info in ucc.GetChildren(StaticInfo.MainWin.Main, 10).OfType<UcConnectionInfoBase>())
                                        {
                                            info.Refresh();
                                        }
                                    }));
                                }
                                catch { }
                                break;
                            case "DiagEV":
                                // IsInDiagnostic keeps a second diagnostic from starting while one
                                // runs. It is set before the checks and cleared on both exit
                                // paths: at the end of the worker thread, or in the else branch
                                // when the preconditions fail.
                                if (!Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsInDiagnostic)
                                {
                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsInDiagnostic = true;
                                    // The diagnostic runs only when STATO_ALIM and STATO_COM read
                                    // 0 and RPM_EX is above zero. Otherwise LED 2 goes back to 0
                                    // and txt_174 is shown.
                                    if (SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_ALIM.Value) == 0 &&
                                        SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_COM.Value) == 0 &&
                                        Dispaccio.Instance.ViewModelOneInstance.RPM_EX.ValueDouble > 0)
                                    {
                                        // LED 2 at 2 with the txt_068 text marks the test as
                                        // running before the work moves to a thread.
                                        // ExecuteCommand itself returns right away.
                                        Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagStyleLed2 = 2;
                                        Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagText = Dispaccio.Instance.GetTranslation("txt_068");

                                        // The test runs on its own thread. It stops polling, saves
                                        // and overwrites the error settings, runs DIAG_EV and
                                        // reads the result. It then restores the settings, runs
                                        // CMD_ER_INT_ER and restarts polling, so the unit is put
                                        // back to its earlier setup whether the test passes or
                                        // fails.
                                        Thread t = new Thread(() =>
                                        {
                                            Dispaccio.Instance.MotoreComunicazione.StopPollingProcess(false);
                                            // Reading the message that carries ERRTIPODIAG18
                                            // refreshes that value before the backup.
                                            // ERRTIPODIAG18 and ERRTIPODIAG19 are then both saved
                                            // as bytes after this single read. If the message is
                                            // missing, the backup fields keep whatever they held
                                            // before, and those values are what gets restored at
                                            // the end.
                                            MessageParameter mpErrTipoDiag = Dispaccio.Instance.MessageParameterList.FirstOrDefault(x => x.Parameter.Name == ParametersNameList.ERRTIPODIAG18.ToString());

                                            if (mpErrTipoDiag.Exist())
                                            {
                                                Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage(mpErrTipoDiag.CodMessage);
                                                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG18_BK = (byte)Dispaccio.Instance.ViewModelOneInstance.ERRTIPODIAG18.Value;
                                                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG19_BK = (byte)Dispaccio.Instance.ViewModelOneInstance.ERRTIPODIAG19.Value;
                                            }

                                            // During the test ERRTIPODIAG18 is forced to 1. The
                                            // user's answer to txt_181 decides ERRTIPODIAG19: yes
                                            // gives 1, no gives 0.
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.ERRTIPODIAG18.ToString(), 1);

                                            if (RequestConfirmMSGShow(Dispaccio.Instance.GetTranslation("txt_181"), 1))
                                            {

                                                Dispaccio.Instance.Plist.Add(ParametersNameList.ERRTIPODIAG19.ToString(), 1);
                                            }
                                            else
                                            {
                                                Dispaccio.Instance.Plist.Add(ParametersNameList.ERRTIPODIAG19.ToString(), 0);
                                            }

                                            Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = true;
                                            // IsSkippingInstallerData is raised just before this
                                            // write. It is only cleared two seconds after the
                                            // restore, by the t1 thread below.
                                            Dispaccio.Instance.Plist.Execute(false, true);

                                            // If DIAG_EV does not answer ESITO_OK, txt_112 is
                                            // shown both as an alert and as the diagnostic text,
                                            // and LED 2 stays at 2. The restore steps after this
                                            // if/else still run.
                                            if (Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage("DIAG_EV") != EnumErrEsitoCmd.ESITO_OK)
                                            {
                                                AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_112"), true);
                                                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagText = Dispaccio.Instance.GetTranslation("txt_112");
                                            }
                                            else
                                            {
                                                // The message carrying DIAGRES01 is read once. No
                                                // separate read is made before DIAGRES02 is tested.
                                                Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage(Dispaccio.Instance.ViewModelOneInstance.DIAGRES01.CodMessage);
                                                string s = string.Empty;
                                                // led starts at 1 and becomes 3 on any failure.
                                                // DIAGRES01 and DIAGRES02 each add a line when they
                                                // are 2 (txt_152) or 1 (txt_151), prefixed by
                                                // par_104 or par_105, with a blank line between the
                                                // two when both fail. For example, DIAGRES01 = 0 and
                                                // DIAGRES02 = 1 give only the par_105 / txt_151 text
                                                // with led 3. Both at 0 give txt_180 with led 1.
                                                int led = 1;
                                                bool diagFail = false;
                                                if (Dispaccio.Instance.ViewModelOneInstance.DIAGRES01.ValueDouble == 2)
                                                {
                                                    s = Dispaccio.Instance.GetTranslation("par_104") + ": " + Dispaccio.Instance.GetTranslation("txt_152");
                                                    led = 3;
                                                    diagFail = true;
                                                }
                                                else if (Dispaccio.Instance.ViewModelOneInstance.DIAGRES01.ValueDouble == 1)
                                                {
                                                    s = Dispaccio.Instance.GetTranslation("par_104") + ": " + Dispaccio.Instance.GetTranslation("txt_151");
                                                    led = 3;
                                                    diagFail = true;
                                                }

                                                if (Dispaccio.Instance.ViewModelOneInstance.DIAGRES02.ValueDouble == 2)
                                                {
                                                    s += (diagFail ? Environment.NewLine + Environment.NewLine : string.Empty) + Dispaccio.Instance.GetTranslation("par_105") + ": " + Dispaccio.Instance.GetTranslation("txt_152");
                                                    led = 3;
                                                    diagFail = true;
                                                }
                                                else if (Dispaccio.Instance.ViewModelOneInstance.DIAGRES02.ValueDouble == 1)
                                                {
                                                    s += (diagFail ? Environment.NewLine + Environment.NewLine : string.Empty) + Dispaccio.Instance.GetTranslation("par_105") + ": " + Dispaccio.Instance.GetTranslation("txt_151");
                                                    led = 3;
                                                    diagFail = true;
                                                }

                                                if (!diagFail)
                                                {
                                                    s = Dispaccio.Instance.GetTranslation("txt_180");
                                                }

                                                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagText = s;
                                                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagStyleLed2 = led;
                                            }

                                            // The byte backups taken at the start are written
                                            // back. Then CMD_ER_INT_ER runs and polling restarts
                                            // with the true flag before IsInDiagnostic is cleared,
                                            // so a new diagnostic can only start once polling is
                                            // running again.
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.ERRTIPODIAG18.ToString(), Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG18_BK);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.ERRTIPODIAG19.ToString(), Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.ERRTIPODIAG19_BK);
                                            Dispaccio.Instance.Plist.Execute(false, true);
                                            Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage("CMD_ER_INT_ER");
                                            Dispaccio.Instance.MotoreComunicazione.StartPollingProcess(true);
                                            Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsInDiagnostic = false;

                                            // A separate thread clears IsSkippingInstallerData
                                            // after a fixed two-second wait. This block does not
                                            // wait for it.
                                            Thread t1 = new Thread(() =>
                                            {
                                                Thread.Sleep(2000);
                                                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = false;
                                            });
                                            t1.Start();
                                        });
                                        // STA is the apartment WPF requires on a thread that
                                        // creates windows. The sequence calls the confirm and
                                        // alert helpers from this thread.
                                        t.SetApartmentState(ApartmentState.STA);
                                        t.Start();
                                    }
                                    else
                                    {
                                        Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagStyleLed2 = 0;
                                        AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_174"), true);
                                        Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsInDiagnostic = false;
                                    }
                                }
                                break;
                            case "DiagInjGAS":
                                // Same guard and preconditions as DiagEV, but the result goes to
                                // LED 3 and IsSkippingInstallerData is raised before the thread
                                // starts. Unlike DiagEV, polling is not stopped or restarted here.
                                if (!Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsInDiagnostic)
                                {
                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsInDiagnostic = true;
                                    if (SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_ALIM.Value) == 0 &&
                                        SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_COM.Value) == 0 &&
                                        Dispaccio.Instance.ViewModelOneInstance.RPM_EX.ValueDouble > 0)
                                    {
                                        Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = true;
                                        Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagStyleLed3 = 2;
                                        Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagText = Dispaccio.Instance.GetTranslation("txt_068");

                                        Thread t = new Thread(() =>
                                        {
                                            MessageParameter mpErrTipoDiag = Dispaccio.Instance.MessageParameterList.FirstOrDefault(x => x.Parameter.Name == ParametersNameList.ERRTIPODIAG18.ToString());

                                            // The lookup uses the ERRTIPODIAG18 entry. The eight
                                            // backups taken are ERRTIPODIAG01 to ERRTIPODIAG08,
                                            // all read after that one message read.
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

                                            // ERRTIPODIAG01 to 08 are set to 1 up to N_CIL and to
                                            // 0 beyond it. For example, N_CIL = 4 gives 01–04 at 1
                                            // and 05–08 at 0. The "00" format builds two-digit
                                            // names such as ERRTIPODIAG07.
                                            int nCil = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.N_CIL.Value);
                                            for (int i = 1; i < 9; i++)
                                            {
                                                Dispaccio.Instance.Plist.Add("ERRTIPODIAG" + i.ToString("00"), i <= nCil ? 1 : 0);
                                            }

                                            // These values go out with Execute(true, true). The
                                            // restore at the end uses Execute with its default
                                            // arguments.
                                            Dispaccio.Instance.Plist.Execute(true, true);
                                            Thread.Sleep(200);

                                            if (Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage("DIAG_INJGAS") != EnumErrEsitoCmd.ESITO_OK)
                                            {
                                                AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_112"), true);
                                                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagText = Dispaccio.Instance.GetTranslation("txt_112");
                                            }
                                            else
                                            {
                                                // Only the message for DIAGRES01 is read, then
                                                // DIAGRES01 up to DIAGRES for N_CIL are checked, and
                                                // any non-zero result marks that injector. For
                                                // example, with N_CIL = 4 and DIAGRES02 and
                                                // DIAGRES04 non-zero, failedInj becomes " #2 #4".
                                                // That is appended to txt_185 with LED 3 at 3. No
                                                // failures give txt_180 and LED 3 at 1.
                                                Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage(Dispaccio.Instance.ViewModelOneInstance.DIAGRES01.CodMessage);
                                                string failedInj = string.Empty;
                                                for (int i = 1; i <= nCil; i++)
                                                {
                                                    if (Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("DIAGRES" + i.ToString("00")).ValueDouble != 0)
                                                    {
                                                        failedInj += " #" + i.ToString();
                                                    }
                                                }

                                                if (failedInj != string.Empty)
                                                {
                                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagText = Dispaccio.Instance.GetTranslation("txt_185") + failedInj;
                                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagStyleLed3 = 3;
                                                }
                                                else
                                                {
                                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagText = Dispaccio.Instance.GetTranslation("txt_180");
                                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagStyleLed3 = 1;
                                                }
                                            }

                                            // All eight saved values are written back whatever the
                                            // cylinder count, then IsInDiagnostic is cleared. The
                                            // skip flag follows two seconds later.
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

                                            Thread t1 = new Thread(() =>
                                            {
                                                Thread.Sleep(2000);
                                                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = false;
                                            });
                                            t1.Start();
                                        });
                                        t.SetApartmentState(ApartmentState.STA);
                                        t.Start();
                                    }
                                    else
                                    {
                                        Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagStyleLed3 = 0;
                                        AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_174"), true);
                                        Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsInDiagnostic = false;
                                    }
                                }
                                break;
                            case "DocList":
                                {
                                    // Help documents: the dialog opens in the Help folder under
                                    // the application directory when that folder exists, otherwise
                                    // in the application directory itself. The filter shows only
                                    // PDF files.
                                    OpenFileDialog ofd = new OpenFileDialog();
                                    if (Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + @"Help\"))
                                    {
                                        ofd.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory + @"Help\";
                                    }
                                    else
                                    {
                                        ofd.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
                                    }

                                    ofd.Filter = "Help|*.pdf";

                                    if (ofd.ShowDialog() == true)
                                    {
                                        // Process.Start with a file path opens the chosen PDF in
                                        // the program Windows has associated with that file type.
                                        System.Diagnostics.Process.Start(ofd.FileName);
                                    }
                                }
                                break;
                            case "ErrorAct":
                                {
                                    // param[0] is a zero-based error index, so "0" addresses
                                    // ERRTIPODIAG01. Any positive value becomes 0, and 0 or a
                                    // negative value becomes 1. For example, 3 becomes 0 and 0
                                    // becomes 1.
                                    int errNum = SELTEFENConvert.ToInt32(param[0]) + 1;
                                    Parametro p = Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("ERRTIPODIAG" + errNum.ToString("00"));
                                    int pvalue = SELTEFENConvert.ToInt32(p.Value);

                                    if (pvalue > 0)
                                    {
                                        pvalue = 0;
                                    }
                                    else
                                    {
                                        pvalue = 1;
                                    }
                                    p.UpdateValue(pvalue);
                                }
                                break;
                            case "InjOnOff":
                                {
                                    // Both flags are raised for the whole switch and cleared at
                                    // its end with no delay. This differs from the blocks that
                                    // clear IsSkippingInstallerData from a two-second thread.
                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsInjOnOff = true;
                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = true;
                                    // param[0] is appended as it is, so "2" addresses
                                    // INJ_STATUS_N2. An unknown name gives null, and the flags are
                                    // just raised and cleared.
                                    Parametro p = Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("INJ_STATUS_N" + param[0]);
                                    if (p != null)
                                    {
                                        if (p.ValueDouble == 0)
                                        {
                                            // From state 0 the injector is asked for state 1. The
                                            // calling thread then checks every 100 ms until the
                                            // value reads 1 or Shared.SwitchTimeoutMs has passed.
                                            // If STATO_ALIM is then non-zero and the value is not
                                            // 3, state 2 is requested as well. For example: 0,
                                            // then 1 confirmed, then 2 sent while STATO_ALIM is
                                            // non-zero. On a timeout with the value still at 0,
                                            // the same test also sends 2.
                                            Dispaccio.Instance.Plist.Add(p.ParameterName, 1);
                                            Dispaccio.Instance.Plist.Execute(false, true);

                                            Stopwatch sw = Stopwatch.StartNew();
                                            while (p.ValueDouble != 1 && sw.ElapsedMilliseconds < Shared.SwitchTimeoutMs)
                                            {
                                                Thread.Sleep(100);
                                            }

                                            if (Dispaccio.Instance.ViewModelOneInstance.STATO_ALIM.ValueDouble != 0 && p.ValueDouble != 3)
                                            {
                                                Dispaccio.Instance.Plist.Add(p.ParameterName, 2);
                                                Dispaccio.Instance.Plist.Execute(false, true);
                                            }
                                        }
                                        else
                                        {
                                            // Any non-zero starting state is switched straight to
                                            // 0 without waiting for confirmation.
                                            Dispaccio.Instance.Plist.Add(p.ParameterName, 0);
                                            Dispaccio.Instance.Plist.Execute(false, true);
                                        }
                                    }
                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = false;
                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsInjOnOff = false;
                                }
                                break;
                            case "InjLivellamentoAutomatico":
                                // Automatic leveling needs VK_MASK set and both STATO_ALIM and
                                // STATO_COM at 3. Otherwise txt_199 is shown and nothing starts.
                                if (Dispaccio.Instance.ViewModelOneInstance.VK_MASK.ValueBool &&
                                    SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_ALIM.Value) == 3 &&
                                    SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_COM.Value) == 3)
                                {
                                    // LivellamentoAutomatico runs on a new thread that is not
                                    // marked as background. Such a thread keeps the process alive
                                    // until it ends.
                                    new Thread(this.sharedCommon.LivellamentoAutomatico).Start();
                                }
                                else
                                {
                                    AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_199"), true);
                                }
                                break;
                            case "InjOffsetReset":
                                // param[0] selects INJ_OFFSET_N with that suffix and must be
                                // supplied. The offset is written as 0.
                                Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("INJ_OFFSET_N" + param[0]).UpdateValue(0);
                                break;
                            case "ScopeRec":
                                // Recording is ignored offline. After Start, the LoggerMode
                                // notification lets bindings re-read that property.
                                if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode != EnumWorkingMode.OFF_LINE)
                                {
                                    Dispaccio.Instance.ViewModelOneInstance.Scope.Start();
                                    MainSystem.NotifyPropertyChanged("LoggerMode");
                                }
                                break;
                            case "ScopePause":
                                // Pausing is also ignored offline. No property notification is
                                // raised here.
                                if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode != EnumWorkingMode.OFF_LINE)
                                {
                                    Dispaccio.Instance.ViewModelOneInstance.Scope.Pause();
                                }
                                break;
                            case "RestoreSavedMap":
                                // Needs the txt_508 confirmation. The current configuration is
                                // then written to LineToMapSavingFile, ResoreSavedMap runs on an
                                // STA background thread, and this call waits for it by checking
                                // every 250 ms. It returns only after the restore is over.
                                if (this.RequestConfirmMSGShow(Dispaccio.Instance.GetTranslation("txt_508"), 1))
                                {
                                    Application.Current.Dispatcher.Invoke((Action)(() =>
                                    {
                                        // The wait cursor is set through the dispatcher, which
                                        // lets it be changed from whichever thread runs this
                                        // block.
                                        StaticInfo.MainWin.Cursor = Cursors.Wait;
                                    }));
                                    this.sharedCommon.WriteConfigurationToFile(Dispaccio.Instance.Folders.LineToMapSavingFile, false);
                                    Thread t1 = new Thread(this.sharedCommon.ResoreSavedMap);
                                    t1.IsBackground = true;
                                    t1.SetApartmentState(ApartmentState.STA);
                                    t1.Start();
                                    while (t1.IsAlive)
                                    {
                                        Thread.Sleep(250);
                                    }
                                    // After the restore, the Map view opens through a nested MENU
                                    // command. Then closing the update message is allowed,
                                    // NUM_ALIGN_LINE goes back to 0 and the message is closed.
                                    Dispaccio.Instance.CommonUseIntance.ExecuteCommand("MENU=#=Map");
                                    Dispaccio.Instance.CommonUseIntance.CanCloseUpdateMessage = true;
                                    Dispaccio.Instance.ViewModelOneInstance.NUM_ALIGN_LINE.Value = 0;
                                    this.UpdateMSGClose();
                                }
                                break;
                            case "SWITCHGASREQUEST":
                                // IsSwitchingAlim blocks a second switch request while one is in
                                // progress. Holding either Shift key picks the forced variant.
                                // Within this method the flag is cleared only at the end of the
                                // online SWITCHGAS branch.
                                if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSwitchingAlim)
                                    return;
                                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSwitchingAlim = true;

                                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                                {
                                    Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=SWITCHGASFORCED");
                                }
                                else
                                {
                                    Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=SWITCHGAS");
                                }
                                break;
                            case "SWITCHGASFORCED":
                                if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == EnumWorkingMode.ONLINE)
                                {
                                    // Forced switch online: the update message is shown and kept
                                    // open with CanCloseUpdateMessage false while SwitchAlim runs,
                                    // then closing is allowed and the message closed. Offline,
                                    // SwitchAlimOffLine is used instead.
                                    this.CanCloseUpdateMessage = false;
                                    this.UpdateMSGShow();
                                    this.sharedCommon.SwitchAlim();
                                    this.CanCloseUpdateMessage = true;
                                    this.UpdateMSGClose();
                                }
                                else
                                {
                                    this.sharedCommon.SwitchAlimOffLine();
                                }
                                break;
                            case "SWITCHGAS":
                                if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == EnumWorkingMode.ONLINE)
                                {
                                    // Normal switch online: FORCE_SWIT_MASK is written as 1. Its
                                    // message is then re-read every 50 ms for as long as the value
                                    // reads true. The loop has no other exit, so this call returns
                                    // only when the unit reports the mask as false; then
                                    // IsSwitchingAlim is cleared.
                                    Dispaccio.Instance.Plist.Add("FORCE_SWIT_MASK", 1);
                                    Dispaccio.Instance.Plist.Execute(true, true);
                                    while (Dispaccio.Instance.ViewModelOneInstance.FORCE_SWIT_MASK.ValueBool)
                                    {
                                        Thread.Sleep(50);
                                        Dispaccio.Instance.MotoreComunicazione.RichiestaAggiornamentoMessaggio(Dispaccio.Instance.ViewModelOneInstance.FORCE_SWIT_MASK.CodMessage, true);
                                    }
                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSwitchingAlim = false;
                                }
                                else
                                {
                                    // Offline, both switch commands end in SwitchAlimOffLine, and
                                    // the normal variant does not write FORCE_SWIT_MASK.
                                    this.sharedCommon.SwitchAlimOffLine();
                                }
                                break;
                            case "RESETALL":
                                // Opens the form registered as FirmwareUpdateReqConfig. Nothing is
                                // written here.
                                Dispaccio.Instance.CommonUseIntance.OpenFormDialog("FirmwareUpdateReqConfig");
                                break;
                            case "ScopeStop":
                                break;
                            case "FileManagerLoad":
                                {
                                    // A recording with the unit's configuration: the one named, or one chosen.
                                    OpenFileDialog fd = new OpenFileDialog();
                                    // The dialog lists logger files in the logger folder. When
                                    // param[0] names a file, it is combined with that folder.
                                    fd.InitialDirectory = Dispaccio.Instance.Folders.FolderLogger;
                                    fd.Filter = SELTEFENFileExtension.LoggerDesc + "|*" + SELTEFENFileExtension.LoggerExt;
                                    fd.CheckFileExists = true;
                                    if (param.Length > 0)
                                    {
                                        fd.FileName = Path.Combine(Dispaccio.Instance.Folders.FolderLogger, param[0]);
                                    }
                                    // With a parameter, the || stops before ShowDialog, so the
                                    // dialog is never shown. CheckFileExists then has no effect,
                                    // and the named file is not checked for existence here.
                                    if (param.Length > 0 || fd.ShowDialog() == true)
                                    {
                                        // ConfigFileLoader gets the whole dialog and this object
                                        // as Owner, and RunUpdateOnUiThread carries out the load.
                                        new ConfigFileLoader { FileDialog = fd, Owner = this }.RunUpdateOnUiThread();
                                    }
                                }
                                break;
                            case "FileManagerSave":
                                // Saved as a recording: the unit's configuration with the samples in use.
                                lock (Dispaccio.Instance.ViewModelOneInstance.Scope.ObLock)
                                {
                                    // Under the scope's lock, the samples of a stopped scope are
                                    // written to LoggerFileTemp with their schema, after creating
                                    // its folder. ScopeSave, reached by the goto below, reads that
                                    // temp file back into the archive. While the scope runs the
                                    // file is left as it is, and ScopeSave then does nothing
                                    // because it also needs the scope stopped.
                                    if (!Dispaccio.Instance.ViewModelOneInstance.Scope.IsRunning)
                                    {
                                        Directory.CreateDirectory(Path.GetDirectoryName(Dispaccio.Instance.Folders.LoggerFileTemp));
                                        Dispaccio.Instance.ViewModelOneInstance.Scope.ScopeData.WriteXml(Dispaccio.Instance.Folders.LoggerFileTemp, XmlWriteMode.WriteSchema);
                                    }
                                }
                                // C# does not let one case fall into the next, so goto case chains
                                // into the save block with the same local state.
                                goto case "ScopeSave";
                            case "ScopeLoad":
                                {
                                    var fd = new OpenFileDialog();
                                    fd.InitialDirectory = Dispaccio.Instance.Folders.FolderLogger;
                                    // The load dialog accepts both the current logger extension
                                    // and the older one, and allows one file only.
                                    fd.Filter = SELTEFENFileExtension.LoggerDesc + "|*" + SELTEFENFileExtension.LoggerExt + "|" + SELTEFENFileExtension.LoggerDescOld + "|*" + SELTEFENFileExtension.LoggerExtOld;
                                    fd.CheckFileExists = true;
                                    fd.CheckPathExists = true;
                                    fd.ValidateNames = true;
                                    fd.Multiselect = false;
                                    if (fd.ShowDialog() == true)
                                    {
                                        // The new thread only hands the work to the UI dispatcher.
                                        // There a BackgroundWorker reads the file on a pool
                                        // thread. Because the worker is created on the UI thread,
                                        // its RunWorkerCompleted handler runs back on the UI
                                        // thread, where chart and status fields can be set.
                                        Thread t = new Thread(() =>
                                        {
                                            Application.Current.Dispatcher.Invoke((Action)(() =>
                                            {
                                                MainWindow.Cursor = Cursors.Wait;
                                                var worker = new BackgroundWorker();

                                                worker.DoWork +=
                                                    (
                                                        sender, e) =>
                                                    {
                                                        // The completion handler judges the load by the rows
                                                        // it finds in Scope.ScopeData, not by any value
                                                        // returned from this call.
                                                        Seltefen.Scope.Scope.ReadLogFileToDT(fd.FileName);
                                                    };

                                                worker.RunWorkerCompleted +=
                                                    (
                                                        sender, e) =>
                                                    {
                                                        DataRowCollection rwColl =
                                                            Dispaccio.Instance.ViewModelOneInstance
                                                                .Scope.ScopeData.Rows;
                                                        // A load succeeds only with no error and at least
                                                        // two rows; one row or none is reported as a
                                                        // failure. The duration is the last MasterTime minus
                                                        // the first. For 10:00:00 and 10:02:30 that is 150
                                                        // seconds, passed as the third argument to
                                                        // ChartData.Load.
                                                        if (e.Error == null && rwColl.Count > 1)
                                                        {
                                                            DateTime loggerStart =
                                                                Convert.ToDateTime(
                                                                    rwColl[0]["MasterTime"].ToString());
                                                            DateTime loggerStop =
                                                                Convert.ToDateTime(
                                                                    rwColl[rwColl.Count - 1]["MasterTime"].ToString());

                                                            // The first entry of EnumChart picks which
                                                            // goChartTimeSpan value sets XTic before the chart
                                                            // is loaded.
                                                            KeyValuePair<int, string> channel =
                                                                MainSystem.GetEnumAsDictionary<EnumChart>()
                                                                    .FirstOrDefault();
                                                            int channelId = channel.Key;
                                                            Dispaccio.Instance.ViewModelOneInstance.ChartData.XTic
                                                                .UpdateValue(
                                                                    Dispaccio.Instance.ViewModelOneInstance
                                                                        .ChartData
                                                                        .goChartTimeSpan[channelId]);
                                                            Dispaccio.Instance.ViewModelOneInstance.ChartData.Load(
                                                                0, 1,
                                                                loggerStop.Subtract(loggerStart).TotalSeconds);

                                                            // LoggerLabel is the file name without folder or
                                                            // extension, so a file named run1 with the logger
                                                            // extension gives "run1". LoggerPath keeps the full
                                                            // path.
                                                            Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus
                                                                    .LoggerPath =
                                                                fd.FileName;
                                                            Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus
                                                                    .LoggerLabel =
                                                                Path.GetFileNameWithoutExtension(fd.FileName);

                                                            // LoggerMode true and SliderSeconds 0 are each
                                                            // followed by a property-changed notification, so
                                                            // bound controls pick up both.
                                                            Dispaccio
                                                                .Instance
                                                                .ViewModelOneInstance.Scope.LoggerMode =
                                                                true;
                                                            MainSystem.NotifyPropertyChanged(
                                                                "LoggerMode");
                                                            Dispaccio
                                                                .Instance
                                                                .ViewModelOneInstance.Scope.SliderSeconds =
                                                                0;
                                                            MainSystem.NotifyPropertyChanged(
                                                                "SliderSeconds");
                                                        }
                                                        else
                                                        {
                                                            // Both failure cases show the same fixed English
                                                            // text: a read error and a table with fewer than two
                                                            // rows.
                                                            Dispaccio.Instance.AlertMSGShow(
                                                                "Failed to read Log file.", false);
                                                        }

                                                        // The cursor goes back to the arrow after both
                                                        // outcomes.
                                                        MainWindow.Cursor = Cursors.Arrow;
                                                    };

                                                worker.RunWorkerAsync();
                                            }));
                                        });
                                        t.IsBackground = true;
                                        t.SetApartmentState(ApartmentState.STA);
                                        t.Start();
                                    }
                                }
                                break;
                            case "ScopeSave":
                                // Saving needs an online scope that is neither paused nor running.
                                // Otherwise this command, and the FileManagerSave path that
                                // reaches it, does nothing.
                                if (!Dispaccio.Instance.ViewModelOneInstance.Scope.Pausa && !Dispaccio.Instance.ViewModelOneInstance.Scope.IsRunning && Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == EnumWorkingMode.ONLINE)
                                {
                                    var objSFD = new SaveFileDialog();
                                    // The default name is "Logger_" plus the year, two-digit month
                                    // and two-digit day, then "_" and the two-digit hour, minute
                                    // and second, then the logger extension. At 09:05:07 the time
                                    // part reads 090507.
                                    objSFD.FileName = string.Format("Logger_{0}{1}{2}_{3}{4}{5}{6}",
                                        DateTime.Now.Year.ToString(),
                                        DateTime.Now.Month.ToString("00"),
                                        DateTime.Now.Day.ToString("00"),
                                        DateTime.Now.Hour.ToString("00"),
                                        DateTime.Now.Minute.ToString("00"),
                                        DateTime.Now.Second.ToString("00"),
                                        SELTEFENFileExtension.LoggerExt);
                                    objSFD.InitialDirectory = Dispaccio.Instance.Folders.FolderLogger;
                                    objSFD.DefaultExt = SELTEFENFileExtension.LoggerExt;
                                    objSFD.Filter = SELTEFENFileExtension.LoggerDesc + "|*" + SELTEFENFileExtension.LoggerExt;
                                    objSFD.CheckPathExists = true;
                                    objSFD.ValidateNames = true;
                                    objSFD.AddExtension = true;

                                    if (objSFD.ShowDialog() == true)
                                    {
                                        // The archive gets up to five entries: Logger.xml from the
                                        // temp log, Markers.xml, ChartSeriesData.xml, the
                                        // configuration under its temp file name, and rxtx.txt.
                                        // Each XML entry is built in a MemoryStream and added as a
                                        // byte array.
                                        using (ZipFile zip = new ZipFile())
                                        {
                                            using (MemoryStream stream = new MemoryStream())
                                            {
                                                using (StreamWriter writer = new StreamWriter(stream, Encoding.UTF8))
                                                {
                                                    DataTable loggerTable = new DataTable();
                                                    // The temp log is read under the same ObLock used
                                                    // when it is written, so reading and rewriting
                                                    // cannot overlap. If it cannot be read, an error
                                                    // entry is written, txt_285 is shown and the method
                                                    // returns without saving an archive.
                                                    lock (Dispaccio.Instance.ViewModelOneInstance.Scope.ObLock)
                                                    {
                                                        try
                                                        {
                                                            loggerTable.ReadXml(Dispaccio.Instance.Folders.LoggerFileTemp);
                                                        }
                                                        catch
                                                        {
                                                            Dispaccio.Instance.WriteErr("File di log temporaneo non trovato durante un Save, possibile errore o tentativo di salvare un file caricato (offline)");
                                                            Dispaccio.Instance.CommonUseIntance.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_285"), true);
                                                            return;
                                                        }
                                                    }
                                                    loggerTable.WriteXml(writer);
                                                    zip.AddEntry("Logger.xml", stream.ToArray());
                                                }
                                            }

                                            XmlSerializer markerSerializer = new XmlSerializer(typeof(List<Marker>));

                                            // Markers go into a DataTable named Marker with a
                                            // TimeSpan Value column and three untyped columns, one
                                            // row per scope marker in enumeration order.
                                            DataTable dt = new DataTable("Marker");
                                            dt.Columns.Add("Value", typeof(TimeSpan));
                                            dt.Columns.Add("Comment");
                                            dt.Columns.Add("TickTimerApi");
                                            dt.Columns.Add("Type");

                                            for (int i = 0; i < Dispaccio.Instance.ViewModelOneInstance.Scope.Markers.Count(); i++)
                                            {
                                                Marker m = Dispaccio.Instance.ViewModelOneInstance.Scope.Markers.ElementAt(i);
                                                dt.Rows.Add(new object[] { m.Value, m.Comment, m.TickTimerApi, m.Type });
                                            }

                                            using (MemoryStream stream = new MemoryStream())
                                            {
                                                using (StreamWriter writer = new StreamWriter(stream, Encoding.UTF8))
                                                {
                                                    dt.WriteXml(writer);
                                                    zip.AddEntry("Markers.xml", stream.ToArray());
                                                }
                                            }

                                            var seriesSerializer = new XmlSerializer(typeof(BindingList<ChartSeriesData>));

                                            using (MemoryStream stream = new MemoryStream())
                                            {
                                                using (StreamWriter writer = new StreamWriter(stream, Encoding.UTF8))
                                                {
                                                    // The series list is wrapped in a new BindingList so
                                                    // the XmlSerializer built for that type can write
                                                    // it.
                                                    seriesSerializer.Serialize(writer, new BindingList<ChartSeriesData>(Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList));
                                                    zip.AddEntry("ChartSeriesData.xml", stream.ToArray());
                                                }
                                            }

                                            // The configuration is written to TempCfgFile, copied
                                            // into the archive and then deleted. Opening with
                                            // FileShare.ReadWrite lets the read succeed while
                                            // another handle has the file open. A missing file
                                            // only writes an error entry, and the save goes on
                                            // without it.
                                            sharedCommon.WriteConfigurationToFile(Dispaccio.Instance.Folders.TempCfgFile, true);
                                            FileInfo fileConfiguration = new FileInfo(Dispaccio.Instance.Folders.TempCfgFile);
                                            if (fileConfiguration.Exists)
                                            {
                                                using (FileStream fs = File.Open(Dispaccio.Instance.Folders.TempCfgFile, FileMode.Open, FileAccess.Read,
                                                    FileShare.ReadWrite))
                                                {
                                                    byte[] bArray = new byte[fileConfiguration.Length];
                                                    fs.Read(bArray, 0, (int)fileConfiguration.Length);
                                                    zip.AddEntry(Path.GetFileName(Dispaccio.Instance.Folders.TempCfgFile), bArray.ToArray());
                                                }
                                                File.Delete(Dispaccio.Instance.Folders.TempCfgFile);
                                            }
                                            else
                                            {
                                                Dispaccio.Instance.WriteErr("Configurazione ECU per il file di log non trovata durante compressione zip");
                                            }

                                            // The communication log from FileLog is added as
                                            // rxtx.txt when it exists. It is opened with sharing,
                                            // so a writer that keeps it open does not block the
                                            // save. A missing file only writes an error entry.
                                            FileInfo fileRxTx = new FileInfo(Dispaccio.Instance.Folders.FileLog);
                                            if (fileRxTx.Exists)
                                            {
                                                using (FileStream fs = File.Open(fileRxTx.FullName, FileMode.Open, FileAccess.Read,
                                                    FileShare.ReadWrite))
                                                {
                                                    byte[] bArray = new byte[fileRxTx.Length];
                                                    fs.Read(bArray, 0, (int)fileRxTx.Length);
                                                    zip.AddEntry("rxtx.txt", bArray.ToArray());
                                                }
                                            }
                                            else
                                            {
                                                Dispaccio.Instance.WriteErr("rxtx ECU per il file di log non trovato durante compressione zip");
                                            }

                                            // Nothing reaches the chosen path until this Save, so
                                            // the early return above leaves no partial archive.
                                            zip.Save(objSFD.FileName);
                                        }
                                    }
                                }
                                break;
                            case "ScopeSaveColor":
                                {
                                    // Series settings are serialized to XML in memory and read
                                    // back as text. They are written to LoggerSettingsFile as
                                    // plain text when Execution.Ver is true, otherwise encrypted
                                    // with CriptMsg. Then txt_510 is shown.
                                    var serializer = new XmlSerializer(typeof(BindingList<ChartSeriesData>));
                                    MemoryStream memoryStream = new MemoryStream();
                                    StreamWriter streamWriter = new StreamWriter(memoryStream, Encoding.UTF8);
                                    serializer.Serialize(streamWriter, new BindingList<ChartSeriesData>(Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList));
                                    memoryStream.Position = 0;
                                    StringReader sr = new StringReader(new StreamReader(memoryStream).ReadToEnd());
                                    CriptCom criptCom = new CriptCom(true);

                                    if (Execution.Ver)
                                    {
                                        File.WriteAllText(Dispaccio.Instance.Folders.LoggerSettingsFile, sr.ReadToEnd());
                                    }
                                    else
                                    {
                                        File.WriteAllText(Dispaccio.Instance.Folders.LoggerSettingsFile, criptCom.CriptMsg(sr.ReadToEnd()));
                                    }

                                    AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_510"), true);
                                }
                                break;
                            case "ScopeLoadColor":
                                // The load accepts both forms, with IsCripted deciding whether to
                                // decrypt first. A file that fails to deserialize is ignored
                                // without any message. A missing file leaves everything unchanged.
                                if (File.Exists(Dispaccio.Instance.Folders.LoggerSettingsFile))
                                {
                                    CriptCom criptCom = new CriptCom(true);
                                    string fileText = File.ReadAllText(Dispaccio.Instance.Folders.LoggerSettingsFile);
                                    if (criptCom.IsCripted(fileText))
                                    {
                                        fileText = criptCom.DecriptMsg(fileText);
                                    }

                                    MemoryStream memoryStream = new MemoryStream(SELTEFENConvert.StringToByteArray(fileText));
                                    memoryStream.Position = 0;
                                    XmlSerializer serializer = new XmlSerializer(typeof(BindingList<ChartSeriesData>));
                                    BindingList<ChartSeriesData> loadedSeries = null;
                                    try
                                    {
                                        loadedSeries = (BindingList<ChartSeriesData>)serializer.Deserialize(memoryStream);
                                    }
                                    catch { }

                                    if (loadedSeries != null)
                                    {
                                        // Settings are matched by ParameterName, and only Offset,
                                        // ColorString and Visible are copied. File entries with no
                                        // match are skipped, and series missing from the file keep
                                        // their current values.
                                        loadedSeries.ToList().ForEach(x =>
                                        {
                                            ChartSeriesData csd = Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.FirstOrDefault(c => c.ParameterName == x.ParameterName);
                                            if (csd != null)
                                            {
                                                csd.Offset = x.Offset;
                                                csd.ColorString = x.ColorString;
                                                csd.Visible = x.Visible;
                                            }
                                        });
                                    }
                                }
                                break;
                            case "rtMAPADCLow":
                                // MAP sensor calibration takes two readings. Low and High each
                                // request a fresh pressure read and store PRES_MAP as ADCLow or
                                // ADCHigh.
                                RequestPressureReading();
                                Dispaccio.Instance.ViewModelOneInstance.rtMAP_pressureSensor.ADCLow = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.PRES_MAP.Value);
                                break;
                            case "rtMAPADCHigh":
                                RequestPressureReading();
                                Dispaccio.Instance.ViewModelOneInstance.rtMAP_pressureSensor.ADCHigh = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.PRES_MAP.Value);
                                break;
                            case "rtMAPWrite":
                                // rtMAPWrite derives M and Q with CalculateMQ from the stored
                                // readings and writes them to PRESMAPM and PRESMAPQ. Both readings
                                // must therefore be taken before the write.
                                Dispaccio.Instance.ViewModelOneInstance.rtMAP_pressureSensor.CalculateMQ();
                                Dispaccio.Instance.ViewModelOneInstance.PRESMAPM.UpdateValue(Dispaccio.Instance.ViewModelOneInstance.rtMAP_pressureSensor.M);
                                Dispaccio.Instance.ViewModelOneInstance.PRESMAPQ.UpdateValue(Dispaccio.Instance.ViewModelOneInstance.rtMAP_pressureSensor.Q);
                                break;
                            case "SETVERGINE":
                                {
                                    // Every parameter carried by the same message as VERGINE_MSG
                                    // is set to 255, then VERGINE itself. If no VERGINE_MSG entry
                                    // exists, only the message-wide part is skipped.
                                    MessageParameter mp = Dispaccio.Instance.GetMessageParameter(ParametersNameList.VERGINE_MSG.ToString());
                                    if (mp != null)
                                    {
                                        foreach (MessageParameter s in Dispaccio.Instance.MessageParameterList.Where(x => x.CodMessage == mp.CodMessage))
                                        {
                                            Dispaccio.Instance.Plist.Add(s.Parameter.Name, 255);
                                        }
                                    }

                                    Dispaccio.Instance.Plist.Add(ParametersNameList.VERGINE.ToString(), 255);
                                    // After Execute with (false, true, false), the SET_VERGINE
                                    // command runs, and the fixed literal "FATTO" is shown
                                    // whatever the command returns.
                                    Dispaccio.Instance.Plist.Execute(false, true, false);
                                    Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage(enumCommandName.SET_VERGINE.ToString(), true, false);
                                    AlertMSGShow("FATTO", true);
                                }
                                break;
                            case "SwitchToMap":
                                // Needs the txt_489 confirmation. The configuration is written to
                                // LineToMapSavingFile, LineToMap runs on an STA background thread,
                                // and this call checks every 250 ms until it ends. Then the Map
                                // view opens.
                                if (this.RequestConfirmMSGShow(Dispaccio.Instance.GetTranslation("txt_489"), 1))
                                {
                                    this.sharedCommon.WriteConfigurationToFile(Dispaccio.Instance.Folders.LineToMapSavingFile, false);
                                    Thread t1 = new Thread(this.sharedCommon.LineToMap);
                                    t1.IsBackground = true;
                                    t1.SetApartmentState(ApartmentState.STA);
                                    t1.Start();
                                    while (t1.IsAlive)
                                    {
                                        Thread.Sleep(250);
                                    }
                                    Dispaccio.Instance.CommonUseIntance.ExecuteCommand("MENU=#=Map");
                                }
                                break;
                            case "MapRestore":
                                if (param != null)
                                {
                                    // param[0] must name an EnumMapType member and is matched
                                    // against the dictionary values. An unmatched name gives the
                                    // default pair with key 0, which selects the map whose Type is
                                    // 0. The confirmation uses RequestConfirmMSGShow with no mode
                                    // argument.
                                    if (param.Length > 0)
                                    {
                                        if (this.RequestConfirmMSGShow((Dispaccio.Instance.GetTranslation("txt_066"))))
                                        {
                                            string maptype = param[0];
                                            TuneProfile tune = this.sharedCommon.GetTuneProfile();
                                            KeyValuePair<int, string> kvp = sharedCommon.GetEnumAsDictionary<EnumMapType>().FirstOrDefault(y => y.Value == maptype);
                                            Map m = Dispaccio.Instance.Maps.FirstOrDefault(x => x.Type == kvp.Key);

                                            // The map and then its axes are reloaded from the
                                            // defaults for the kit code, the map values using the
                                            // current tune profile. RestoreMapAndAxis then applies
                                            // both to the map's view data.
                                            this.sharedCommon.LoadMapFromDefault(Dispaccio.Instance.ViewModelOneInstance.FirmManager.KitCodKit, m,
                                                tune);
                                            this.sharedCommon.LoadMapAxisFromDefault(
                                                Dispaccio.Instance.ViewModelOneInstance.FirmManager.KitCodKit, m);
                                            Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByType(m.Type)
                                                .RestoreMapAndAxis();
                                        }
                                    }
                                }
                                break;
                            case "MapUseCalc":
                                // Carburation only switches to its calculated values after the
                                // txt_500 confirmation.
                                if (RequestConfirmMSGShow(Dispaccio.Instance.GetTranslation("txt_500"), 1))
                                {
                                    Dispaccio.Instance.ViewModelOneInstance.Carburation.UseCalculatedValues();
                                }
                                break;
                            case "MapModifyAxis":
                                this.OpenFormDialog("MapAxis");
                                break;
                            case "MapsResetAxis":
                                // Axis reset uses the map whose Type equals CurrentMapType. It
                                // reloads only that map's axes from the kit defaults and calls
                                // RestoreAxis, leaving the map values as they are.
                                if (this.RequestConfirmMSGShow(Dispaccio.Instance.GetTranslation("txt_085")))
                                {
                                    Map m = Dispaccio.Instance.Maps.FirstOrDefault(x =>
                                        x.Type == (int)Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus
                                            .CurrentMapType);
                                    this.sharedCommon.LoadMapAxisFromDefault(
                                        Dispaccio.Instance.ViewModelOneInstance.FirmManager.KitCodKit, m);
                                    Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByType(m.Type).RestoreAxis();
                                }
                                break;
                            case "MapsWriteAxis":
                                {
                                    // The current window is closed first. Then the axes of the map
                                    // matching CurrentMapType are written with WriteAxis.
                                    this.CurrWindowClose();
                                    Map m = Dispaccio.Instance.Maps.FirstOrDefault(x =>
                                        x.Type == (int)Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus
                                            .CurrentMapType);
                                    Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByType(m.Type).WriteAxis();
                                }
                                break;
                            case "ScopeDefaultColor":
                                foreach (ChartSeriesData csd in Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList)
                                {
                                    csd.ColorLine = string.Empty;
                                }
                                break;
                            case "ScopeExportCSV":
                                {
                                    // CSV export uses the same time-stamped name pattern as
                                    // ScopeSave but with the export extension. It is not
                                    // restricted to online mode or a stopped scope.
                                    SaveFileDialog objSFD = new SaveFileDialog();
                                    objSFD.FileName = string.Format("Logger_{0}{1}{2}_{3}{4}{5}{6}",
                                        DateTime.Now.Year.ToString(),
                                        DateTime.Now.Month.ToString("00"),
                                        DateTime.Now.Day.ToString("00"),
                                        DateTime.Now.Hour.ToString("00"),
                                        DateTime.Now.Minute.ToString("00"),
                                        DateTime.Now.Second.ToString("00"),
                                        SELTEFENFileExtension.LoggerExportExt);
                                    objSFD.InitialDirectory = Dispaccio.Instance.Folders.FolderLogger;
                                    objSFD.DefaultExt = SELTEFENFileExtension.LoggerExportExt;
                                    objSFD.Filter = SELTEFENFileExtension.LoggerExportDesc + "|*" + SELTEFENFileExtension.LoggerExportExt;
                                    objSFD.CheckPathExists = true;
                                    objSFD.ValidateNames = true;
                                    objSFD.AddExtension = true;

                                    if (objSFD.ShowDialog() == true)
                                    {
                                        using (StreamWriter wr = new StreamWriter(objSFD.OpenFile(), System.Text.Encoding.UTF8))
                                        {
                                            // A copy of ScopeData is written, so later changes to
                                            // the live table do not alter the rows during the
                                            // loops.
                                            DataTable newTable = Dispaccio.Instance.ViewModelOneInstance.Scope.ScopeData.Copy();

                                            //write the headers
                                            for (int i = 0; i < newTable.Columns.Count; i++)
                                            {
                                                // Header names are separated by ';' with none after
                                                // the last. The data rows below end every cell with
                                                // ';', so each data line has one more separator than
                                                // the header.
                                                wr.Write(newTable.Columns[i]);
                                                if (i < newTable.Columns.Count - 1)
                                                {
                                                    wr.Write(';');
                                                }
                                            }
                                            wr.Write(wr.NewLine);
                                            wr.Flush();
                                            //write the rows
                                            for (int j = 0; j < newTable.Rows.Count; j++)
                                            {
                                                for (int i = 0; i < newTable.Columns.Count; i++)
                                                {
                                                    // DataRow cells hold DBNull rather than null, and
                                                    // DBNull prints as an empty string. TimeSpan values
                                                    // print as seconds with three decimals in invariant
                                                    // culture, so 1.23456 s becomes 1.235. Other values
                                                    // use ToString in the current culture, so their
                                                    // decimal separator may differ from the time column.
                                                    if (newTable.Rows[j][i] != null)
                                                    {
                                                        object o = newTable.Rows[j][i];
                                                        if (o is TimeSpan)
                                                        {
                                                            TimeSpan ts = (TimeSpan)o;
                                                            wr.Write(Math.Round(ts.TotalSeconds, 3).ToString("F3", System.Globalization.CultureInfo.InvariantCulture));
                                                        }
                                                        else
                                                        {
                                                            wr.Write(newTable.Rows[j][i].ToString());
                                                        }
                                                    }
                                                    wr.Write(';');
                                                }
                                                wr.Write(wr.NewLine);
                                                wr.Flush();
                                            }
                                        }
                                    }
                                }
                                break;
                            case "CompLinTInj":
                                {
                                    // Fills COMP_SMAG_VAL_1 to 13 on a straight line from VAL_0 to
                                    // VAL_14. If param[0] parses as a double in the current
                                    // culture, it becomes the new end and is also written to
                                    // VAL_14; otherwise VAL_14's current value is used.
                                    double valueStart = SELTEFENConvert.ToDouble(Dispaccio.Instance.ViewModelOneInstance.COMP_SMAG_VAL_0.Value);
                                    double valueEnd;
                                    double parsedEnd;

                                    if (param.Length > 0 && double.TryParse(param[0], out parsedEnd))
                                    {
                                        valueEnd = parsedEnd;
                                        Dispaccio.Instance.Plist.Add("COMP_SMAG_VAL_14", valueEnd);
                                    }
                                    else
                                    {
                                        valueEnd = SELTEFENConvert.ToDouble(Dispaccio.Instance.ViewModelOneInstance.COMP_SMAG_VAL_14.Value);
                                    }

                                    // The step is a fourteenth of the range. For example, start 2
                                    // and end 9 give step 0.5, so VAL_1 = 2.5 and VAL_13 = 8.5.
                                    // VAL_0 is never changed.
                                    double valueStep = (valueEnd - valueStart) / 14;

                                    for (int i = 1; i < 14; i++)
                                        Dispaccio.Instance.Plist.Add("COMP_SMAG_VAL_" + i.ToString(), valueStart + i * valueStep);

                                    Dispaccio.Instance.Plist.Execute();
                                    Thread.Sleep(300);
                                    Dispaccio.Instance.ViewModelOneInstance.GetCompDataByName("COMP_SMAG").UpdateData();
                                }
                                break;
                            case "CompLinPerc":
                                {
                                    // Same interpolation for the percent row, in decimals, with
                                    // the end always read from COMP_SMAG_PERC_14. For example,
                                    // PERC_0 = 0 and PERC_14 = 14 give step 1, so PERC_1 to 13
                                    // become 1 to 13.
                                    decimal valueStart = SELTEFENConvert.ToDecimal(Dispaccio.Instance.ViewModelOneInstance.COMP_SMAG_PERC_0.Value);
                                    decimal valueStep = (SELTEFENConvert.ToDecimal(Dispaccio.Instance.ViewModelOneInstance.COMP_SMAG_PERC_14.Value) - valueStart) / 14;

                                    for (int i = 1; i < 14; i++)
                                        Dispaccio.Instance.Plist.Add("COMP_SMAG_PERC_" + i.ToString(), valueStart + i * valueStep);

                                    Dispaccio.Instance.Plist.Execute();
                                    Thread.Sleep(300);
                                    Dispaccio.Instance.ViewModelOneInstance.GetCompDataByName("COMP_SMAG").UpdateData();
                                }
                                break;
                            case "CompRecalcPress":
                            case "CompRecalcPressEasy":
                                // Both names end in RecalcPressure(true). The Easy form first asks
                                // txt_135. On yes it copies RTTabCompGas_Mean_EX into
                                // RTTabCompGasCentra_EX and, offline only, sets TAB_CPRE to 44. On
                                // no it returns before the recalculation.
                                if (command == "CompRecalcPressEasy")
                                {
                                    if (RequestConfirmMSGShow(Dispaccio.Instance.GetTranslation("txt_135")))
                                    {
                                        Dispaccio.Instance.ViewModelOneInstance.RTTabCompGasCentra_EX.Value = Dispaccio.Instance.ViewModelOneInstance.RTTabCompGas_Mean_EX.Value;

                                        if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == EnumWorkingMode.OFF_LINE)
                                        {
                                            Dispaccio.Instance.ViewModelOneInstance.TAB_CPRE.Value = 44;
                                        }
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }

                                this.sharedCommon.RecalcPressure(true);
                                break;
                            case "CompShowAllTables":
                                this.OpenFormDialog("CompAll");
                                break;
                            case "rtPRESADCLow":
                                RequestPressureReading();
                                Dispaccio.Instance.ViewModelOneInstance.rtPRES_pressureSensor.ADCLow = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.PRES_GAS.Value);
                                break;
                            case "rtPRESADCHigh":
                                RequestPressureReading();
                                Dispaccio.Instance.ViewModelOneInstance.rtPRES_pressureSensor.ADCHigh = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.PRES_GAS.Value);
                                break;
                            case "AutotuneStart":
                                {
                                    // Autotune start runs its checks in order: online mode,
                                    // Injector_EX not set (txt_504), injector sequence (txt_420),
                                    // MONOFUEL_MASK not set (txt_421). Each failed check clears
                                    // canStart and skips the later alerts. Offline mode fails with
                                    // no message.
                                    bool canStart = Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == EnumWorkingMode.ONLINE;

                                    if (canStart && Dispaccio.Instance.ViewModelOneInstance.Injector_EX.ValueBool)
                                    {
                                        AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_504"), true);
                                        canStart = false;
                                    }

                                    if (canStart)
                                    {
                                        // The sequence is accepted when NUMSEQINJG0 up to N_CIL -
                                        // 1 each equal their own index, or whenever TIPOSEQ is
                                        // above 0. For example, N_CIL 4 with values 0, 1, 3, 2
                                        // fails at index 2 unless TIPOSEQ is above 0.
                                        bool sequenceOk = true;
                                        for (int i = 0; i < SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.N_CIL.Value); i++)
                                        {
                                            if (SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("NUMSEQINJG" + i.ToString()).Value) != i)
                                            {
                                                sequenceOk = false;
                                                break;
                                            }
                                        }

                                        if (SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.TIPOSEQ.Value) > 0)
                                        {
                                            sequenceOk = true;
                                        }

                                        if (!sequenceOk)
                                        {
                                            canStart = false;
                                            AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_420"), true);
                                        }
                                    }

                                    if (canStart && Dispaccio.Instance.ViewModelOneInstance.MONOFUEL_MASK.ValueBool)
                                    {
                                        canStart = false;
                                        AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_421"), true);
                                    }

                                    if (canStart)
                                    {
                                        // With STATO_ALIM at 0 and STATO_COM at 3, FORCE_SWIT_MASK
                                        // is set to 1 and 100 ms pass before the tune files are
                                        // handled.
                                        if (SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_ALIM.Value) == 0 &&
                                            SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_COM.Value) == 3)
                                        {
                                            Dispaccio.Instance.ViewModelOneInstance.FORCE_SWIT_MASK.UpdateValue(1);
                                            Thread.Sleep(100);
                                        }

                                        // Tune files move up one slot. The loop runs from 8 down
                                        // to 0 so each file is copied before its own slot is
                                        // overwritten: Tune8 replaces Tune9, and Tune0 lands in
                                        // Tune1. Tune0 is then deleted. The slots used run from
                                        // Tune0 to Tune9, and the old Tune9 is lost.
                                        for (int i = 8; i >= 0; i--)
                                        {
                                            string tuneFile = Dispaccio.Instance.Folders.FolderTune + "\\Tune" + i.ToString() + ".txt";
                                            if (File.Exists(tuneFile))
                                            {
                                                File.Copy(tuneFile, Dispaccio.Instance.Folders.FolderTune + "\\Tune" + (i + 1).ToString() + ".txt", true);
                                            }
                                        }

                                        if (File.Exists(Dispaccio.Instance.Folders.FolderTune + "\\Tune0.txt"))
                                        {
                                            File.Delete(Dispaccio.Instance.Folders.FolderTune + "\\Tune0.txt");
                                        }

                                        // Two lines are appended to FileTuneLog before the run.
                                        // The first holds the four-part assembly version, the
                                        // firmware version and date, the ECU name, the kit version
                                        // and the current time; the second holds TEMP and TEMP_1.
                                        File.AppendAllText(Dispaccio.Instance.Folders.FileTuneLog,
                                            "ver:" + Assembly.GetExecutingAssembly().GetName().Version.ToString(4) +
                                            " - " + Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareReadVerAndDate +
                                            " - " + Dispaccio.Instance.ViewModelOneInstance.FirmManager.MaskRead.ECUName +
                                            " - " + Dispaccio.Instance.ViewModelOneInstance.FirmManager.KitVersion +
                                            " - " + DateTime.Now.ToString() + Environment.NewLine);
                                        File.AppendAllText(Dispaccio.Instance.Folders.FileTuneLog,
                                            "TEMP:" + Dispaccio.Instance.ViewModelOneInstance.TEMP.ValueMeasure +
                                            " - TEMP_1:" + Dispaccio.Instance.ViewModelOneInstance.TEMP_1.ValueMeasure + Environment.NewLine);

                                        // Autotune runs on an STA background thread, so it ends
                                        // with the process, and this block returns right away.
                                        Thread t1 = new Thread(() => this.sharedCommon.Autotune());
                                        t1.IsBackground = true;
                                        t1.SetApartmentState(ApartmentState.STA);
                                        t1.Start();
                                    }
                                }
                                break;
                            case "AutotuneSetAllSelections":
                                {
                                    // Seeds the autotune choices from the current settings, then
                                    // forces property-changed events on the AUTOTUNE parameters so
                                    // bound views re-read them.
                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEMEMOCIL = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.N_CIL.Value);
                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEMEMORPM = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.FILO_RPM_MASK.Value);
                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEMEMOINJ = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.ID_TIPO_INJ.Value);
                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEMEMOLEVEL = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.TIPO_SENS_LEVEL.Value);
                                    Dispaccio.Instance.ViewModelOneInstance.AUTOTUNECIL.ForceUPropertyChangedEvent();
                                    Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESEGNALERPMDA.ForceUPropertyChangedEvent();
                                    Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTOR.ForceUPropertyChangedEvent();
                                    Dispaccio.Instance.ViewModelOneInstance.AUTOTUNETIPOMOTORE.ForceUPropertyChangedEvent();
                                    Dispaccio.Instance.ViewModelOneInstance.AUTOTUNETIPOSENSLEVEL.ForceUPropertyChangedEvent();

                                    // motorType is 0 by default, 1 with ABILTURBO_MASK and 2 with
                                    // VALVETRONI_MASK. The second check runs last, so with both
                                    // masks set the result is 2.
                                    int motorType = 0;
                                    if (Dispaccio.Instance.ViewModelOneInstance.ABILTURBO_MASK.ValueBool)
                                    {
                                        motorType = 1;
                                    }
                                    if (Dispaccio.Instance.ViewModelOneInstance.VALVETRONI_MASK.ValueBool)
                                    {
                                        motorType = 2;
                                    }

                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEMEMOMOTOR = motorType;
                                    // TUNEADATSELECT and TUNEADATCAMPTYPE restart at 0 on every
                                    // call. AutotuneType1 to 4 below set the first one again.
                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEADATSELECT = 0;
                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEADATCAMPTYPE = 0;
                                    Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEADATBALL1.ForceUPropertyChangedEvent();
                                }
                                break;
                            case "AutotuneOK":
                                {
                                    // Each press moves on from the current step: 200 to 300, or
                                    // straight to 400 when SELRPMTEMP1 exists, in which case the
                                    // RPM choice is also marked. Then 300 to 400, 400 to 500, 500
                                    // to 600, 600 to 700, and 701 to 800 after keeping
                                    // TUNE_tempTINJBENZ as the full-scale value. Steps 1300/1301
                                    // set TUNEOK and 1601/1801 set TUNEGONEXT without changing the
                                    // step. Any other step, 700 included, is ignored.
                                    int step = (int)Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value;
                                    switch (step)
                                    {
                                        case 200:
                                            Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEMEMOCIL_sel = true;
                                            if (Dispaccio.Instance.ViewModelOneInstance.SELRPMTEMP1.Exist)
                                            {
                                                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEMEMORPM_sel = true;
                                                Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value = 400;
                                            }
                                            else
                                            {
                                                Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value = 300;
                                            }
                                            break;
                                        case 300:
                                            Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEMEMORPM_sel = true;
                                            Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value = 400;
                                            break;
                                        case 400:
                                            Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEMEMOINJ_sel = true;
                                            Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value = 500;
                                            break;
                                        case 500:
                                            Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEMEMOMOTOR_sel = true;
                                            Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value = 600;
                                            break;
                                        case 600:
                                            Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEMEMOLEVEL_sel = true;
                                            Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value = 700;
                                            break;
                                        case 701:
                                            Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEMEMOFONDOSCALATINJBENZ = Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNE_tempTINJBENZ;
                                            Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value = 800;
                                            break;
                                        case 1300:
                                        case 1301:
                                            Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEOK = true;
                                            break;
                                        case 1601:
                                        case 1801:
                                            Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEGONEXT = true;
                                            break;
                                    }
                                }
                                break;
                            case "AutotuneSkip":
                                {
                                    // Skip at 700 or 701 stores 0 as the full-scale value and
                                    // jumps to 800. At 1600, 1601, 1800 or 1801 it sets
                                    // TUNEGONEXT. Other steps are left as they are.
                                    int step = (int)Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value;
                                    if (step == 700 || step == 701)
                                    {
                                        Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEMEMOFONDOSCALATINJBENZ = 0;
                                        Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value = 800;
                                    }
                                    else if (step == 1600 || step == 1601 || step == 1800 || step == 1801)
                                    {
                                        Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEGONEXT = true;
                                    }
                                }
                                break;
                            case "AutotuneType1":
                                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEADATSELECT = 1;
                                break;
                            case "AutotuneType2":
                                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEADATSELECT = 2;
                                break;
                            case "AutotuneType3":
                                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEADATSELECT = 3;
                                break;
                            case "AutotuneType4":
                                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEADATSELECT = 4;
                                break;
                            case "CompSmagReset":
                                // All fifteen percent points, PERC_0 to PERC_14, are cleared in
                                // one Execute.
                                for (int i = 0; i < 15; i++)
                                {
                                    Dispaccio.Instance.Plist.Add("COMP_SMAG_PERC_" + i.ToString(), 0);
                                }

                                Dispaccio.Instance.Plist.Execute();
                                break;
                            case "rtPRESWrite":
                                // PRES sensor counterpart of rtMAPWrite. ADCLow and ADCHigh must
                                // already come from rtPRESADCLow and rtPRESADCHigh, which store
                                // PRES_GAS.
                                Dispaccio.Instance.ViewModelOneInstance.rtPRES_pressureSensor.CalculateMQ();
                                Dispaccio.Instance.ViewModelOneInstance.PRESPRESM.UpdateValue(Dispaccio.Instance.ViewModelOneInstance.rtPRES_pressureSensor.M);
                                Dispaccio.Instance.ViewModelOneInstance.PRESPRESQ.UpdateValue(Dispaccio.Instance.ViewModelOneInstance.rtPRES_pressureSensor.Q);
                                break;
                            case "ErrorPassBenz":
                                {
                                    // param[0] is zero-based, as in ErrorAct. Values 0 and 1
                                    // become 3 and any other value becomes 1, so 0 gives 3, 3
                                    // gives 1 and 1 gives 3 again.
                                    int errNum = SELTEFENConvert.ToInt32(param[0]) + 1;
                                    Parametro p = Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("ERRTIPODIAG" + errNum.ToString("00"));
                                    int ptype = SELTEFENConvert.ToInt32(p.Value);

                                    if (ptype == 0 || ptype == 1)
                                    {
                                        ptype = 3;
                                    }
                                    else
                                    {
                                        ptype = 1;
                                    }
                                    p.UpdateValue(ptype);
                                }
                                break;
                            case "ErrClearAll":
                                // Offline, errors are cleared in the local parameters: ERRSTATUS01
                                // to 32, ERRMEM01 to 32 and the three counters, in one Execute.
                                if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == EnumWorkingMode.OFF_LINE)
                                {
                                    for (int i = 1; i < 33; i++)
                                    {
                                        Dispaccio.Instance.Plist.Add("ERRSTATUS" + i.ToString("00"), 0);
                                        Dispaccio.Instance.Plist.Add("ERRMEM" + i.ToString("00"), 0);
                                    }

                                    Dispaccio.Instance.Plist.Add(ParametersNameList.ERR_PRESENT.ToString(), 0);
                                    Dispaccio.Instance.Plist.Add(ParametersNameList.NUM_ERR.ToString(), 0);
                                    Dispaccio.Instance.Plist.Add(ParametersNameList.NUM_ERR_MEM.ToString(), 0);
                                    Dispaccio.Instance.Plist.Execute();
                                }
                                else
                                {
                                    // Online, CMD_ER_INT_ER runs on the unit and the message
                                    // holding ERRMEM01 is read back with (true, false). The update
                                    // message is held open and only closed afterwards.
                                    this.CanCloseUpdateMessage = false;
                                    this.UpdateMSGShow();
                                    Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage("CMD_ER_INT_ER");
                                    Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage(Dispaccio.Instance.ViewModelOneInstance.ERRMEM01.CodMessage, true, false);
                                    this.CanCloseUpdateMessage = true;
                                    this.UpdateMSGClose();
                                }
                                break;
                            case "DiagSwitch":
                                // The switch diagnostic has the same engine preconditions as
                                // DiagEV but no IsInDiagnostic guard. BLOCK_SWIT_MASK is held true
                                // during the test and set false at the end, whether the user
                                // confirms or not.
                                if (SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_ALIM.Value) == 0 &&
                                    SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_COM.Value) == 0 &&
                                    Dispaccio.Instance.ViewModelOneInstance.RPM_EX.ValueDouble > 0)
                                {
                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = true;
                                    Dispaccio.Instance.ViewModelOneInstance.BLOCK_SWIT_MASK.UpdateValue(true);
                                    Thread.Sleep(200);

                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagText =
                                        Dispaccio.Instance.GetTranslation("txt_178");
                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagStyleLed1 = 0;

                                    if (this.RequestConfirmMSGShow(Dispaccio.Instance.GetTranslation("txt_178")))
                                    {
                                        // Up to three attempts, 200 ms apart. A failed command
                                        // shows txt_112 and uses one attempt. A successful command
                                        // whose DIAGRES01 differs from ESITO_OK also uses one, and
                                        // on the last attempt it shows txt_179 with LED 1 at 2. A
                                        // match ends the loop with txt_180 and LED 1 at 1. For
                                        // example, two mismatches then a match succeed on attempt
                                        // three, while three failed commands leave txt_112 with
                                        // LED 1 at 0.
                                        int retry = 3;
                                        while (retry > 0)
                                        {
                                            if (Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage("DIAG_SWITCH") != EnumErrEsitoCmd.ESITO_OK)
                                            {
                                                AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_112"), true);
                                                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagText = Dispaccio.Instance.GetTranslation("txt_112");
                                                retry--;
                                            }
                                            else
                                            {
                                                Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage(Dispaccio.Instance.ViewModelOneInstance.DIAGRES01.CodMessage);
                                                if (SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.DIAGRES01.Value) == SELTEFENConvert.ToInt32(EnumErrEsitoCmd.ESITO_OK))
                                                {
                                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagText = Dispaccio.Instance.GetTranslation("txt_180");
                                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagStyleLed1 = 1;
                                                    retry = 0;
                                                }
                                                else
                                                {
                                                    retry--;

                                                    if (retry == 0)
                                                    {
                                                        Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagText = Dispaccio.Instance.GetTranslation("txt_179");
                                                        Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagStyleLed1 = 2;
                                                        this.RequestConfirmMSGShow(Dispaccio.Instance.GetTranslation("txt_179"));
                                                    }
                                                }
                                            }
                                            Thread.Sleep(200);
                                        }
                                    }
                                    else
                                    {
                                        // Declining the confirmation clears the diagnostic text,
                                        // and LED 1 stays at 0.
                                        Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.DiagText = string.Empty;
                                    }
                                    Dispaccio.Instance.ViewModelOneInstance.BLOCK_SWIT_MASK.UpdateValue(false);

                                    // IsSkippingInstallerData is cleared two seconds after the
                                    // test by its own thread. If the preconditions fail, the flag
                                    // is never raised.
                                    Thread t1 = new Thread(() =>
                                    {
                                        Thread.Sleep(2000);
                                        Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = false;
                                    });
                                    t1.Start();
                                }
                                else
                                {
                                    AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_174"), true);
                                }
                                break;
                            case "InfoEnablePsw":
                                {
                                    // param[0] turns the lock on or off, and param[1] ("1", "0" or
                                    // anything else) controls the lock warning; both must be
                                    // present. Enabling asks for three confirmation texts and then
                                    // a password from PasswordVerification. Refusing either
                                    // returns before anything is added to Plist.
                                    bool enableLock = SELTEFENConvert.ToBoolean(param[0]);

                                    if (enableLock)
                                    {
                                        if (!this.RequestConfirmMSGShow(Dispaccio.Instance.GetTranslation("txt_210") + Environment.NewLine +
                                                                        Dispaccio.Instance.GetTranslation("txt_209") + Environment.NewLine +
                                                                        Dispaccio.Instance.GetTranslation("txt_211")))
                                        {
                                            return;
                                        }

                                        PasswordVerification pswWindow = new PasswordVerification() { IsSettingPsw = true };
                                        pswWindow.ShowDialog();
                                        string pswToSet = pswWindow.pswToSet;

                                        if (pswToSet == null)
                                        {
                                            return;
                                        }

                                        Dispaccio.Instance.Plist.Add(ParametersNameList.PWDBLOCCOECU_ABIL.ToString(), 1);

                                        // The first eight bytes of the password go to
                                        // PWDBLOCCOECU_P0 to P7, so the password must convert to
                                        // at least eight bytes.
                                        byte[] pswBytes = SELTEFENConvert.StringToByteArray(pswToSet);
                                        for (int i = 0; i < 8; i++)
                                        {
                                            Dispaccio.Instance.Plist.Add("PWDBLOCCOECU_P" + i.ToString(), pswBytes[i]);
                                        }

                                        Dispaccio.Instance.Plist.Add(ParametersNameList.PWDBLOCCOECU_K1.ToString(), EnumConstByte.CONST_55);
                                        Dispaccio.Instance.Plist.Add(ParametersNameList.PWDBLOCCOECU_K2.ToString(), EnumConstByte.CONST_AA);

                                        // The checksum covers all password bytes followed by 0x55
                                        // and 0xAA, the two constants also written as K1 and K2.
                                        // MakeCkSumXor of that array is stored in
                                        // PWDBLOCCOECU_CKS. For example, a 10-byte password gives
                                        // a 12-byte input.
                                        byte[] checksumBytes = SELTEFENConvert.StringToByteArray(pswToSet);
                                        int pswLength = checksumBytes.Length;
                                        Array.Resize(ref checksumBytes, pswLength + 2);
                                        checksumBytes[pswLength] = 0x55;
                                        checksumBytes[pswLength + 1] = 0xAA;
                                        Dispaccio.Instance.Plist.Add(ParametersNameList.PWDBLOCCOECU_CKS.ToString(), SELTEFENConvert.MakeCkSumXor(checksumBytes));

                                        // WriteInstallerData is called with WRITE before the
                                        // warning settings below are added. The Execute at the end
                                        // of this block still applies whatever Plist then holds.
                                        this.sharedCommon.WriteInstallerData(EnumECUCfgOperationType.WRITE, false);
                                    }
                                    else
                                    {
                                        // Disabling zeroes the enable flag, the eight password
                                        // bytes, both constants and the checksum.
                                        Dispaccio.Instance.Plist.Add(ParametersNameList.PWDBLOCCOECU_ABIL.ToString(), 0);
                                        for (int i = 0; i < 8; i++)
                                        {
                                            Dispaccio.Instance.Plist.Add("PWDBLOCCOECU_P" + i.ToString(), 0);
                                        }
                                        Dispaccio.Instance.Plist.Add(ParametersNameList.PWDBLOCCOECU_K1.ToString(), 0);
                                        Dispaccio.Instance.Plist.Add(ParametersNameList.PWDBLOCCOECU_K2.ToString(), 0);
                                        Dispaccio.Instance.Plist.Add(ParametersNameList.PWDBLOCCOECU_CKS.ToString(), 0);
                                    }

                                    // With param[1] "1", AVVISOBLOCCOECU follows the lock state,
                                    // and SOHAVVISOBLOCCOECU gets its default when disabling or 0
                                    // when enabling. With "0" the warning is cleared. Any other
                                    // value leaves both untouched.
                                    if (param[1] == "1")
                                    {
                                        Dispaccio.Instance.Plist.Add(ParametersNameList.AVVISOBLOCCOECU.ToString(), enableLock);
                                        if (!enableLock)
                                        {
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.SOHAVVISOBLOCCOECU.ToString(), Dispaccio.Instance.ViewModelOneInstance.SOHAVVISOBLOCCOECU.DefaultValue);
                                        }
                                        else
                                        {
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.SOHAVVISOBLOCCOECU.ToString(), 0);
                                        }
                                    }
                                    else if (param[1] == "0")
                                    {
                                        Dispaccio.Instance.Plist.Add(ParametersNameList.AVVISOBLOCCOECU.ToString(), 0);
                                    }

                                    Dispaccio.Instance.Plist.Execute();
                                }
                                break;
                            case "LineClearBenz":
                                // txt_472 plus " ?" is asked. On yes, the LineCampBenz map is
                                // erased while the update message is shown.
                                if (Dispaccio.Instance.CommonUseIntance.RequestConfirmMSGShow(
                                    Dispaccio.Instance.GetTranslation("txt_472") + " ?", 1))
                                {
                                    this.UpdateMSGShow();
                                    Dispaccio.Instance.ViewModelOneInstance.LineCampBenz.EraseMap();
                                    this.UpdateMSGClose();
                                }
                                break;
                            case "SwitchToLine":
                                // Mirrors SwitchToMap using MapToLineSavingFile and MapToLine.
                                // JustConvertedMapToLine is set before the nested command opens
                                // LineList.
                                if (this.RequestConfirmMSGShow(
                                    Dispaccio.Instance.GetTranslation("txt_488"), 1))
                                {
                                    this.sharedCommon.WriteConfigurationToFile(Dispaccio.Instance.Folders.MapToLineSavingFile, false);
                                    Thread t1 = new Thread(this.sharedCommon.MapToLine);
                                    t1.IsBackground = true;
                                    t1.SetApartmentState(ApartmentState.STA);
                                    t1.Start();
                                    while (t1.IsAlive)
                                    {
                                        Thread.Sleep(250);
                                    }
                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus
                                        .JustConvertedMapToLine = true;
                                    Dispaccio.Instance.CommonUseIntance.ExecuteCommand("MENU=#=LineList");
                                }
                                break;
                            case "RestoreSavedLine":
                                // Mirrors RestoreSavedMap for the line: the configuration is
                                // written to MapToLineSavingFile, ResoreSavedLine is waited for,
                                // then LineList opens. NUM_ALIGN_LINE is not reset here.
                                if (this.RequestConfirmMSGShow(
                                    Dispaccio.Instance.GetTranslation("txt_509"), 1))
                                {
                                    Application.Current.Dispatcher.Invoke((Action)(() =>
                                    {
                                        StaticInfo.MainWin.Cursor = Cursors.Wait;
                                    }));
                                    this.sharedCommon.WriteConfigurationToFile(Dispaccio.Instance.Folders.MapToLineSavingFile, false);
                                    Thread t1 = new Thread(this.sharedCommon.ResoreSavedLine);
                                    t1.IsBackground = true;
                                    t1.SetApartmentState(ApartmentState.STA);
                                    t1.Start();
                                    while (t1.IsAlive)
                                    {
                                        Thread.Sleep(250);
                                    }
                                    Dispaccio.Instance.CommonUseIntance.ExecuteCommand("MENU=#=LineList");
                                    Dispaccio.Instance.CommonUseIntance.CanCloseUpdateMessage = true;
                                    this.UpdateMSGClose();
                                }
                                break;
                            case "FuelAnticipa":
                                // Both fuel commands refuse with txt_702 when ABIL_CIL_FUEL_PORT
                                // exists and is set.
                                if (Dispaccio.Instance.ViewModelOneInstance.ABIL_CIL_FUEL_PORT.Exist && Dispaccio.Instance.ViewModelOneInstance.ABIL_CIL_FUEL_PORT.ValueBool)
                                {
                                    this.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_702"), true);
                                }
                                else
                                {
                                    string retMessage = string.Empty;
                                    int nCil = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.N_CIL.Value);
                                    // An injector from INJ_STATUS_N0 up to N_CIL - 1 in state 0 or
                                    // 4 stops the command with txt_109. The first such injector
                                    // ends the scan.
                                    for (int i = 0; i < nCil; i++)
                                    {
                                        int injStatus = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("INJ_STATUS_N" + i.ToString()).Value);
                                        if (injStatus == 4 || injStatus == 0)
                                        {
                                            retMessage = Dispaccio.Instance.GetTranslation("txt_109");
                                            break;
                                        }
                                    }

                                    if (!string.IsNullOrWhiteSpace(retMessage))
                                    {
                                        AlertMSGShow(retMessage, true);
                                        return;
                                    }

                                    // The sequence step needs VK_MASK set, PERIOD_GM above 200,
                                    // and STATO_ALIM and STATO_COM at 0; otherwise txt_108 is
                                    // shown. A failed DIAG_DTC_SEQ shows txt_112.
                                    if (Dispaccio.Instance.ViewModelOneInstance.VK_MASK.ValueBool == true &&
                                        SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.PERIOD_GM.Value) > 200 &&
                                        SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_ALIM.Value) == 0 &&
                                        SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_COM.Value) == 0)
                                    {
                                        if (Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage("DIAG_DTC_SEQ") ==
                                            EnumErrEsitoCmd.ESITO_OK)
                                        {
                                            // After DIAG_DTC_SEQ succeeds and 200 ms pass, the
                                            // message holding RST_BADGE is read before
                                            // AnticipaSequenza runs with the current PhaseShift.
                                            Thread.Sleep(200);
                                            Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage(
                                                Dispaccio.Instance.GetMessageParameter(
                                                        ParametersNameList.RST_BADGE.ToString())
                                                    .CodMessage);
                                            if (sharedCommon.AnticipaSequenza(
                                                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus
                                                    .PhaseShift))
                                            {
                                                // When AnticipaSequenza returns true, a list is
                                                // built: DIR_COMM_MASK, when set, with the text of
                                                // its option keyed "0"; TEMPO_SEQ_INJ and
                                                // DEF_TIME_SOVRA, when above 0, each with 0. If any
                                                // line is present, txt_111 is shown followed by the
                                                // list; otherwise no message appears.
                                                retMessage = string.Empty;
                                                if (Dispaccio.Instance.ViewModelOneInstance.DIR_COMM_MASK.ValueBool)
                                                {
                                                    string s = Dispaccio.Instance.GetTranslation("par_022") + " : ";
                                                    KeyValuePair<object, ComboboxItemDefinition> kvp =
                                                        Dispaccio.Instance.ViewModelOneInstance.DIR_COMM_MASK.Options
                                                            .FirstOrDefault(x => x.Key.ToString() == "0");
                                                    retMessage = s + kvp.Value.Value + Environment.NewLine;
                                                }

                                                if (SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.TEMPO_SEQ_INJ.Value) > 0)
                                                {
                                                    retMessage += Dispaccio.Instance.GetTranslation("par_033") + " : 0" +
                                                                  Environment.NewLine;
                                                }

                                                if (SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.DEF_TIME_SOVRA.Value) > 0)
                                                {
                                                    retMessage += Dispaccio.Instance.GetTranslation("par_015") + " : 0 " +
                                                                  Environment.NewLine;
                                                }

                                                if (retMessage != string.Empty)
                                                    AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_111") +
                                                                 Environment.NewLine + retMessage, true);
                                            }
                                        }
                                        else
                                        {
                                            AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_112"), true);
                                        }
                                    }
                                    else
                                    {
                                        AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_108"), true);
                                    }
                                }
                                break;
                            case "FuelAcquisisci":
                                if (Dispaccio.Instance.ViewModelOneInstance.ABIL_CIL_FUEL_PORT.Exist && Dispaccio.Instance.ViewModelOneInstance.ABIL_CIL_FUEL_PORT.ValueBool)
                                {
                                    this.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_702"), true);
                                }
                                else
                                {
                                    // Same guard, conditions and failure texts as FuelAnticipa,
                                    // but without the injector-state scan or AnticipaSequenza. It
                                    // only runs DIAG_DTC_SEQ and reads the RST_BADGE message.
                                    if (Dispaccio.Instance.ViewModelOneInstance.VK_MASK.ValueBool == true &&
                                        SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.PERIOD_GM.Value) > 200 &&
                                        SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_ALIM.Value) == 0 &&
                                        SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_COM.Value) == 0)
                                    {
                                        if (Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage("DIAG_DTC_SEQ") ==
                                            EnumErrEsitoCmd.ESITO_OK)
                                        {
                                            Thread.Sleep(200);
                                            Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage(
                                                Dispaccio.Instance.GetMessageParameter(
                                                        ParametersNameList.RST_BADGE.ToString())
                                                    .CodMessage);
                                        }
                                        else
                                        {
                                            AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_112"), true);
                                        }
                                    }
                                    else
                                    {
                                        AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_108"), true);
                                    }
                                }
                                break;
                            case "FuelRipristina":
                                this.sharedCommon.DoFuelRipristina();
                                break;
                            case "AutotuneCancel":
                                // Only the TUNECANCELLED flag is set. This block does not stop the
                                // running autotune thread itself.
                                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNECANCELLED = true;
                                break;
                            case "LineAutoAllign":
                                {
                                    // The confirmation text starts with txt_474. A line is added
                                    // for map Type 5 and for map Type 3 only when that map exists
                                    // and IsEmptyOrZero is false, and txt_284 closes it.
                                    string confirmMessage = Dispaccio.Instance.GetTranslation("txt_474") + Environment.NewLine;
                                    Map mapType5 = Dispaccio.Instance.Maps.FirstOrDefault(x => x.Type == 5);
                                    Map mapType3 = Dispaccio.Instance.Maps.FirstOrDefault(x => x.Type == 3);

                                    if (mapType5 != null && !mapType5.IsEmptyOrZero())
                                    {
                                        confirmMessage += ", " + Dispaccio.Instance.GetTranslation("txt_262") + " " + Dispaccio.Instance.GetTranslation("menu_015") + Environment.NewLine;
                                    }

                                    if (mapType3 != null && !mapType3.IsEmptyOrZero())
                                    {
                                        confirmMessage += ", " + Dispaccio.Instance.GetTranslation("txt_262") + " " + Dispaccio.Instance.GetTranslation("menu_012") + Environment.NewLine;
                                    }

                                    confirmMessage += Dispaccio.Instance.GetTranslation("txt_284");

                                    if (RequestConfirmMSGShow(confirmMessage))
                                    {
                                        // Before the alignment, correction points are hidden,
                                        // polling is stopped, the update message is held open and
                                        // SkipRecal is set.
                                        Dispaccio.Instance.ViewModelOneInstance.CHARTLINE_SHOWCORRPOINTS.ValueBool = false;
                                        Dispaccio.Instance.MotoreComunicazione.StopPollingProcess(false);
                                        this.CanCloseUpdateMessage = false;
                                        this.UpdateMSGShow();
                                        Dispaccio.Instance.ViewModelOneInstance.LineSampleData.SkipRecal = true;
                                        Map m = Dispaccio.Instance.Maps.FirstOrDefault(x => x.Type == 7);
                                        if (m != null)
                                        {
                                            // Column 1 of each row of a copy of DataCampCorrCalc2
                                            // is written into map Type 7 with SetValue(0, i + 1,
                                            // ...). Row i of the table goes to index i + 1, and
                                            // index 0 is left unchanged.
                                            DataTable dtLinePivot = Dispaccio.Instance.ViewModelOneInstance.LineSampleData.DataCampCorrCalc2.Copy();
                                            for (int i = 0; i < dtLinePivot.Rows.Count; i++)
                                            {
                                                m.SetValue(0, i + 1, dtLinePivot.Rows[i][1]);
                                            }
                                        }

                                        // The new pivots are applied with map 7's data only when
                                        // that map exists. The line and adaptive maps below are
                                        // erased in every case before polling restarts.
                                        int[] intLinePivot = Dispaccio.Instance.ViewModelOneInstance.LineSampleData.NewPivot;
                                        if (m != null)
                                            Dispaccio.Instance.ViewModelOneInstance.PivotList.SetAllPivot(intLinePivot, m.dataToUse);
                                        Dispaccio.Instance.ViewModelOneInstance.LineCampGas.EraseMap();

                                        Dispaccio.Instance.ViewModelOneInstance.AdaptOBDGas.EraseMap();
                                        Dispaccio.Instance.ViewModelOneInstance.AdaptOBDRis.EraseMap();
                                        Dispaccio.Instance.ViewModelOneInstance.AdaptMapGas.EraseMap();
                                        Dispaccio.Instance.ViewModelOneInstance.AdaptMapRis.EraseMap();

                                        Dispaccio.Instance.MotoreComunicazione.StartPollingProcess(true);

                                        // Each alignment adds one to NUM_ALIGN_LINE.
                                        Dispaccio.Instance.ViewModelOneInstance.NUM_ALIGN_LINE.Value =
                                            Convert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.NUM_ALIGN_LINE.Value) + 1;

                                        // Two seconds later, on its own thread, SkipRecal is
                                        // cleared and RecalcAll runs. By then the update message
                                        // below has already been closed.
                                        Thread t1 = new Thread(() =>
                                        {
                                            Thread.Sleep(2000);
                                            Dispaccio.Instance.ViewModelOneInstance.LineSampleData.SkipRecal = false;
                                            Dispaccio.Instance.ViewModelOneInstance.LineSampleData.RecalcAll();
                                        });
                                        t1.Start();
                                        this.CanCloseUpdateMessage = true;
                                        this.UpdateMSGClose();
                                    }
                                }
                                break;
                            case "LineClearGas":
                                if (Dispaccio.Instance.CommonUseIntance.RequestConfirmMSGShow(
                                    Dispaccio.Instance.GetTranslation("txt_382") + " ?", 1))
                                {
                                    this.UpdateMSGShow();
                                    Dispaccio.Instance.ViewModelOneInstance.LineCampGas.EraseMap();
                                    this.UpdateMSGClose();
                                }
                                break;
                            case "LineDelPivot":
                                {
                                    // Pivot commands take a value in param[0] and store value ×
                                    // 1000 / 128. For example, 2.56 gives 2560 / 128 = 20.
                                    int iRpmValue =
                                        SELTEFENConvert.ToInt32(
                                            SELTEFENConvert.ToDecimal(param[0]) * 1000 / 128);
                                    Dispaccio.Instance.ViewModelOneInstance.PivotList.DelPivot(iRpmValue);
                                }
                                break;
                            case "LineMovPivot":
                                // The whole parameter array goes to MovePivot. This block then
                                // allows closing and closes an update message that was opened
                                // elsewhere.
                                Dispaccio.Instance.ViewModelOneInstance.PivotList.MovePivot(param);
                                Dispaccio.Instance.CommonUseIntance.CanCloseUpdateMessage = true;
                                this.UpdateMSGClose();
                                break;
                            case "LineRestore":
                                if (RequestConfirmMSGShow(Dispaccio.Instance.GetTranslation("txt_496")))
                                {
                                    // Needs the txt_496 confirmation and map Type 0. That map is
                                    // reloaded from kit defaults with the tune profile and its
                                    // axes, and a copy is taken for trimming.
                                    Map m = Dispaccio.Instance.Maps.FirstOrDefault(x => x.Type == 0);

                                    if (m != null)
                                    {
                                        Dispaccio.Instance.ViewModelOneInstance.ChartLine.RestoredLine = true;

                                        TuneProfile tune = this.sharedCommon.GetTuneProfile();
                                        this.sharedCommon.LoadMapFromDefault(Dispaccio.Instance.ViewModelOneInstance.FirmManager.KitCodKit, m, tune);
                                        this.sharedCommon.LoadMapAxisFromDefault(Dispaccio.Instance.ViewModelOneInstance.FirmManager.KitCodKit, m);

                                        DataTable dtTmp = m.dataToUse.Copy();

                                        // With more than 20 columns, the columns and rows that the
                                        // map reports as invisible are dropped from the copy. Both
                                        // loops run from the end, so each RemoveAt leaves the
                                        // indices still to be checked aligned with the map. Column
                                        // 0 is never removed.
                                        if (dtTmp.Columns.Count > 20)
                                        {
                                            for (int j = m.dataToUse.Columns.Count - 1; j > 0; j--)
                                            {
                                                if (!m.ColVisible(j))
                                                {
                                                    dtTmp.Columns.RemoveAt(j);
                                                }
                                            }
                                            for (int j = m.dataToUse.Rows.Count - 1; j >= 0; j--)
                                            {
                                                if (!m.RowVisible(j))
                                                {
                                                    dtTmp.Rows.RemoveAt(j);
                                                }
                                            }
                                        }

                                        // Map Type 11 is reloaded from defaults without a tune
                                        // profile. Its row 0 from column 1 onward gives the pivot
                                        // points: 9 columns give 8 pivots from Rows[0][1] to
                                        // Rows[0][8].
                                        m = Dispaccio.Instance.Maps.FirstOrDefault(x => x.Type == 11);
                                        this.sharedCommon.LoadMapFromDefault(Dispaccio.Instance.ViewModelOneInstance.FirmManager.KitCodKit, m);

                                        int[] linePivot = new int[m.dataToUse.Columns.Count - 1];

                                        for (int i = 0; i < linePivot.Length; i++)
                                        {
                                            linePivot[i] = SELTEFENConvert.ToInt32(m.dataToUse.Rows[0][i + 1]);
                                        }

                                        // After PivotMap is written, map Type 7, the pivots, the
                                        // trimmed table and TIPO_CARB_MASK go into
                                        // CalcLinePivotFromMap. LineCalcFromPivotAndUpdate then
                                        // recomputes the line grid. Finally the line carburation
                                        // map is erased and NUM_ALIGN_LINE goes back to 0.
                                        Dispaccio.Instance.ViewModelOneInstance.PivotMap.WriteMap();

                                        m = Dispaccio.Instance.Maps.FirstOrDefault(x => x.Type == 7);
                                        this.sharedCommon.CalcLinePivotFromMap(m, linePivot, dtTmp,
                                            Dispaccio.Instance.ViewModelOneInstance.TIPO_CARB_MASK
                                                .ValueBool);
                                        this.sharedCommon.LineCalcFromPivotAndUpdate(linePivot,
                                            Dispaccio.Instance.ViewModelOneInstance.Line.DataXGrid.ToTable(), true);

                                        Dispaccio.Instance.ViewModelOneInstance.LineMapCarburation
                                            .EraseMap();

                                        Dispaccio.Instance.ViewModelOneInstance.NUM_ALIGN_LINE.Value = 0;
                                    }
                                }
                                break;
                            case "CreateSecurityCheckFile":
                                try
                                {
                                    // The security check file holds PCCode serialized as an XML
                                    // string, always encrypted with CriptMsg. Any exception is
                                    // ignored.
                                    var serializer = new XmlSerializer(typeof(string));
                                    MemoryStream memoryStream = new MemoryStream();
                                    StreamWriter streamWriter = new StreamWriter(memoryStream, Encoding.UTF8);
                                    serializer.Serialize(streamWriter, Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.PCCode);
                                    memoryStream.Position = 0;
                                    StringReader sr = new StringReader(new System.IO.StreamReader(memoryStream).ReadToEnd());
                                    CriptCom criptCom = new CriptCom(true);

                                    File.WriteAllText(Dispaccio.Instance.Folders.FileSecurityCheck, criptCom.CriptMsg(sr.ReadToEnd()));
                                }
                                catch { }
                                break;
                            case "VerifyLicense":
                                {
                                    // License check: the base64 value of the Autr:License:Code
                                    // environment variable must decode to 18 bytes whose first
                                    // byte is a defined EnumLicenseVersion. Until the expiry step
                                    // is reached, a failed step leaves licenseOk false and
                                    // licenseExpiration at DateTime.MinValue.
                                    bool licenseOk = false;
                                    byte[] licenseIV = new byte[16];
                                    byte[] licenseKey;
                                    byte[] licenseData = new byte[13];
                                    byte[] licenseDecrypted = new byte[13];
                                    byte[] IMEIFromPC = new byte[8];
                                    DateTime licenseExpiration = DateTime.MinValue;
                                    string licenseString = Environment.GetEnvironmentVariable("Autr:License:Code");

                                    if (!string.IsNullOrEmpty(licenseString))
                                    {
                                        byte[] licenseDataOriginal = Convert.FromBase64String(licenseString);
                                        licenseString = null;

                                        // Check if license length is consistent
                                        if (licenseDataOriginal != null && Enum.IsDefined(typeof(EnumLicenseVersion), (int)licenseDataOriginal[0]) && licenseDataOriginal.Length == 18)
                                        {
                                            // The 16-byte IV is built from the first 12 bytes of
                                            // the distribution's LicenseIvBase and bytes 14–17 of
                                            // the license. Bytes 1–13 are the encrypted payload.
                                            Buffer.BlockCopy(Dispaccio.Instance.DistributionInUse.LicenseIvBase, 0, licenseIV, 0, 12);
                                            Buffer.BlockCopy(licenseDataOriginal, 14, licenseIV, 12, 4);
                                            Buffer.BlockCopy(licenseDataOriginal, 1, licenseData, 0, 13);

                                            using (AesManaged aesalgkey = new AesManaged()
                                            {
                                                KeySize = 256,
                                                Key = Dispaccio.Instance.DistributionInUse.LicenseKeyBase,
                                                BlockSize = 128,
                                                Mode = System.Security.Cryptography.CipherMode.ECB,
                                                Padding = PaddingMode.PKCS7,
                                                IV = new byte[16]
                                            })
                                            using (System.Security.Cryptography.ICryptoTransform encryptor = aesalgkey.CreateEncryptor())
                                            {
                                                // The payload key comes from UID_PC's hex bytes,
                                                // AES-256 ECB encrypted under the distribution's
                                                // LicenseKeyBase with PKCS7 padding. A 16-byte input
                                                // comes out as 32 bytes, the size a 256-bit key
                                                // needs.
                                                byte[] passwordWithComp = SELTEFENConvert.StringHexToArrByte(Dispaccio.Instance.UID_PC);
                                                licenseKey = encryptor.TransformFinalBlock(passwordWithComp, 0, passwordWithComp.Length);
                                            }

                                            // Version 0x01 decrypts the 13-byte payload with
                                            // Rijndael in CFB mode with a 104-bit feedback size,
                                            // exactly 13 bytes, so no padding is needed. Version
                                            // 0x02 copies the payload into a 16-byte block, one
                                            // full AES block, decrypts it with Aes in CFB mode and
                                            // keeps the first 13 bytes. No other version decrypts
                                            // anything.
                                            switch (licenseDataOriginal[0])
                                            {
                                                case 0x01:
                                                    using (RijndaelManaged rmCrypto = new RijndaelManaged
                                                    {
                                                        Mode = System.Security.Cryptography.CipherMode.CFB,
                                                        KeySize = 256,
                                                        Key = licenseKey,
                                                        IV = licenseIV,
                                                        BlockSize = 128,
                                                        FeedbackSize = 104,
                                                        Padding = PaddingMode.None
                                                    })
                                                    using (ICryptoTransform des = rmCrypto.CreateDecryptor())
                                                    {
                                                        byte[] decriptedArray = des.TransformFinalBlock(licenseData, 0, licenseData.Length);
                                                        Buffer.BlockCopy(decriptedArray, 0, licenseDecrypted, 0, Math.Min(decriptedArray.Length, licenseDecrypted.Length));
                                                    }

                                                    break;
                                                case 0x02:
                                                    byte[] licenseData2 = new byte[16];
                                                    Buffer.BlockCopy(licenseData, 0, licenseData2, 0, licenseData.Length);
                                                    using (Aes instance = Aes.Create())
                                                    {
                                                        instance.Mode = System.Security.Cryptography.CipherMode.CFB;
                                                        instance.BlockSize = 128;
                                                        instance.KeySize = 256;
                                                        instance.Key = licenseKey;
                                                        instance.IV = licenseIV;
                                                        instance.Padding = System.Security.Cryptography.PaddingMode.None;

                                                        using (System.Security.Cryptography.ICryptoTransform encryptor =
                                                            instance.CreateDecryptor())
                                                        {
                                                            byte[] decriptedArray = encryptor.TransformFinalBlock(licenseData2, 0, licenseData2.Length);
                                                            Buffer.BlockCopy(decriptedArray, 0, licenseDecrypted, 0, Math.Min(decriptedArray.Length, licenseDecrypted.Length));
                                                        }
                                                    }

                                                    break;
                                            }

                                            // Check license integrity using a checksum
                                            if (SELTEFENConvert.CheckCheckSum(licenseDecrypted))
                                            {
                                                // MAX_AUTHORIZED_YEAR is taken from the first two
                                                // adjacent digits in CodDistribution; for example,
                                                // "AB07X" gives 7. It must equal decrypted byte 11.
                                                // A code with no digit pair leaves it at 256, which
                                                // no byte can equal, so the license fails.
                                                int MAX_AUTHORIZED_YEAR = 256;

                                                for (int i = 0; i < Dispaccio.Instance.DistributionInUse.CodDistribution.Length - 1; i++)
                                                {
                                                    if (Char.IsDigit(Dispaccio.Instance.DistributionInUse.CodDistribution[i]) && Char.IsDigit(Dispaccio.Instance.DistributionInUse.CodDistribution[i + 1]))
                                                    {
                                                        Int32.TryParse(Dispaccio.Instance.DistributionInUse.CodDistribution.Substring(i, 2), out MAX_AUTHORIZED_YEAR);
                                                        break;
                                                    }
                                                }

                                                if (MAX_AUTHORIZED_YEAR == licenseDecrypted[11])
                                                {
                                                    // Bytes 3–10 are turned into text by
                                                    // ByteArrayToSingleLineString and must equal
                                                    // characters 16–31 of UID_PC, compared ordinally.
                                                    Buffer.BlockCopy(licenseDecrypted, 3, IMEIFromPC, 0, 8);

                                                    if (Dispaccio.Instance.UID_PC.Substring(16, 16).Equals(SELTEFENConvert.ByteArrayToSingleLineString(IMEIFromPC), StringComparison.Ordinal))
                                                    {
                                                        // Bytes 0–2 hold the expiry year, month and day.
                                                        // Each is printed as two hex digits and read back as
                                                        // a decimal number, so a byte 0x12 gives 12, and the
                                                        // year adds 2000. The license is valid only strictly
                                                        // before that day begins.
                                                        licenseExpiration = new DateTime(2000 + Convert.ToInt32(licenseDecrypted[0].ToString("X2")), Convert.ToInt32(licenseDecrypted[1].ToString("X2")),
                                                        Convert.ToInt32(licenseDecrypted[2].ToString("X2")));
                                                        if (DateTime.Now < licenseExpiration)
                                                        {
                                                            licenseOk = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Both results are stored on Dispaccio even when the check
                                    // fails, so other code can read the expiry of an expired
                                    // license.
                                    Dispaccio.Instance.LicenseExpireDate = licenseExpiration;
                                    Dispaccio.Instance.HasValidLicense = licenseOk;

                                    if (licenseOk)
                                    {
                                        StaticInfo.MainWin.Visibility = Visibility.Hidden;

                                        // Both dates are midnights, so the difference is a whole
                                        // number of days; an expiry 12 days away gives 12. At 30
                                        // days or fewer, txt_539 is shown with "#1" replaced by
                                        // the count, then the Main menu opens.
                                        int remDays = (int)(licenseExpiration - DateTime.Now.Date).TotalDays;
                                        if (remDays <= 30)
                                        {
                                            Dispaccio.Instance.CommonUseIntance.RequestConfirmMSGShow(Dispaccio.Instance.GetTranslation("txt_539").Replace("#1", remDays.ToString()), 2);
                                        }

                                        Dispaccio.Instance.CommonUseIntance.ExecuteCommand("MENU=#=Main");
                                    }
                                    else
                                    {
                                        // Without a valid license, distributions with a
                                        // licenseless level still open Main. Others show the
                                        // License window topmost and centered and hide the main
                                        // window, with errors swallowed.
                                        if (Dispaccio.Instance.DistributionInUse.HasLicenselessLevel)
                                        {
                                            StaticInfo.MainWin.Visibility = Visibility.Hidden;

                                            Dispaccio.Instance.CommonUseIntance.ExecuteCommand("MENU=#=Main");
                                        }
                                        else
                                        {
                                            // The extra STA thread only posts the work to the UI
                                            // dispatcher with BeginInvoke and then ends. It does
                                            // not wait for the window.
                                            Thread t = new Thread(() =>
                                            {
                                                System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                                {
                                                    try
                                                    {
                                                        License lic = new License();
                                                        try
                                                        {
                                                            lic.Topmost = true;
                                                            lic.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                                            lic.Show();
                                                        }
                                                        catch { }

                                                        StaticInfo.MainWin.Visibility = Visibility.Hidden;
                                                    }
                                                    catch { }
                                                }));
                                            });
                                            t.SetApartmentState(ApartmentState.STA);
                                            t.Start();
                                        }
                                    }
                                }
                                break;
                            case "VerifySecurityCheckFile":
                                {
                                    // The security check file is deleted when it is not encrypted,
                                    // cannot be deserialized, holds a different PCCode, or when
                                    // any step throws. A missing file is left alone, and a null
                                    // PCCode keeps the file.
                                    bool shouldDelete = false;
                                    try
                                    {
                                        if (File.Exists(Dispaccio.Instance.Folders.FileSecurityCheck))
                                        {
                                            CriptCom criptCom = new CriptCom(true);
                                            string fileText = File.ReadAllText(Dispaccio.Instance.Folders.FileSecurityCheck);
                                            if (criptCom.IsCripted(fileText))
                                            {
                                                fileText = criptCom.DecriptMsg(fileText);
                                            }
                                            else
                                            {
                                                shouldDelete = true;
                                            }

                                            if (!shouldDelete)
                                            {
                                                MemoryStream memoryStream = new MemoryStream(SELTEFENConvert.StringToByteArray(fileText));
                                                memoryStream.Position = 0;
                                                XmlSerializer serializer = new XmlSerializer(typeof(string));
                                                string idFromFile = null;
                                                string idFromPC = null;
                                                try
                                                {
                                                    idFromFile = (string)serializer.Deserialize(memoryStream);
                                                    idFromPC = Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.PCCode;
                                                }
                                                catch { }

                                                if (idFromFile == null)
                                                {
                                                    shouldDelete = true;
                                                }

                                                if (idFromFile != null && idFromPC != null && idFromFile != idFromPC)
                                                {
                                                    shouldDelete = true;
                                                }
                                            }
                                        }
                                    }
                                    catch { shouldDelete = true; }

                                    // Errors while deleting are ignored, so a file that cannot be
                                    // removed stays in place without notice.
                                    try
                                    {
                                        if (shouldDelete)
                                            File.Delete(Dispaccio.Instance.Folders.FileSecurityCheck);
                                    }
                                    catch { }
                                }
                                break;
                            case "DestroySecurityCheckFile":
                                // Removes the security check file when it exists. Any error is
                                // ignored.
                                try
                                {
                                    if (File.Exists(Dispaccio.Instance.Folders.FileSecurityCheck))
                                        File.Delete(Dispaccio.Instance.Folders.FileSecurityCheck);
                                }
                                catch { }
                                break;
                            case "AdatMapEraseIsto":
                                Dispaccio.Instance.ViewModelOneInstance.AdaptMapIsto.EraseMap();
                                break;
                            case "RestartAdatMap":
                                // Setting ADAPTIVITYMAPTYPE_EX to its own current value runs
                                // SetValore again for it.
                                Dispaccio.Instance.ViewModelOneInstance.ADAPTIVITYMAPTYPE_EX.SetValore(Dispaccio.Instance.ViewModelOneInstance.ADAPTIVITYMAPTYPE_EX.Value);
                                break;
                            case "FreezeAdatMap":
                                // Writes the inverse of MON_ACQ_MAP_MASK to ADTMAPPREGENERA, so a
                                // set mask writes false.
                                Dispaccio.Instance.Plist.Add(ParametersNameList.ADTMAPPREGENERA.ToString(), !Dispaccio.Instance.ViewModelOneInstance.MON_ACQ_MAP_MASK.ValueBool);
                                Dispaccio.Instance.Plist.Execute();
                                break;
                            case "EnableAdatMap":
                                if (Dispaccio.Instance.Maps.FirstOrDefault(x => x.Type == 1) != null)
                                {
                                    // Needs map Type 1. ADAPTIVITYBENBOX_0 to 8 are nine boxes,
                                    // and each value of 2 or more counts. With fewer than 8
                                    // counted, for example 7 of 9, the user is asked to confirm
                                    // with txt_283 (txt_282) and txt_284.
                                    int emptyMapCount = 0;
                                    for (int i = 0; i < 9; i++)
                                    {
                                        if (SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.GetParametroEXByName("ADAPTIVITYBENBOX_" + i.ToString()).Value) >= 2)
                                        {
                                            emptyMapCount++;
                                        }
                                    }

                                    bool continueConfirm = true;
                                    if (emptyMapCount < 8)
                                    {
                                        string strEmptyMapCount = Dispaccio.Instance.GetTranslation("txt_283") + " (" + Dispaccio.Instance.GetTranslation("txt_282") + ")" + Environment.NewLine + Dispaccio.Instance.GetTranslation("txt_284");
                                        continueConfirm = this.RequestConfirmMSGShow(strEmptyMapCount);
                                    }

                                    if (continueConfirm)
                                    {
                                        // After a 500 ms pause with the update message shown,
                                        // AdatMapCalcMaps(false) must succeed. The enable flags
                                        // are then added, AccodaMascheraBitMAP(false) is called,
                                        // and everything goes out in one Execute before the Benz
                                        // and Isto adaptive maps are written.
                                        this.UpdateMSGShow();
                                        System.Threading.Thread.Sleep(500);
                                        if (this.sharedCommon.AdatMapCalcMaps(false))
                                        {
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.ADATMAPPABILITAVSBENZ.ToString(), 1);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.ADATMAPPABILITAVSGASISTO.ToString(), 1);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.ADTMAPPREGENERA.ToString(), 0);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.ADATMAPABILITAVSRAF.ToString(), 0);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.ABLIATEP.ToString(), 1);
                                            this.sharedCommon.AccodaMascheraBitMAP(false);
                                            Dispaccio.Instance.Plist.Execute();
                                            Dispaccio.Instance.ViewModelOneInstance.AdaptMapBenz.WriteMap();
                                            Dispaccio.Instance.ViewModelOneInstance.AdaptMapIsto.WriteMap();

                                            this.sharedCommon.RefreshAdatBoxMap();
                                        }
                                        else
                                        {
                                            this.UpdateMSGClose();
                                            this.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_285"), true);
                                        }
                                    }
                                }
                                break;
                            case "PreCalcAdatMap":
                                {
                                    // Pre-calculation needs maps Type 1 and 2, and counts boxes of
                                    // 2 or more for both the BEN and GAS sets.
                                    Map m1 = Dispaccio.Instance.Maps.FirstOrDefault(x => x.Type == 1);
                                    Map m2 = Dispaccio.Instance.Maps.FirstOrDefault(x => x.Type == 2);

                                    if (m1 != null && m2 != null)
                                    {
                                        int emptyMapCount = 0;
                                        int emptyMap2Count = 0;
                                        for (int i = 0; i < 9; i++)
                                        {
                                            if (SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.GetParametroEXByName("ADAPTIVITYBENBOX_" + i.ToString()).Value) >= 2)
                                            {
                                                emptyMapCount++;
                                            }
                                            if (SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.GetParametroEXByName("ADAPTIVITYGASBOX_" + i.ToString()).Value) >= 2)
                                            {
                                                emptyMap2Count++;
                                            }
                                        }

                                        bool continueConfirm = true;
                                        string strEmptyMapCount = string.Empty;
                                        // The note names txt_295 when both counts are below 8,
                                        // txt_282 when only the BEN count is, and txt_294 when
                                        // only the GAS count is. With both at 8 or more no
                                        // confirmation is asked.
                                        if (emptyMapCount < 8 && emptyMap2Count < 8)
                                            strEmptyMapCount = Dispaccio.Instance.GetTranslation("txt_295");
                                        else if (emptyMapCount < 8)
                                            strEmptyMapCount = Dispaccio.Instance.GetTranslation("txt_282");
                                        else if (emptyMap2Count < 8)
                                            strEmptyMapCount = Dispaccio.Instance.GetTranslation("txt_294");

                                        if (strEmptyMapCount != string.Empty)
                                        {
                                            strEmptyMapCount = Dispaccio.Instance.GetTranslation("txt_283") + " (" + strEmptyMapCount + ")" + Environment.NewLine + Dispaccio.Instance.GetTranslation("txt_296") + Environment.NewLine + Dispaccio.Instance.GetTranslation("txt_284");
                                            continueConfirm = this.RequestConfirmMSGShow(strEmptyMapCount);
                                        }

                                        if (continueConfirm)
                                        {
                                            this.UpdateMSGShow();
                                            // On success the same flags as EnableAdatMap are
                                            // written, the gas adaptive map is erased and the Benz
                                            // map is written. The Isto map is written only when
                                            // MAT_RETTA_MASK is off.
                                            if (this.sharedCommon.AdatMapCalcMaps(true))
                                            {
                                                Dispaccio.Instance.Plist.Add(ParametersNameList.ADATMAPPABILITAVSBENZ.ToString(), 1);
                                                Dispaccio.Instance.Plist.Add(ParametersNameList.ADATMAPPABILITAVSGASISTO.ToString(), 1);
                                                Dispaccio.Instance.Plist.Add(ParametersNameList.ADTMAPPREGENERA.ToString(), 0);
                                                Dispaccio.Instance.Plist.Add(ParametersNameList.ADATMAPABILITAVSRAF.ToString(), 0);
                                                Dispaccio.Instance.Plist.Add(ParametersNameList.ABLIATEP.ToString(), 1);
                                                this.sharedCommon.AccodaMascheraBitMAP(false);
                                                Dispaccio.Instance.Plist.Execute();
                                                Dispaccio.Instance.ViewModelOneInstance.AdaptMapGas.EraseMap();
                                                Dispaccio.Instance.ViewModelOneInstance.AdaptMapBenz.WriteMap();
                                                if (!Dispaccio.Instance.ViewModelOneInstance.MAT_RETTA_MASK.ValueBool)
                                                {
                                                    Dispaccio.Instance.ViewModelOneInstance.AdaptMapIsto.WriteMap();
                                                }

                                                this.sharedCommon.RefreshAdatBoxMap();
                                            }
                                            else
                                            {
                                                this.UpdateMSGClose();
                                                this.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_285"), true);
                                            }
                                        }
                                    }
                                }
                                break;
                            case "LineAddPivot":
                                {
                                    int iRpmValue =
                                        SELTEFENConvert.ToInt32(
                                            SELTEFENConvert.ToDecimal(param[0]) * 1000 / 128);
                                    Dispaccio.Instance.ViewModelOneInstance.PivotList.AddPivot(iRpmValue);
                                }
                                break;
                            case "InjBancateSwitch":
                                {
                                    // param[0] selects BANCATE_CIL with that suffix. Its boolean
                                    // is inverted, and after 300 ms the display is forced to
                                    // refresh.
                                    Parametro p = Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("BANCATE_CIL_" + param[0]);
                                    p.UpdateValue(!p.ValueBool);
                                    Thread.Sleep(300);
                                    p.ForceVisualUpdate();
                                }
                                break;
                            case "InfoResetOreBenz":
                                Dispaccio.Instance.ViewModelOneInstance.TIMER_BENZ.UpdateValue(65535);
                                break;
                            case "InfoResetOreGas":
                                Dispaccio.Instance.ViewModelOneInstance.TIMER_GAS.UpdateValue(65535);
                                break;
                            case "DeleteAdatMapBenz":
                                {
                                    // Erasing the Benz or the Gas adaptive map needs map Type 1 or
                                    // 2 to exist. The update message is shown and left open by
                                    // this block.
                                    Map m = Dispaccio.Instance.Maps.FirstOrDefault(x => x.Type == 1);

                                    if (m != null)
                                    {
                                        this.UpdateMSGShow();
                                        Dispaccio.Instance.ViewModelOneInstance.AdaptMapBenz.EraseMap();
                                    }
                                }
                                break;
                            case "DeleteAdatMapGas":
                                {
                                    Map m = Dispaccio.Instance.Maps.FirstOrDefault(x => x.Type == 2);

                                    if (m != null)
                                    {
                                        this.UpdateMSGShow();
                                        Dispaccio.Instance.ViewModelOneInstance.AdaptMapGas.EraseMap();
                                    }
                                }
                                break;
                            case "AdatMapEraseRisul":
                                Dispaccio.Instance.ViewModelOneInstance.AdaptMapRis.EraseMap();
                                break;
                            case "CompExtraIniettateReset":
                                // RESETINF and UserLevel01 to 15 are all set to 1 and applied in
                                // one Execute.
                                Dispaccio.Instance.Plist.Add(ParametersNameList.RESETINF.ToString(), 1);

                                Dispaccio.Instance.Plist.Add(ParametersNameList.UserLevel01.ToString(), 1);
                                Dispaccio.Instance.Plist.Add(ParametersNameList.UserLevel02.ToString(), 1);
                                Dispaccio.Instance.Plist.Add(ParametersNameList.UserLevel03.ToString(), 1);
                                Dispaccio.Instance.Plist.Add(ParametersNameList.UserLevel04.ToString(), 1);
                                Dispaccio.Instance.Plist.Add(ParametersNameList.UserLevel05.ToString(), 1);
                                Dispaccio.Instance.Plist.Add(ParametersNameList.UserLevel06.ToString(), 1);
                                Dispaccio.Instance.Plist.Add(ParametersNameList.UserLevel07.ToString(), 1);
                                Dispaccio.Instance.Plist.Add(ParametersNameList.UserLevel08.ToString(), 1);
                                Dispaccio.Instance.Plist.Add(ParametersNameList.UserLevel09.ToString(), 1);
                                Dispaccio.Instance.Plist.Add(ParametersNameList.UserLevel10.ToString(), 1);
                                Dispaccio.Instance.Plist.Add(ParametersNameList.UserLevel11.ToString(), 1);
                                Dispaccio.Instance.Plist.Add(ParametersNameList.UserLevel12.ToString(), 1);
                                Dispaccio.Instance.Plist.Add(ParametersNameList.UserLevel13.ToString(), 1);
                                Dispaccio.Instance.Plist.Add(ParametersNameList.UserLevel14.ToString(), 1);
                                Dispaccio.Instance.Plist.Add(ParametersNameList.UserLevel15.ToString(), 1);
                                Dispaccio.Instance.Plist.Execute();
                                break;
                            case "GasLevelSensorMin":
                                {
                                    // Calibrates the low point from the current VAL_LEVEL reading,
                                    // with LEV1 and LEV4 as the present min and max. For
                                    // distributions whose code contains the marker, only one limit
                                    // moves by 20. Otherwise the limits are spaced by integer
                                    // steps. A reading outside every branch shows txt_057, but
                                    // Execute still runs.
                                    int livAtt = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.VAL_LEVEL.Value);
                                    bool invMask = Dispaccio.Instance.ViewModelOneInstance.INV_MASK.ValueBool;

                                    int minSoglia = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.SENS_LEVEL_LEV1.Value);
                                    int maxSoglia = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.SENS_LEVEL_LEV4.Value);

                                    // Inverted sensor with the reading above min + 40: incr =
                                    // (livAtt - min) / 7, and LIM3, LIM2 and LIM1 sit 1, 3 and 5
                                    // steps below the reading. For example, livAtt 800 and min 100
                                    // give incr 100 and limits 700, 500 and 300. Integer division
                                    // truncates, so a gap of 706 also gives 100.
                                    if (invMask && livAtt > minSoglia + 40)
                                    {
                                        if (Dispaccio.Instance.DistributionInUse.CodDistribution.Contains("31MELDEZO"))
                                        {
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM3.ToString(), livAtt - 20);
                                        }
                                        else
                                        {
                                            int incr = (livAtt - minSoglia) / 7;
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM3.ToString(), livAtt - incr);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM2.ToString(), livAtt - incr * 3);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM1.ToString(), livAtt - incr * 5);
                                        }
                                    }
                                    else if (invMask && livAtt > 50)
                                    {
                                        if (Dispaccio.Instance.DistributionInUse.CodDistribution.Contains("31MELDEZO"))
                                        {
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM3.ToString(), livAtt - 20);
                                        }
                                        else
                                        {
                                            int incr = (livAtt) / 9;
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM3.ToString(), livAtt - incr);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM2.ToString(), livAtt - incr * 3);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM1.ToString(), livAtt - incr * 5);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM.ToString(), livAtt - incr * 7);
                                        }
                                    }
                                    else if (!invMask && livAtt < maxSoglia - 40)
                                    {
                                        if (Dispaccio.Instance.DistributionInUse.CodDistribution.Contains("31MELDEZO"))
                                        {
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM.ToString(), livAtt + 20);
                                        }
                                        else
                                        {
                                            int incr = (maxSoglia - livAtt) / 7;
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM.ToString(), livAtt + incr);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM1.ToString(), livAtt + incr * 3);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM2.ToString(), livAtt + incr * 5);
                                        }
                                    }
                                    else if (!invMask && livAtt < 974)
                                    {
                                        if (Dispaccio.Instance.DistributionInUse.CodDistribution.Contains("31MELDEZO"))
                                        {
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM.ToString(), livAtt + 20);
                                        }
                                        else
                                        {
                                            int incr = (1024 - livAtt) / 9;
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM.ToString(), livAtt + incr);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM1.ToString(), livAtt + incr * 3);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM2.ToString(), livAtt + incr * 5);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM3.ToString(), livAtt + incr * 7);
                                        }
                                    }
                                    else
                                    {
                                        this.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_057"), true);
                                    }

                                    // IsSkippingInstallerData is raised for this write and cleared
                                    // by a thread two seconds later.
                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = true;

                                    Dispaccio.Instance.Plist.Execute();

                                    Thread t1 = new Thread(() =>
                                    {
                                        Thread.Sleep(2000);
                                        Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = false;
                                    });
                                    t1.Start();
                                }
                                break;
                            case "GasLevelSensorMax":
                                {
                                    // High-point calibration, the mirror of GasLevelSensorMin. In
                                    // the marker form, the step is a quarter of the gap between
                                    // the reading and the stored max or min, and the limits are
                                    // placed from that stored threshold rather than from the
                                    // reading.
                                    int livAtt = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.VAL_LEVEL.Value);
                                    bool invMask = Dispaccio.Instance.ViewModelOneInstance.INV_MASK.ValueBool;

                                    int minSoglia = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.SENS_LEVEL_LEV1.Value);
                                    int maxSoglia = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.SENS_LEVEL_LEV4.Value);

                                    // Inverted, with the reading below max - 40. Marker form: incr
                                    // = (livAtt - max) / 4 is negative, so LIM2, LIM1 and LIM fall
                                    // 1, 2 and 3 steps below max; livAtt 100 with max 900 gives
                                    // -200 and limits 700, 500 and 300. Other form: incr = (max -
                                    // livAtt) / 7, with LIM, LIM1 and LIM2 at 1, 3 and 5 steps
                                    // above the reading.
                                    if (invMask && livAtt < maxSoglia - 40)
                                    {
                                        if (Dispaccio.Instance.DistributionInUse.CodDistribution.Contains("31MELDEZO"))
                                        {
                                            int incr = (livAtt - maxSoglia) / 4;
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM2.ToString(), maxSoglia + incr);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM1.ToString(), maxSoglia + incr * 2);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM.ToString(), maxSoglia + incr * 3);
                                        }
                                        else
                                        {
                                            int incr = (maxSoglia - livAtt) / 7;
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM.ToString(), livAtt + incr);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM1.ToString(), livAtt + incr * 3);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM2.ToString(), livAtt + incr * 5);
                                        }
                                    }
                                    else if (invMask && livAtt < 974)
                                    {
                                        if (Dispaccio.Instance.DistributionInUse.CodDistribution.Contains("31MELDEZO"))
                                        {
                                            int incr = (livAtt - maxSoglia) / 4;
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM2.ToString(), maxSoglia + incr);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM1.ToString(), maxSoglia + incr * 2);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM.ToString(), maxSoglia + incr * 3);
                                        }
                                        else
                                        {
                                            int incr = (1024 - livAtt) / 9;
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM.ToString(), livAtt + incr);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM1.ToString(), livAtt + incr * 3);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM2.ToString(), livAtt + incr * 5);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM3.ToString(), livAtt + incr * 7);
                                        }
                                    }
                                    else if (!invMask && livAtt > minSoglia + 40)
                                    {
                                        if (Dispaccio.Instance.DistributionInUse.CodDistribution.Contains("31MELDEZO"))
                                        {
                                            int incr = (livAtt - minSoglia) / 4;
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM1.ToString(), minSoglia + incr);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM2.ToString(), minSoglia + incr * 2);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM3.ToString(), minSoglia + incr * 3);
                                        }
                                        else
                                        {
                                            int incr = (livAtt - minSoglia) / 7;
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM3.ToString(), livAtt - incr);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM2.ToString(), livAtt - incr * 3);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM1.ToString(), livAtt - incr * 5);
                                        }
                                    }
                                    else if (!invMask && livAtt > 50)
                                    {
                                        if (Dispaccio.Instance.DistributionInUse.CodDistribution.Contains("31MELDEZO"))
                                        {
                                            int incr = (livAtt - minSoglia) / 4;
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM1.ToString(), minSoglia + incr);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM2.ToString(), minSoglia + incr * 2);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM3.ToString(), minSoglia + incr * 3);
                                        }
                                        else
                                        {
                                            int incr = livAtt / 9;
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM3.ToString(), livAtt - incr);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM2.ToString(), livAtt - incr * 3);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM1.ToString(), livAtt - incr * 5);
                                            Dispaccio.Instance.Plist.Add(ParametersNameList.LIVELLOLIM.ToString(), livAtt - incr * 7);
                                        }
                                    }
                                    else
                                    {
                                        this.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_057"), true);
                                    }

                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = true;

                                    Dispaccio.Instance.Plist.Execute();

                                    Thread t1 = new Thread(() =>
                                    {
                                        Thread.Sleep(2000);
                                        Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = false;
                                    });
                                    t1.Start();
                                }
                                break;
                            case "OpenFirmwareUpdate":
                                // Offline with firmware present, the update is refused with
                                // txt_012. Otherwise the dialog opens only when no update is
                                // already running.
                                if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == EnumWorkingMode.OFF_LINE && Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareMissed == false)
                                {
                                    this.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_012"), true);
                                    return;
                                }

                                if (!Dispaccio.Instance.ViewModelOneInstance.FirmManager.IsUpdatingFirmware)
                                {
                                    Dispaccio.Instance.CommonUseIntance.OpenFormDialog("FirmwareUpdate");
                                }
                                break;
                            case "ProgFirmware":
                                {
                                    // Programming is blocked when VK_MASK exists and either
                                    // HasSwitchAndSerialShared is true with PERIOD_GM above 0
                                    // (txt_532), or VK_MASK is set with firmware present on
                                    // hardware where UpdateNeedKeyOff is true (txt_028).
                                    // CheckBatteryForUpdate must also pass.
                                    bool canUpdate = true;

                                    if (Dispaccio.Instance.ViewModelOneInstance.VK_MASK != null)
                                    {
                                        if (Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareInUse.Hardware.HasSwitchAndSerialShared)
                                        {
                                            if (Dispaccio.Instance.ViewModelOneInstance.PERIOD_GM.ValueDouble > 0)
                                            {
                                                canUpdate = false;
                                                Dispaccio.Instance.CommonUseIntance.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_532"), true);
                                            }
                                        }
                                        else if (Dispaccio.Instance.ViewModelOneInstance.VK_MASK.ValueBool &&
                                                 !Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareMissed &&
                                                 Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareInUse.Hardware.UpdateNeedKeyOff)
                                        {
                                            canUpdate = false;
                                            Dispaccio.Instance.CommonUseIntance.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_028"), true);
                                        }
                                    }

                                    if (canUpdate)
                                    {
                                        canUpdate = Dispaccio.Instance.CommonUseIntance.CheckBatteryForUpdate();

                                        if (canUpdate)
                                        {
                                            // WriteFirmware runs on an STA background thread at
                                            // the highest priority, and this block returns right
                                            // away.
                                            Thread t1 = new Thread(() => this.sharedCommon.WriteFirmware());
                                            t1.SetApartmentState(ApartmentState.STA);
                                            t1.IsBackground = true;
                                            t1.Priority = ThreadPriority.Highest;
                                            t1.Start();
                                        }
                                    }
                                }
                                break;
                            case "InfoInstallerReset":
                                // Below Factory level, an installer record is reset to 255 only
                                // when DATIINST_TYPE_0 with that suffix exists and is not 3.
                                // Factory level and above reset it with no check. param[0] "2"
                                // addresses DATIINST_TYPE_02.
                                if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel < EnumUserLevel.Factory)
                                {
                                    Parametro p = Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("DATIINST_TYPE_0" + param[0]);
                                    if (p != null && p.ValueDouble != 3)
                                    {
                                        Dispaccio.Instance.Plist.Add("DATIINST_TYPE_0" + param[0], 255);
                                        Dispaccio.Instance.Plist.Execute();
                                    }
                                }
                                else
                                {
                                    Dispaccio.Instance.Plist.Add("DATIINST_TYPE_0" + param[0], 255);
                                    Dispaccio.Instance.Plist.Execute();
                                }
                                break;
                            case "RESET_PARTENZE_RIMANENTI":
                                {
                                    // The current PARTEMERGRIF value is requested as the new
                                    // TIME_PART_EMER, with installer-data updates skipped for two
                                    // seconds.
                                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = true;
                                    Dispaccio.Instance.MotoreComunicazione.RichiestaAggiornamentoParametro(Dispaccio.Instance.ViewModelOneInstance.PARTEMERGRIF.Value,
                                        ParametersNameList.TIME_PART_EMER.ToString());

                                    Thread t1 = new Thread(() =>
                                    {
                                        Thread.Sleep(2000);
                                        Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = false;
                                    });
                                    t1.Start();
                                }
                                break;
                            case "InfoResetManutenzione":
                                Dispaccio.Instance.ViewModelOneInstance.SOL_ORESERVICE_EX.UpdateSameValue();
                                break;
                            case "UserLevelInc":
                                this.sharedCommon.ChangeUserLevel(EnumChangeUserLevelSWOrigin.CORE);
                                break;
                            case "GasLevelSensorReset":
                                {
                                    // TIPOSENSLEVEL_EX is set to its own current value through
                                    // SetValore. A missing parameter is skipped.
                                    ParametroEx p = Dispaccio.Instance.ViewModelOneInstance.GetParametroEXByName("TIPOSENSLEVEL_EX");
                                    if (p != null)
                                    {
                                        p.SetValore(p.Value);
                                    }
                                }
                                break;
                            case "MapsLinearizeRPMAll":
                                // The RPM and injection-time linearizations for all maps each run
                                // only after their confirmation texts.
                                if (RequestConfirmMSGShow(Dispaccio.Instance.GetTranslation("par_001") + ": " + Dispaccio.Instance.GetTranslation("txt_086")))
                                {
                                    Dispaccio.Instance.ViewModelOneInstance.Carburation.LinearizeRPMAll();
                                }
                                break;
                            case "MapsLinearizeTinjAll":
                                if (RequestConfirmMSGShow(Dispaccio.Instance.GetTranslation("txt_083") + ": " + Dispaccio.Instance.GetTranslation("txt_086")))
                                {
                                    Dispaccio.Instance.ViewModelOneInstance.Carburation.LinearizeTinjAll();
                                }
                                break;
                            case "AdaptivityOBDConnect":
                                // Hardware without OBD gets txt_322 and txt_380. A status above 0
                                // is set back to 0, and a background thread refreshes the main
                                // window one second later, then clears IsSkippingInstallerData.
                                if (Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareInUse.Hardware.OBD)
                                {
                                    if (SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.ADAPTIVITYOBDSTAUS_EX.Value) > 0)
                                    {
                                        Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = true;
                                        Dispaccio.Instance.ViewModelOneInstance.ADAPTIVITYOBDSTAUS_EX.SetValore(0);

                                        Thread t1 = new Thread(() =>
                                        {
                                            Thread.Sleep(1000);
                                            Dispaccio.Instance.CommonUseIntance.RefreshMainWindow(false);
                                            Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = false;
                                        });
                                        t1.IsBackground = true;
                                        t1.Start();
                                    }
                                    else
                                    {
                                        // With the status at 0, InizializzaCanaleOBD starts on an
                                        // STA background thread, unless ADATMAPENABLED_EX is 2,
                                        // which shows txt_342 instead.
                                        if (SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.ADATMAPENABLED_EX.Value) != 2)
                                        {
                                            Thread thr1 = new Thread(this.sharedCommon.InizializzaCanaleOBD);
                                            thr1.SetApartmentState(ApartmentState.STA);
                                            thr1.IsBackground = true;
                                            thr1.Start();
                                        }
                                        else
                                        {
                                            this.AlertMSGShow(
                                                Dispaccio.Instance.GetTranslation("txt_342"), true);
                                        }
                                    }
                                }
                                else
                                {
                                    this.AlertMSGShow(
                                        Dispaccio.Instance.GetTranslation("txt_322") + " " +
                                        Dispaccio.Instance.GetTranslation("txt_380"), true);
                                }
                                break;
                            case "DeleteAdatOBDGasERis":
                                // Both OBD erase commands show the update message and leave it
                                // open for the erase to finish.
                                this.UpdateMSGShow();
                                Dispaccio.Instance.ViewModelOneInstance.AdaptOBDGas.EraseMap();
                                Dispaccio.Instance.ViewModelOneInstance.AdaptOBDRis.EraseMap();
                                break;
                            case "AdatOBDEraseGas":
                                this.UpdateMSGShow();
                                Dispaccio.Instance.ViewModelOneInstance.AdaptOBDGas.EraseMap();
                                break;
                            case "SetExcMinAdat":
                                {
                                    // The pointers are taken one higher than ADATMAPRPMPOINTER_EX
                                    // and ADATMAPVCMPOINTER_EX and written as EXC_MIN_ADAT_RPM and
                                    // EXC_MIN_ADAT_VCM.
                                    int rpmPointer = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.ADATMAPRPMPOINTER_EX.Value) + 1;
                                    int vcmPointer = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.ADATMAPVCMPOINTER_EX.Value) + 1;
                                    Dispaccio.Instance.Plist.Add(ParametersNameList.EXC_MIN_ADAT_VCM.ToString(), vcmPointer);
                                    Dispaccio.Instance.Plist.Add(ParametersNameList.EXC_MIN_ADAT_RPM.ToString(), rpmPointer);

                                    // The default mask is chosen by ABILTURBO_MASK. Each cell of
                                    // map Type 5 is visited row by row, and bitIndex counts every
                                    // cell, including those with no MRISOBDEN message, so each bit
                                    // stays tied to its cell position.
                                    Map m = Dispaccio.Instance.Maps.FirstOrDefault(x => x.Type == 5);
                                    BitArray defaultMask = null;
                                    if (Dispaccio.Instance.ViewModelOneInstance.ABILTURBO_MASK.ValueBool)
                                    {
                                        defaultMask = new BitArray(SELTEFENConvert.StringHexToArrByte("FFFF00000000000000000000000000000000000000000000000000000000"));
                                    }
                                    else
                                    {
                                        defaultMask = new BitArray(SELTEFENConvert.StringHexToArrByte("FFFFFFFF0000000000000000000000000000000000000000000000000000"));
                                    }

                                    int bitIndex = 0;
                                    for (int row = 0; row < m.yAxisLength; row++)
                                    {
                                        for (int col = 0; col < m.xAxisLength; col++)
                                        {
                                            MessageParameter mp = Dispaccio.Instance.GetMessageParameter("MRISOBDEN" + row.ToString("00") + "_" + col.ToString("00"));
                                            if (mp != null)
                                            {
                                                // Cells with col ≤ rpmPointer and row ≤ vcmPointer
                                                // are set true, and the rest take their default mask
                                                // bit. For example, raw pointers 3 and 1 become 4
                                                // and 2, so rows 0–2 and columns 0–4 are forced
                                                // true.
                                                if (col <= rpmPointer && row <= vcmPointer)
                                                {
                                                    Dispaccio.Instance.Plist.Add(mp.Parameter.Name, true);
                                                }
                                                else
                                                {
                                                    Dispaccio.Instance.Plist.Add(mp.Parameter.Name, defaultMask[bitIndex]);
                                                }
                                            }
                                            bitIndex++;
                                        }
                                    }

                                    Dispaccio.Instance.Plist.Execute();
                                    this.sharedCommon.RefreshAdatBoxOBD();
                                }
                                break;
                            case "ResetExcMinAdat":
                                {
                                    // Writes every cell of map Type 5 from the default mask chosen
                                    // by ABILTURBO_MASK, with the same cell-by-cell bit count as
                                    // SetExcMinAdat, then refreshes the OBD boxes.
                                    Map m = Dispaccio.Instance.Maps.FirstOrDefault(x => x.Type == 5);
                                    BitArray defaultMask = null;
                                    if (Dispaccio.Instance.ViewModelOneInstance.ABILTURBO_MASK.ValueBool)
                                    {
                                        defaultMask = new BitArray(SELTEFENConvert.StringHexToArrByte("FFFF00000000000000000000000000000000000000000000000000000000"));
                                    }
                                    else
                                    {
                                        defaultMask = new BitArray(SELTEFENConvert.StringHexToArrByte("FFFFFFFF0000000000000000000000000000000000000000000000000000"));
                                    }

                                    int bitIndex = 0;
                                    for (int row = 0; row < m.yAxisLength; row++)
                                    {
                                        for (int col = 0; col < m.xAxisLength; col++)
                                        {
                                            MessageParameter mp = Dispaccio.Instance.GetMessageParameter("MRISOBDEN" + row.ToString("00") + "_" + col.ToString("00"));
                                            if (mp != null)
                                            {
                                                Dispaccio.Instance.Plist.Add(mp.Parameter.Name, defaultMask[bitIndex]);
                                            }
                                            bitIndex++;
                                        }
                                    }

                                    Dispaccio.Instance.Plist.Execute();
                                    this.sharedCommon.RefreshAdatBoxOBD();
                                }
                                break;
                            case "AdaptivityOBDResetErr":
                                // Resetting OBD errors only sets ABIL_DIAG_MASK, and only with
                                // VK_MASK set and STATO_COM not 0; otherwise txt_358 is shown.
                                if (Dispaccio.Instance.ViewModelOneInstance.VK_MASK.ValueBool == true && SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_COM.Value) != 0)
                                {
                                    Dispaccio.Instance.ViewModelOneInstance.ABIL_DIAG_MASK.ValueBool = true;
                                }
                                else
                                {
                                    this.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_358"), true);
                                }
                                break;
                            case "DeleteAdatMapIstoERis":
                                this.UpdateMSGShow();
                                Dispaccio.Instance.ViewModelOneInstance.AdaptMapRis.EraseMap();
                                Dispaccio.Instance.ViewModelOneInstance.AdaptMapIsto.EraseMap();
                                break;
                            case "AdaptivityOBDEraseSelective":
                                {
                                    string retMessage = string.Empty;
                                    // The text depends on OBDSELECTERRORBUTTON. LATENCYERROR and
                                    // FIRSTCYLINDERERROR share txt_361, and an unlisted value
                                    // leaves the text empty. This block only shows text; it writes
                                    // nothing.
                                    int numLatencyError = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.OBDSELECTERRORBUTTON.Value);

                                    switch (numLatencyError)
                                    {
                                        case (int)EnumErrorOBDType.LATENCYERROR:
                                            retMessage = Dispaccio.Instance.GetTranslation("txt_361");
                                            break;
                                        case (int)EnumErrorOBDType.ADVANCEERROR:
                                            retMessage = Dispaccio.Instance.GetTranslation("txt_362");
                                            break;
                                        case (int)EnumErrorOBDType.FIRSTCYLINDERERROR:
                                            retMessage = Dispaccio.Instance.GetTranslation("txt_361");
                                            break;
                                        case (int)EnumErrorOBDType.DIAGNOSTICERROR:
                                            retMessage = Dispaccio.Instance.GetTranslation("txt_363");
                                            break;
                                        case (int)EnumErrorOBDType.OTHERERROR:
                                            retMessage = Dispaccio.Instance.GetTranslation("txt_364");
                                            break;
                                        case (int)EnumErrorOBDType.CRITICALOVERHEATINGERROR:
                                            retMessage = Dispaccio.Instance.GetTranslation("txt_365");
                                            break;
                                    }

                                    // For OTHERERROR and CRITICALOVERHEATINGERROR, the first
                                    // NUMLATENCYERROR entries of LISTALATENCYERROR are added, one
                                    // decoded line per non-zero ID. Three entries with IDs 0, 5
                                    // and 7 give two lines.
                                    if (numLatencyError == (int)EnumErrorOBDType.OTHERERROR || numLatencyError == (int)EnumErrorOBDType.CRITICALOVERHEATINGERROR)
                                    {
                                        retMessage += ":" + Environment.NewLine;

                                        int numListOfError = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.NUMLATENCYERROR.Value);

                                        for (int i = 0; i < numListOfError; i++)
                                        {
                                            int errorID = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("LISTALATENCYERROR_" + i.ToString("00")).Value);
                                            if (errorID > 0)
                                                retMessage += sharedCommon.DecodDTSData(errorID) + Environment.NewLine;
                                        }
                                    }

                                    this.AlertMSGShow(retMessage, true);
                                }
                                break;
                            case "MapsLinearizeTinjVisible":
                                if (RequestConfirmMSGShow(Dispaccio.Instance.GetTranslation("txt_086")))
                                {
                                    // Linearizing the visible part uses the map whose Type matches
                                    // CurrentMapType and calls LinearizeTinjVisible on its view
                                    // data.
                                    Map m = Dispaccio.Instance.Maps.FirstOrDefault(x =>
                                        x.Type == (int)Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus
                                            .CurrentMapType);
                                    Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByType(m.Type)
                                        .LinearizeTinjVisible();
                                }
                                break;
                            case "MapsLinearizeRPMVisible":
                                if (RequestConfirmMSGShow(Dispaccio.Instance.GetTranslation("par_001") + ": " + Dispaccio.Instance.GetTranslation("txt_086")))
                                {
                                    // The RPM variant calls LinearizeRPMAll on the view data of
                                    // the map matching CurrentMapType.
                                    Map m = Dispaccio.Instance.Maps.FirstOrDefault(x => x.Type == (int)Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.CurrentMapType);
                                    Dispaccio.Instance.ViewModelOneInstance.GetMapsDataByType(m.Type).LinearizeRPMAll();
                                }
                                break;
                        }
                    }
                    break;
                case "DEMO":
                    // DEMO stops communication and passes the command name to GoDemo. With no
                    // MotoreComunicazione nothing happens.
                    if (Dispaccio.Instance.MotoreComunicazione != null)
                    {
                        Dispaccio.Instance.MotoreComunicazione.ComunicationStop(true);
                        Dispaccio.Instance.MotoreComunicazione.GoDemo(command);
                    }
                    break;
            }


        }
    }
}
