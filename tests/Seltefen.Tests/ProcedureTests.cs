/*
 * Tests of the procedures the program's commands run (Shared.Procedures.cs), against the simulated
 * unit: the program's part (buttons, confirmations) is played as CommonUseWin plays it, and the
 * engine's reactions the simulated unit lacks (the supply following the switch, injection times
 * following the offsets) by a small behaviour around it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Seltefen.Common;
using Seltefen.Models;
using Seltefen.Models.Rt;
using Seltefen.Priv;
using UnitSimulator;
using Xunit;

namespace Seltefen.Tests
{
    [Collection("Dispaccio")]
    public class ProcedureTests : SimulatedUnitTests
    {
        /// <summary>
        /// Installed as the program's bridge in the constructor, so every procedure reports to it.
        /// Dispose puts null back after the base cleanup.
        /// </summary>
        private readonly Recorder ui = new Recorder();
        private readonly Shared shared = new Shared();

        public ProcedureTests()
        {
            d.CommonUseIntance = ui;
        }

        public override void Dispose()
        {
            base.Dispose();
            d.CommonUseIntance = null;
        }

        private rtApplicationStatus Status => d.ViewModelOneInstance.ApplicationStatus;

        /// <summary>
        /// Reads a value straight from the simulated unit, without the program's model.
        /// </summary>
        private int Unit(string name) => Convert.ToInt32(sim.GetValue(name));

        private string Text(string code) => d.GetTranslation(code);

        /// <summary>The procedures wait on the unit for longer than the other tests.</summary>
        private static bool Eventually(Func<bool> condition) => TestEnv.Eventually(condition, 15000);

        /// <summary>The program's bridge, recording progress, refreshes and unlock requests.</summary>
        private class Recorder : TestCommonUse
        {
            /// <summary>
            /// Fields written by the overrides below, which the tests read after each procedure.
            /// </summary>
            public int ProgressMax;
            public readonly List<int> Progress = new List<int>();
            public bool Closable;
            public int Refreshes;
            public string Code, Codes;
            public EnumUserLevel? ToGo;
            /// <summary>What the user types in the password window; the dialogs opened; the tries each password window offered.</summary>
            public string Password;
            public readonly List<string> Dialogs = new List<string>();
            public readonly List<int> Tries = new List<int>();

            public override void MessageProgressShow(string text, bool closeButton, int progMax)
            {
                // A new progress window starts its list of steps afresh.
                ProgressMax = progMax;
                Progress.Clear();
                Closable = closeButton;
            }

            public override void MessageProgressUpdate(string text, bool closeButton, int progVal)
            {
                Progress.Add(progVal);
                Closable = closeButton;
            }

            /// <summary>The password window as FUNC VerPsw plays it.</summary>
            public override void OpenFormDialog(string formName)
            {
                // Every dialog is recorded. For the password window, the remaining tries are noted
                // and passwordOK is set from the typed Password, on the dispatcher TestEnv.D.
                Dialogs.Add(formName);
                if (formName != "PasswordVerification")
                    return;
                Tries.Add(TestEnv.D.passwordTry);
                TestEnv.D.passwordOK = TestEnv.D.PasswordECUVerifyAccess(Password);
            }
            /// <summary>
            /// Counts main-window refreshes, such as the one a level change triggers.
            /// </summary>
            public override void RefreshMainWindow(bool forced) => Refreshes++;

            /// <summary>
            /// Records the unlock request in place of showing it: the code, the codes offered and
            /// the level asked for.
            /// </summary>
            public override void UnlokCode(string c, string v, EnumUserLevel toGo)
            {
                Code = c;
                Codes = v;
                ToGo = toGo;
            }
        }

        /// <summary>What the engine and the car do around the simulated unit, run until disposed.</summary>
        private sealed class Behaviour : IDisposable
        {
            /// <summary>
            /// Volatile, so that the stop set by Dispose is seen by the loop thread.
            /// </summary>
            private volatile bool stop;
            private readonly Thread thread;

            public Behaviour(Action step)
            {
                // Runs step every 20 ms until stopped. As a background thread, it does not keep
                // the process alive.
                thread = new Thread(() =>
                {
                    while (!stop)
                    {
                        step();
                        Thread.Sleep(20);
                    }
                }) { IsBackground = true };
                thread.Start();
            }

            public void Dispose()
            {
                stop = true;
                // Join makes sure no step runs after the using block, so assertions see settled
                // values.
                thread.Join();
            }
        }

        [Fact]
        public void ForcedSwitchGoesToGasAndBackAndTheOfflineSwitchChangesTheModel()
        {
            // The supply follows the switch command, as the engine would do when it changes fuel.
            using (new Behaviour(() => sim.SetValue("STATO_ALIM", sim.GetValue("STATO_COM"))))
            {
                Assert.True(engine.Connetti(Port));
                Status.IsSwitchingAlim = true;

                // From petrol, the switch sends 3 and waits until the supply reports it, then
                // clears IsSwitchingAlim. The second call goes back to 0.
                shared.SwitchAlim();
                Assert.Equal(3, Unit("STATO_COM"));
                Assert.Equal(3, d.ViewModelOneInstance.STATO_ALIM.ValueDouble);
                Assert.False(Status.IsSwitchingAlim);

                shared.SwitchAlim();
                Assert.Equal(0, Unit("STATO_COM"));
                Assert.Equal(0, d.ViewModelOneInstance.STATO_ALIM.ValueDouble);
            }
            Assert.Empty(ui.Alerts);

            // Offline, the switch changes only the model; the unit keeps 0.
            TestEnv.Offline();
            shared.SwitchAlimOffLine();
            Assert.Equal(3, d.ViewModelOneInstance.STATO_COM.ValueDouble);
            Assert.Equal(3, d.ViewModelOneInstance.STATO_ALIM.ValueDouble);
            Assert.Equal(0, Unit("STATO_COM"));
        }

        [Fact]
        public void LevellingEvensTheCylindersOrPutsTheOffsetsBack()
        {
            int[] basis = { 3000, 3100, 2900, 3000 };
            sim.SetValue("STATO_COM", 3);
            sim.SetValue("STATO_ALIM", 3);
            using (new Behaviour(() =>
            {
                for (int i = 0; i < 4; i++)
                    sim.SetValue("TEMPOINIETTATA_" + i, basis[i] - Unit("INJ_OFFSET_N" + i));
            }))
            {
                Assert.True(engine.Connetti(Port));
                shared.LivellamentoAutomatico();
            }
            Assert.Equal(new[] { 0, 100, -100, 0 }, Enumerable.Range(0, 4).Select(i => Unit("INJ_OFFSET_N" + i)));
            Assert.Equal(Text("txt_852"), ui.Alerts.Last());
            // The progress window allows LevellingRounds steps and can be closed at the end.
            Assert.Equal(Shared.LevellingRounds, ui.ProgressMax);
            Assert.True(ui.Closable);

            // The engine leaves gas once the offsets move: the offsets go back to what they were.
            for (int i = 0; i < 4; i++)
                sim.SetValue("INJ_OFFSET_N" + i, 10 * (i + 1));
            using (new Behaviour(() =>
            {
                for (int i = 0; i < 4; i++)
                    sim.SetValue("TEMPOINIETTATA_" + i, basis[i]);
                if (Unit("INJ_OFFSET_N1") != 20)
                    sim.SetValue("STATO_ALIM", 0);
            }))
            {
                shared.LivellamentoAutomatico();
            }
            Assert.Equal(new[] { 10, 20, 30, 40 }, Enumerable.Range(0, 4).Select(i => Unit("INJ_OFFSET_N" + i)));
            Assert.Equal(40, Status.INJ_OFFSET_N3_BK);
            Assert.Equal(Text("txt_199"), ui.Alerts.Last());
            Assert.True(ui.Closable);
        }

        [Fact]
        public void InjectionSequenceIsAdvancedAndPutBack()
        {
            int[] acquired = { 0, 2, 3, 1 };
            for (int i = 0; i < 4; i++)
                sim.SetValue("NUMSEQINJG" + i, acquired[i]);
            Assert.True(engine.Connetti(Port));

            // Advancing by 1 moves the values one place left and the first to the end: {0,2,3,1}
            // becomes {2,3,1,0}. DoFuelRipristina sets them to 0 to 3 again.
            Assert.True(shared.AnticipaSequenza(1));
            Assert.Equal(new[] { 2, 3, 1, 0 }, Enumerable.Range(0, 4).Select(i => Unit("NUMSEQINJG" + i)));

            shared.DoFuelRipristina();
            Assert.Equal(new[] { 0, 1, 2, 3 }, Enumerable.Range(0, 4).Select(i => Unit("NUMSEQINJG" + i)));
            Assert.Empty(ui.Alerts);

            // An acquisition that gave no sequence (a cylinder twice) is not advanced.
            sim.SetValue("NUMSEQINJG1", 0);
            // With 0 appearing twice, the call returns false and the unit's values stay as they
            // were.
            Assert.False(shared.AnticipaSequenza(1));
            Assert.Equal(new[] { 0, 0, 2, 3 }, Enumerable.Range(0, 4).Select(i => Unit("NUMSEQINJG" + i)));
        }

        [Fact]
        public void InstallerDataRecordsTheWriteInAFreeOrTheOldestSlot()
        {
            // Slot 3 (type 255) is the only free slot; dates rise by 10000 for each slot, so slot
            // 0 is the oldest.
            int[] types = { 3, 1, 1, 255, 1, 1 };
            for (int i = 0; i < 6; i++)
            {
                sim.SetValue("DATIINST_TYPE_0" + i, types[i]);
                sim.SetValue("DATIINST_DATE_0" + i, 20200101 + 10000 * i);
            }
            Assert.True(engine.Connetti(Port));
            // Today in the same yyyymmdd integer form as the slots' dates.
            int today = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;

            // As FUNC InfoEnablePsw: the lock password and the record go in one batch.
            d.Plist.Add("PWDBLOCCOECU_ABIL", 1);
            shared.WriteInstallerData(EnumECUCfgOperationType.WRITE, false);
            d.Plist.Execute();
            Assert.True(Eventually(() => Unit("DATIINST_TYPE_03") == 1 && Unit("PWDBLOCCOECU_ABIL") == 1
                && d.ViewModelOneInstance.GetParametroByName("DATIINST_TYPE_03").ValueDouble == 1));
            Assert.Equal(today, Unit("DATIINST_DATE_03"));
            // The PC field holds the machine's UID from character 24 on.
            Assert.Equal(d.UID_PC.Substring(24), sim.GetValue("DATIINST_PC_03"));

            // No slot free: the oldest record that is not a production one gives way.
            shared.WriteInstallerData(EnumECUCfgOperationType.WRITE, true);
            Assert.Equal(today, Unit("DATIINST_DATE_01"));
            Assert.Equal(20200101, Unit("DATIINST_DATE_00"));

            // While IsSkippingInstallerData is set, nothing is written, and slot 2 keeps its date.
            Status.IsSkippingInstallerData = true;
            shared.WriteInstallerData(EnumECUCfgOperationType.WRITE, true);
            Status.IsSkippingInstallerData = false;
            Assert.Equal(20220101, Unit("DATIINST_DATE_02"));
        }

        [Fact]
        public void UserLevelButtonStepsThroughTheLevelsAskingForUnlockCodes()
        {
            rtApplicationStatus st = Status;
            st.UserLevel = EnumUserLevel.Standard;
            try
            {
                // Expert is not yet available, so the level stays Standard and an unlock code is
                // asked for, using the PC's UID.
                shared.ChangeUserLevel(EnumChangeUserLevelSWOrigin.CORE);
                Assert.Equal(EnumUserLevel.Expert, ui.ToGo);
                Assert.Equal("#4826#", ui.Codes);
                Assert.Equal(d.UID_PC, ui.Code);
                Assert.Equal(EnumUserLevel.Standard, st.UserLevel);

                st.UserLevelExpertAvail = true;
                // Once Expert is available, the button moves to Expert at once and refreshes the
                // main window once.
                shared.ChangeUserLevel(EnumChangeUserLevelSWOrigin.CORE);
                Assert.Equal(EnumUserLevel.Expert, st.UserLevel);
                Assert.Equal(1, ui.Refreshes);

                shared.ChangeUserLevel(EnumChangeUserLevelSWOrigin.CORE);
                Assert.Equal(EnumUserLevel.SuperExpert, ui.ToGo);
                Assert.Equal("#9137#", ui.Codes);

                st.UserLevel = EnumUserLevel.SuperExpert;
                // From SuperExpert the button wraps back to Standard; NoPassword does not move.
                shared.ChangeUserLevel(EnumChangeUserLevelSWOrigin.CORE);
                Assert.Equal(EnumUserLevel.Standard, st.UserLevel);

                st.UserLevel = EnumUserLevel.NoPassword;
                shared.ChangeUserLevel(EnumChangeUserLevelSWOrigin.CORE);
                Assert.Equal(EnumUserLevel.NoPassword, st.UserLevel);
            }
            finally
            {
                st.UserLevel = EnumUserLevel.Standard;
                st.UserLevelExpertAvail = false;
            }
        }

        [Fact]
        public void FirmwareIsWrittenWithProgressAndTheNewCodeRead()
        {
            Firmware fw = d.FirmwarerList[0];
            // Only the first 12 characters of the data set's code change, so the unit reports a
            // firmware that the program holds as missing.
            string old = "010401012026" + fw.CodFirmware.Substring(12);
            Assert.True(engine.Connetti(Port));
            sim.ReportFirmware(old);
            // The connection is refused, and the update becomes Mandatory.
            Assert.False(engine.Connetti(Port));
            rtFirmwareManager fm = d.ViewModelOneInstance.FirmManager;
            Assert.True(fm.FirmwareMissed);
            Assert.Equal(EnumFirmwareUpdateType.Mandatory, fm.UpdateFirmwareType);
            Assert.Equal(Text("txt_018"), Status.ConnectionStatusString);

            // A failing write shows txt_859, leaves the read code as it was and clears
            // IsUpdatingFirmware.
            sim.Result = 1;
            shared.WriteFirmware();
            Assert.Equal(Text("txt_859"), ui.Alerts.Last());
            Assert.Equal(old, fm.FirmwareReadCode.Substring(0, old.Length));
            Assert.False(fm.IsUpdatingFirmware);

            sim.Result = 0;
            shared.WriteFirmware();
            Assert.Equal(Text("txt_858"), ui.Alerts.Last());
            Assert.StartsWith(fw.CodFirmware, fm.FirmwareReadCode);
            Assert.Same(fw, fm.FirmwareInUse);
            Assert.False(fm.FirmwareMissed);
            Assert.Equal(EnumWorkingMode.ONLINE, Status.SwWorkingMode);
            Assert.Equal(6, ui.ProgressMax);
            // A successful write reports steps 1 to 6 out of 6 and ends at 100, with the same
            // Firmware instance in use and the program online.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, ui.Progress);
            Assert.True(ui.Closable);
            Assert.Equal(100m, fm.PBValue);
        }

        [Fact]
        public void AutotuneRunsItsStepsToTheEndOrStopsWhenCancelled()
        {
            sim.SetValue("RPM", 800);
            sim.SetValue("ENUM_LAMBD_MASK", 1);
            for (int i = 0; i < 4; i++)
                sim.SetValue("TEMPOINIETTATA_" + i, 3000);
            rtApplicationStatus st = Status;
            ParametroEx step;
            using (new Behaviour(() =>
            {
                if (Unit("STATO_ALIM") == 3 && Unit("TEMPOINIETTATAGAS") != 4000)
                {
                    for (int i = 0; i < 4; i++)
                        sim.SetValue("TEMPOINIETTATA_" + i, 3300);
                    sim.SetValue("TEMPOINIETTATAGAS", 4000);
                }
            }))
            {
                Assert.True(engine.Connetti(Port));
                step = d.ViewModelOneInstance.AUTOTUNESTEP;
                st.TUNEMEMOCIL = 4;
                st.TUNEMEMORPM = 1;
                st.TUNEMEMOINJ = 2;
                st.TUNEMEMOMOTOR = 1;
                st.TUNEMEMOLEVEL = 1;
                // Autotune blocks while it waits for the user, so it runs on its own thread and
                // the test plays the user by writing step values and flags.
                Thread run = new Thread(shared.Autotune) { IsBackground = true };
                run.Start();

                // The user, as FUNC AutotuneOK, AutotuneType1 and the engine's speed ask.
                Assert.True(Eventually(() => (int)step.Value == 200));
                // Lambda is disabled during the run and enabled again at the end, and again after
                // a cancel.
                Assert.Equal(0, Unit("ENUM_LAMBD_MASK"));
                st.TUNEMEMOCIL_sel = st.TUNEMEMORPM_sel = true;
                step.Value = 400;
                st.TUNEMEMOINJ_sel = true;
                step.Value = 500;
                st.TUNEMEMOMOTOR_sel = true;
                step.Value = 600;
                st.TUNEMEMOLEVEL_sel = true;
                step.Value = 700;
                sim.SetValue("RPM", 1700);
                for (int i = 0; i < 4; i++)
                    sim.SetValue("TEMPOINIETTATA_" + i, 5000);
                // At 1700 rpm and 5000 µs the procedure reports step 701 with the petrol time it
                // took.
                Assert.True(Eventually(() => (int)step.Value == 701 && st.TUNE_tempTINJBENZ == 5000));
                st.TUNEMEMOFONDOSCALATINJBENZ = st.TUNE_tempTINJBENZ;
                step.Value = 800;
                sim.SetValue("RPM", 800);
                for (int i = 0; i < 4; i++)
                    sim.SetValue("TEMPOINIETTATA_" + i, 3000);
                Assert.True(Eventually(() => (int)step.Value == 1301));
                st.TUNEOK = true;
                Assert.True(Eventually(() => (int)step.Value == 1500));
                st.TUNEADATSELECT = 1;
                Assert.True(Eventually(() => (int)step.Value == 1601));
                st.TUNEGONEXT = true;
                // The join is bounded, so a procedure that hangs fails the test instead of
                // blocking it.
                Assert.True(run.Join(15000));
            }
            Assert.Equal(0, (int)step.Value);
            Assert.Equal(Text("txt_864"), ui.Alerts.Last());
            // The choices go to the unit in order: 4 cylinders, RPM 1, injector 2, turbo 1, level
            // sensor 1. VALVETRONI_MASK was not set and is written as 0.
            Assert.Equal(new[] { 4, 1, 2, 1, 0, 1 }, new[] { "N_CIL", "FILO_RPM_MASK", "ID_TIPO_INJ", "ABILTURBO_MASK", "VALVETRONI_MASK", "TIPO_SENS_LEVEL" }.Select(Unit));
            Assert.Equal(3000, st.TUNETBENZ);
            Assert.Equal(5000, st.TUNEMEMOFONDOSCALATINJBENZ);
            Assert.Equal(3300, st.TUNETGAS);
            Assert.Equal(4000, st.TUNETGASCIL);
            Assert.Equal(4400, st.TUNETGASTARAT);
            Assert.Equal(4400, d.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.Val);
            Assert.Equal(1, Unit("ENUM_LAMBD_MASK"));
            Assert.Equal(0, Unit("OBD_MASK"));
            Assert.Contains("TGASTARAT:4400", File.ReadAllText(d.Folders.FolderTune + "\\Tune0.txt"));

            // A second run cancelled at step 200 ends at step 0 with txt_863.
            Thread again = new Thread(shared.Autotune) { IsBackground = true };
            again.Start();
            Assert.True(Eventually(() => (int)step.Value == 200));
            st.TUNECANCELLED = true;
            Assert.True(again.Join(5000));
            Assert.Equal(0, (int)step.Value);
            Assert.Equal(Text("txt_863"), ui.Alerts.Last());
            Assert.Equal(1, Unit("ENUM_LAMBD_MASK"));
        }

        [Fact]
        public void ObdChannelIsSetUpAndTheEnableMaskReadBack()
        {
            sim.SetValue("OBD_NUM_ECU", 1);
            Assert.True(engine.Connetti(Port));

            // The channel is set up for the one ECU present, and #1 in the message becomes that
            // count.
            shared.InizializzaCanaleOBD();
            Assert.Equal(1, Unit("OBD_MASK"));
            Assert.Equal(Text("txt_861").Replace("#1", "1"), ui.Alerts.Last());
            Assert.True(ui.Closable);
            // Setting up requests short-term fuel trim (0x06) in one of the 16 request slots; PID
            // 03 is both fixed and selected.
            Assert.True(Eventually(() => shared.OBDPIDIndex((byte)EnumOBDPIDDecodeType.SHORT_TERM_FUEL_TRIM_BANK1) >= 0
                && Enumerable.Range(0, 16).Any(i => Unit("TABPIDREQOBD_" + i.ToString("X2")) == 0x06)));
            Assert.True(d.PidParameterList.Where(x => x.PID == "03").All(x => x.FixedSelection && x.IsSelected));
        }

        [Fact]
        public void LockedUnitIsOpenedOnlyWithItsPassword()
        {
            sim.SetValue("PWDBLOCCOECU_ABIL", 1);
            // The lock password is written to the unit one character per byte.
            for (int i = 0; i < 8; i++)
                sim.SetValue("PWDBLOCCOECU_P" + i, (byte)"Gas-2026"[i]);

            ui.Password = "Gas-2025";
            // A wrong password refuses the connection after one password window. No locked value
            // is read into the model, and no mask is read.
            Assert.False(engine.Connetti(Port));
            Assert.Equal(new[] { "PasswordVerification" }, ui.Dialogs);
            Assert.Equal(EnumWorkingMode.OFF_LINE, Status.SwWorkingMode);
            engine.ComunicationStop(true);
            Assert.Equal(Text("txt_psw_wrong"), Status.ConnectionStatusString);
            Assert.Equal(0, d.ViewModelOneInstance.GetParametroByName("PWDBLOCCOECU_P0").ValueDouble);
            Assert.Null(d.ViewModelOneInstance.FirmManager.MaskRead);

            // The tries used up at one connection are all given again at the next.
            d.passwordTry = 0;
            ui.Password = "Gas-2026";
            Assert.True(engine.Connetti(Port));
            Assert.True(d.passwordOK);
            Assert.Equal(new[] { 3, 3 }, ui.Tries);
            Assert.Equal(EnumWorkingMode.ONLINE, Status.SwWorkingMode);
        }

        [Fact]
        public void PressureCalibrationTakesTwoReadingsAndWritesTheLine()
        {
            sim.SetValue("PRES_MAP", 800);
            Assert.True(engine.Connetti(Port));
            ViewModelOne vm = d.ViewModelOneInstance;

            // As FUNC rtMAPADCLow, rtMAPADCHigh and rtMAPWrite, each reading once the unit's value shows.
            vm.rtMAP_pressureSensor.ADCLow = Convert.ToInt32(vm.PRES_MAP.Value);
            sim.SetValue("PRES_MAP", 3000);
            Assert.True(Eventually(() => vm.PRES_MAP.ValueDouble == 3000));
            vm.rtMAP_pressureSensor.ADCHigh = Convert.ToInt32(vm.PRES_MAP.Value);
            vm.rtMAP_pressureSensor.CalculateMQ();
            vm.PRESMAPM.UpdateValue(vm.rtMAP_pressureSensor.M);
            vm.PRESMAPQ.UpdateValue(vm.rtMAP_pressureSensor.Q);

            // Sensor 0 of the data set: 200 and 1000 mbar at the two readings.
            Assert.True(Eventually(() => Unit("PRESMAPM") == 364 && Unit("PRESMAPQ") == -91));
        }

        [Fact]
        public void StoppedPollingLeavesTheValuesUntilStartedAgain()
        {
            Assert.True(engine.Connetti(Port));
            Parametro map = d.ViewModelOneInstance.PRES_MAP;

            engine.StopPollingProcess(false);
            // The pause lets a read already in flight finish before the unit's value changes.
            Thread.Sleep(300);
            sim.SetValue("PRES_MAP", 1234);
            Thread.Sleep(1000);
            // With polling stopped, the model keeps 0; restarting polling brings in 1234.
            Assert.Equal(0, map.ValueDouble);

            engine.StartPollingProcess(true);
            Assert.True(Eventually(() => map.ValueDouble == 1234));
        }

        [Fact]
        public void ObdTesterAndFreezeGridShowTheCarsAnswers()
        {
            // Bit 7 of byte A is PID 01 and bit 3 is PID 05; bit 4 of byte B is PID 0C, so 0x88
            // and 0x10 give 01, 05 and 0C.
            sim.SetValue("OBDPIDSUPP_00_A", 0x88);
            sim.SetValue("OBDPIDSUPP_00_B", 0x10);
            sim.SetValue("OBDVIN_01", "WVWZZZ1JZXW000001");
            sim.SetValue("TABPIDREQOBD_00", 0x0C);
            sim.SetValue("VALFRZOBD_00_A", 0x1A);
            sim.SetValue("VALFRZOBD_00_B", 0xF8);
            Assert.True(engine.Connetti(Port));
            ViewModelOne vm = d.ViewModelOneInstance;

            Assert.Equal(new[] { "01", "05", "0C" }, d.PidSupportedList);
            Assert.Equal(3, vm.PidParameterData.DataXGrid.Count);
            Assert.Equal("WVWZZZ1JZXW000001", Status.OBDVIN_01);
            Assert.Equal(string.Empty, Status.OBDVIN_02);
            // Row "12" is PID 0x0C in decimal. (0x1A*256 + 0xF8)/4 = 6904/4 = 1726; with 0x0D in
            // byte A, it is 3576/4 = 894.
            Assert.Equal("1726 rpm", vm.FreezeDataGrid.DataXGrid.Cast<System.Data.DataRowView>().Single(x => x[0].ToString() == "12")[2]);

            // Grids on screen, as BindingsSetLoopMessage marks their messages: later answers of the car show.
            foreach (string cod in vm.GetGridBindingParametersByGridClassName("FreezeDataGrid").Select(x => d.GetMessageParameter(x).CodMessage).Distinct())
                d.MessageList.Single(x => x.CodMessage == cod).LoopType = 2;
            sim.SetValue("VALFRZOBD_00_A", 0x0D);
            sim.SetValue("OBDVIN_02", "ABC");
            Assert.True(Eventually(() => "894 rpm".Equals(vm.FreezeDataGrid.DataXGrid.Cast<System.Data.DataRowView>().Single(x => x[0].ToString() == "12")[2]) && Status.OBDVIN_02 == "ABC"));
        }

        [Fact]
        public void InstallerGridHoldsTheUnitsSlotsAndFollowsAReset()
        {
            sim.SetValue("DATIINST_TYPE_01", 1);
            sim.SetValue("DATIINST_DATE_01", 20250314);
            sim.SetValue("DATIINST_PC_01", "ABCD1234");
            Assert.True(engine.Connetti(Port));
            InstallerDataGrid grid = d.ViewModelOneInstance.InstallerDataGrid;
            int changes = 0;
            grid.PropertyChanged += (s, e) => changes++;

            System.Data.DataView v = grid.DataXGrid;
            Assert.Equal(Shared.InstallerSlots, v.Count);
            // Slot 1 shows its raw type, date and PC together with their decoded forms; an empty
            // slot shows an empty type text.
            Assert.Equal(new object[] { "1", "1", "20250314", "WRITE", new DateTime(2025, 3, 14).ToShortDateString(), "ABCD1234" }, v[1].Row.ItemArray);
            Assert.Equal(string.Empty, v[0][3]);

            // As FUNC InfoInstallerReset#1.
            d.Plist.Add("DATIINST_TYPE_01", 255);
            d.Plist.Execute();
            Assert.True(Eventually(() => changes > 0 && grid.DataXGrid[1][3].ToString() == string.Empty));
            Assert.Equal(255, Unit("DATIINST_TYPE_01"));
        }

        [Fact]
        public void ProceduresWithoutAUnitSayItAndLeaveTheModel()
        {
            // The flag is set so that the assert below shows that the switch clears it even
            // without a unit.
            Status.IsSwitchingAlim = true;
            Action[] procedures = { shared.SwitchAlim, shared.LivellamentoAutomatico, shared.WriteFirmware, shared.InizializzaCanaleOBD, shared.Autotune };
            foreach (Action procedure in procedures)
                procedure();

            // With no unit, each procedure shows txt_004 exactly once and leaves the model's
            // values unchanged.
            Assert.Equal(Enumerable.Repeat(Text("txt_004"), procedures.Length), ui.Alerts);
            Assert.False(Status.IsSwitchingAlim);
            Assert.Equal(0, d.ViewModelOneInstance.OBD_MASK.ValueDouble);
            Assert.Equal(0, (int)d.ViewModelOneInstance.AUTOTUNESTEP.Value);
            Assert.False(d.ViewModelOneInstance.FirmManager.IsUpdatingFirmware);
        }
    }
}
