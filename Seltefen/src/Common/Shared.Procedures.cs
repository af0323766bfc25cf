/*
 * The procedures the program's commands run, mostly on worker threads (FUNC=#=... in CommonUseWin):
 * the fuel switch, the automatic levelling of the gas injectors, the injection sequence, the
 * installer data, the user level, the firmware update, the OBD channel and the automatic
 * calibration (Autotune). They reach the unit through the communication engine and the write batch,
 * and the user through CommonUse.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Seltefen.Models;
using Seltefen.Models.Rt;
using Seltefen.Priv;

namespace Seltefen.Common
{
    public partial class Shared
    {
        #region fuel switch

        /// <summary>Milliseconds the unit has to carry out a fuel switch.</summary>
        public const int SwitchTimeoutMs = 10000;

        /// <summary>
        /// Forced switch (FUNC SWITCHGASFORCED, online): writes the other fuel into the switch state
        /// STATO_COM (0 petrol, 3 gas; a switch in progress goes back to petrol) and waits until the
        /// unit's supply state STATO_ALIM follows; txt_850 when it does not within SwitchTimeoutMs.
        /// </summary>
        // A forced switch writes the switch state directly, where SWITCHGAS asks the unit through FORCE_SWIT_MASK.
        public void SwitchAlim()
        {
            Dispaccio d = Dispaccio.Instance;
            try
            {
                if (!ProcedureUnit.Online)
                {
                    ProcedureUnit.Alert("txt_004");
                    return;
                }
                int target = ProcedureUnit.Int("STATO_COM") == 0 ? 3 : 0;
                d.Plist.Add("STATO_COM", target);
                d.Plist.Execute(true, true);
                if (!ProcedureUnit.WaitFor(() => ProcedureUnit.Read("STATO_ALIM") == target, SwitchTimeoutMs))
                    ProcedureUnit.Alert("txt_850");
            }
            finally
            {
                d.ViewModelOneInstance.ApplicationStatus.IsSwitchingAlim = false;
            }
        }

        /// <summary>
        /// Switch without an engine running (offline, demo or the simulated unit): the switch state
        /// and the supply state both take the other fuel.
        /// </summary>
        public void SwitchAlimOffLine()
        {
            Dispaccio d = Dispaccio.Instance;
            int target = ProcedureUnit.Int("STATO_COM") == 0 ? 3 : 0;
            d.Plist.Add("STATO_COM", target);
            d.Plist.Add("STATO_ALIM", target);
            d.Plist.Execute(false, true);
            d.ViewModelOneInstance.ApplicationStatus.IsSwitchingAlim = false;
        }

        #endregion

        #region injectors and injection sequence

        /// <summary>Correction rounds of the automatic levelling.</summary>
        public const int LevellingRounds = 5;

        /// <summary>Milliseconds the engine is given to settle after the offsets change.</summary>
        public const int LevellingSettleMs = 2000;

        /// <summary>Largest difference from the mean, as a share of it, of a levelled cylinder.</summary>
        public const double LevellingTolerance = 0.02;

        /// <summary>
        /// Automatic levelling of the gas injectors (FUNC InjLivellamentoAutomatico, key on, running
        /// on gas). On gas the petrol ECU's injection time of a cylinder (TEMPOINIETTATA_n) above
        /// the mean of the cylinders says that its gas injector gives too little, below it too much:
        /// each round moves each cylinder's offset INJ_OFFSET_Nn by its difference from the mean and
        /// lets the engine settle, until every cylinder is within LevellingTolerance of the mean
        /// (txt_852). The offsets are kept first in INJ_OFFSET_Nn_BK and written back when the
        /// levelling does not succeed (txt_853) or the engine leaves gas (txt_199).
        /// </summary>
        // The petrol ECU's time of each cylinder on gas is the measure, the gas injector's offset the correction.
        public void LivellamentoAutomatico()
        {
            Dispaccio d = Dispaccio.Instance;
            ViewModelOne vm = d.ViewModelOneInstance;
            if (!ProcedureUnit.Online)
            {
                ProcedureUnit.Alert("txt_004");
                return;
            }
            List<int> cylinders = Enumerable.Range(0, ProcedureUnit.Int("N_CIL"))
                .Where(i => vm.GetParametroByName("TEMPOINIETTATA_" + i) != null && vm.GetParametroByName("INJ_OFFSET_N" + i) != null).ToList();
            ProcedureUnit.Read("INJ_OFFSET_N0");
            Dictionary<int, short> backup = cylinders.ToDictionary(i => i, i => (short)ProcedureUnit.Int("INJ_OFFSET_N" + i));
            foreach (KeyValuePair<int, short> b in backup)
                typeof(rtApplicationStatus).GetProperty("INJ_OFFSET_N" + b.Key + "_BK")?.SetValue(vm.ApplicationStatus, b.Value);

            d.CommonUseIntance?.MessageProgressShow(d.GetTranslation("txt_851"), false, LevellingRounds);
            for (int round = 0; ; round++)
            {
                if (!ProcedureUnit.Online || ProcedureUnit.Read("STATO_ALIM") != 3)
                {
                    RestoreOffsets(backup);
                    ProcedureUnit.End("txt_199", round);
                    return;
                }
                ProcedureUnit.Read("TEMPOINIETTATA_0");
                Dictionary<int, double> times = cylinders.ToDictionary(i => i, i => vm.GetParametroByName("TEMPOINIETTATA_" + i).ValueDouble);
                double mean = times.Values.DefaultIfEmpty(0).Average();
                if (times.Values.All(t => Math.Abs(t - mean) <= LevellingTolerance * mean))
                {
                    ProcedureUnit.End("txt_852", LevellingRounds);
                    return;
                }
                if (round == LevellingRounds)
                    break;
                foreach (KeyValuePair<int, double> t in times)
                {
                    Parametro offset = vm.GetParametroByName("INJ_OFFSET_N" + t.Key);
                    Parameter limits = offset.MessageParameter.Parameter;
                    int value = SELTEFENConvert.ToInt32(offset.Value) + (int)Math.Round(t.Value - mean);
                    d.Plist.Add(offset.ParameterName, Math.Min(limits.MaxValue ?? value, Math.Max(limits.MinValue ?? value, value)));
                }
                d.Plist.Execute(false, true);
                d.CommonUseIntance?.MessageProgressUpdate(d.GetTranslation("txt_851"), false, round + 1);
                Thread.Sleep(LevellingSettleMs);
            }
            RestoreOffsets(backup);
            ProcedureUnit.End("txt_853", LevellingRounds);
        }

        private static void RestoreOffsets(Dictionary<int, short> backup)
        {
            foreach (KeyValuePair<int, short> b in backup)
                Dispaccio.Instance.Plist.Add("INJ_OFFSET_N" + b.Key, b.Value);
            Dispaccio.Instance.Plist.Execute(false, true);
        }

        /// <summary>
        /// Advances the injection sequence the unit has just acquired (FUNC FuelAnticipa, after
        /// DIAG_DTC_SEQ): the gas injector of each cylinder takes the petrol signal of the cylinder
        /// phaseShift places later in the sequence, so it injects earlier. False when the unit holds
        /// no sequence of its cylinders (each one once in NUMSEQINJG0..) or does not take the new one.
        /// </summary>
        public bool AnticipaSequenza(int phaseShift)
        {
            Dispaccio d = Dispaccio.Instance;
            ViewModelOne vm = d.ViewModelOneInstance;
            ProcedureUnit.Read("NUMSEQINJG0");
            List<string> names = Enumerable.Range(0, ProcedureUnit.Int("N_CIL")).Select(i => "NUMSEQINJG" + i).TakeWhile(x => vm.GetParametroByName(x) != null).ToList();
            List<int> acquired = names.Select(ProcedureUnit.Int).ToList();
            int n = names.Count;
            if (n == 0 || !acquired.OrderBy(x => x).SequenceEqual(Enumerable.Range(0, n)))
                return false;
            List<int> advanced = Enumerable.Range(0, n).Select(i => acquired[((i + phaseShift) % n + n) % n]).ToList();
            for (int i = 0; i < n; i++)
                d.Plist.Add(names[i], advanced[i]);
            d.Plist.Execute(false, true);
            return names.Select(ProcedureUnit.Int).SequenceEqual(advanced);
        }

        /// <summary>
        /// Puts the injection sequence back to the natural one (FUNC FuelRipristina): each cylinder's
        /// gas injector on its own petrol signal, NUMSEQINJGn = n, the sequence the calibration asks
        /// for; txt_112 when the unit does not take it.
        /// </summary>
        public void DoFuelRipristina()
        {
            Dispaccio d = Dispaccio.Instance;
            ViewModelOne vm = d.ViewModelOneInstance;
            List<int> cylinders = Enumerable.Range(0, ProcedureUnit.Int("N_CIL")).Where(i => vm.GetParametroByName("NUMSEQINJG" + i) != null).ToList();
            foreach (int i in cylinders)
                d.Plist.Add("NUMSEQINJG" + i, i);
            d.Plist.Execute(false, true);
            if (cylinders.Any(i => ProcedureUnit.Int("NUMSEQINJG" + i) != i))
                ProcedureUnit.Alert("txt_112");
        }

        #endregion

        #region installer data and user level

        /// <summary>Slots of the unit's installer data (DATIINST_TYPE_00..05).</summary>
        public const int InstallerSlots = 6;

        /// <summary>
        /// Records an operation on the unit's configuration in its installer data: the kind of
        /// operation (DATIINST_TYPE_0n), the date as yyyymmdd (DATIINST_DATE_0n) and the end of this
        /// PC's code (DATIINST_PC_0n), in the first free slot, else in the one with the oldest date
        /// that is not a production record. Nothing is recorded while the program writes for its own
        /// purposes (IsSkippingInstallerData). The record joins the write batch: with execute the
        /// batch is written now, else by the caller's Plist.Execute.
        /// </summary>
        // A record is the operation, its date and this PC; the kind 3 the program protects is the production record.
        public void WriteInstallerData(EnumECUCfgOperationType operation, bool execute)
        {
            Dispaccio d = Dispaccio.Instance;
            ViewModelOne vm = d.ViewModelOneInstance;
            if (!vm.ApplicationStatus.IsSkippingInstallerData)
            {
                List<int> slots = Enumerable.Range(0, InstallerSlots).Where(i => vm.GetParametroByName("DATIINST_TYPE_0" + i) != null).ToList();
                int slot = slots.Where(i => ProcedureUnit.Int("DATIINST_TYPE_0" + i) == 0 || ProcedureUnit.Int("DATIINST_TYPE_0" + i) == (int)EnumECUCfgOperationType.EMPTY)
                    .Concat(slots.Where(i => ProcedureUnit.Int("DATIINST_TYPE_0" + i) != (int)EnumECUCfgOperationType.FACTORY).OrderBy(i => ProcedureUnit.Int("DATIINST_DATE_0" + i)))
                    .DefaultIfEmpty(-1).First();
                if (slot >= 0)
                {
                    DateTime now = DateTime.Now;
                    d.Plist.Add("DATIINST_TYPE_0" + slot, operation);
                    d.Plist.Add("DATIINST_DATE_0" + slot, now.Year * 10000 + now.Month * 100 + now.Day);
                    d.Plist.Add("DATIINST_PC_0" + slot, d.UID_PC.Substring(d.UID_PC.Length - 8));
                    vm.ApplicationStatus.InstallerLastChangeWrite = now;
                }
            }
            if (execute)
                d.Plist.Execute(false, true);
        }

        /// <summary>
        /// The level button (FUNC UserLevelInc) steps Standard, Expert, SuperExpert and back to
        /// Standard, leaving out a level the distribution has no unlock codes for. A level not yet
        /// unlocked in this session goes through CommonUse.UnlokCode with the code to show (this
        /// PC's code, to quote when asking for an unlock code) and the codes the distribution accepts
        /// for it ('#'-separated); one unlocked before is taken at once. The other levels (read-only,
        /// production, ...) are not changed from here.
        /// </summary>
        // UserLevelInc steps a three-level button: past SuperExpert it goes back to Standard.
        public void ChangeUserLevel(EnumChangeUserLevelSWOrigin origin)
        {
            Dispaccio d = Dispaccio.Instance;
            rtApplicationStatus st = d.ViewModelOneInstance.ApplicationStatus;
            string expert = d.DistributionInUse.UnlockCodesExpert, superExpert = d.DistributionInUse.UnlockCodesSuperExpert;
            EnumUserLevel toGo;
            switch (st.UserLevel)
            {
                case EnumUserLevel.Standard:
                    toGo = !string.IsNullOrEmpty(expert) ? EnumUserLevel.Expert : !string.IsNullOrEmpty(superExpert) ? EnumUserLevel.SuperExpert : EnumUserLevel.Standard;
                    break;
                case EnumUserLevel.Expert:
                    toGo = !string.IsNullOrEmpty(superExpert) ? EnumUserLevel.SuperExpert : EnumUserLevel.Standard;
                    break;
                case EnumUserLevel.SuperExpert:
                    toGo = EnumUserLevel.Standard;
                    break;
                default:
                    return;
            }
            bool unlocked = toGo == EnumUserLevel.Standard || (toGo == EnumUserLevel.Expert ? st.UserLevelExpertAvail : st.UserLevelSuperExpertAvail);
            if (unlocked)
            {
                st.UserLevel = toGo;
                d.CommonUseIntance?.RefreshMainWindow(false);
            }
            else
            {
                d.CommonUseIntance?.UnlokCode(d.UID_PC, toGo == EnumUserLevel.Expert ? expert : superExpert, toGo);
            }
        }

        #endregion

        #region firmware update

        /// <summary>
        /// Writes the newest writable firmware of the unit's family (GetLastFirmwareToWrite) through
        /// the unit's bootloader: BOOT_START with the address (MemoryToWrite, hex) and the length of
        /// the image (FileData, hex) erases the area, BOOT_WRITE sends the image block by block (the
        /// last one filled with 0xFF), BOOT_END sends its XOR checksum and the unit starts it.
        /// Progress goes to MessageProgressShow/Update and to the firmware manager (PBValue,
        /// ProgressTradCode). The unit is then connected again, so that its new firmware code is
        /// read (txt_858). A refusal or a lost link stops the update (txt_859): the unit stays in
        /// its bootloader, to be written again.
        /// </summary>
        // Firmwares columns: FileData is the image in hex, MemoryToWrite its start address in hex.
        public void WriteFirmware()
        {
            Dispaccio d = Dispaccio.Instance;
            MotoreComunicazione engine = d.MotoreComunicazione;
            rtFirmwareManager fm = d.ViewModelOneInstance.FirmManager;
            Firmware fw = GetLastFirmwareToWrite();
            if (fw == null)
            {
                ProcedureUnit.Alert("txt_854");
                return;
            }
            if (engine == null || !engine.PortOpen())
            {
                ProcedureUnit.Alert("txt_004");
                return;
            }
            string port = engine.PortName;
            byte[] image = SELTEFENConvert.StringHexToArrByte(fw.FileData);
            uint address = Convert.ToUInt32(fw.MemoryToWrite, 16);
            Message start = d.MessageList.First(x => x.CodMessage == "BOOT_START");
            Message write = d.MessageList.First(x => x.CodMessage == "BOOT_WRITE");
            Message end = d.MessageList.First(x => x.CodMessage == "BOOT_END");
            MessageParameter block = write.MessageParameters.First(x => x.Parameter.Name == "BOOT_BLOCK");
            int blocks = (image.Length + block.Size - 1) / block.Size;
            int total = blocks + 2;

            fm.FirmwareUpdateFrom = fm.FirmwareInUse;
            fm.IsUpdatingFirmware = true;
            engine.ComunicationStop(false);
            d.ViewModelOneInstance.ApplicationStatus.SwWorkingMode = EnumWorkingMode.FLASH_MEMORY;
            bool ok;
            try
            {
                FirmwareProgress("txt_855", 0, total);
                ok = BootSend(start, buf =>
                {
                    Field(start, "BOOT_ADDRESS").Encode(buf, address);
                    Field(start, "BOOT_LENGTH").Encode(buf, image.Length);
                });
                for (int i = 0; ok && i < blocks; i++)
                {
                    FirmwareProgress("txt_856", i + 1, total);
                    int offset = i * block.Size;
                    ok = BootSend(write, buf =>
                    {
                        Field(write, "BOOT_BLOCK_ADDRESS").Encode(buf, address + (uint)offset);
                        for (int n = 0; n < block.Size; n++)
                            buf[block.Position + n] = offset + n < image.Length ? image[offset + n] : (byte)0xFF;
                    });
                }
                if (ok)
                {
                    FirmwareProgress("txt_857", total - 1, total);
                    ok = BootSend(end, buf => Field(end, "BOOT_CHECKSUM").Encode(buf, SELTEFENConvert.MakeCkSumXor(image)));
                }
            }
            finally
            {
                fm.IsUpdatingFirmware = false;
            }
            if (ok && engine.Connetti(port))
            {
                FirmwareProgress("txt_858", total, total, true);
            }
            else
            {
                d.ViewModelOneInstance.ApplicationStatus.SwWorkingMode = EnumWorkingMode.NotWorking;
                FirmwareProgress("txt_859", (int)(fm.PBValue * total / 100), total, true);
            }
        }

        private static MessageParameter Field(Message m, string parameterName)
        {
            return m.MessageParameters.First(x => x.Parameter.Name == parameterName);
        }

        /// <summary>Sends a bootloader command with the data fill writes into its block; true when the unit carries it out.</summary>
        private static bool BootSend(Message m, Action<byte[]> fill)
        {
            byte[] buf = new byte[Math.Max(m.LastRead.Length, ComunicationBase.DataLength(m))];
            fill(buf);
            m.LastRead = buf;
            return Dispaccio.Instance.MotoreComunicazione.ExecuteLockingMessage(m.CodMessage, false, true) == EnumErrEsitoCmd.ESITO_OK;
        }

        /// <summary>The update's progress on the firmware manager and in the progress window; end closes the progress with the outcome.</summary>
        private static void FirmwareProgress(string code, int value, int total, bool end = false)
        {
            Dispaccio d = Dispaccio.Instance;
            rtFirmwareManager fm = d.ViewModelOneInstance.FirmManager;
            fm.ProgressTradCode = code;
            fm.PBValue = 100m * value / total;
            if (end)
                ProcedureUnit.End(code, value);
            else if (value == 0)
                d.CommonUseIntance?.MessageProgressShow(d.GetTranslation(code), false, total);
            else
                d.CommonUseIntance?.MessageProgressUpdate(d.GetTranslation(code), false, value);
        }

        #endregion

        #region OBD

        /// <summary>Milliseconds the unit has to find the car's OBD ECU.</summary>
        public const int ObdSearchTimeoutMs = 10000;

        /// <summary>
        /// Connects the OBD adaptivity (FUNC AdaptivityOBDConnect): the PIDs its parameters decode
        /// (EnumOBDPIDDecodeType) become fixed selections of the monitored PIDs, so that they take
        /// request slots (TABPIDREQOBD_xx), OBD_MASK switches the channel on, and the unit looks for
        /// the car's ECUs until OBD_NUM_ECU counts one (txt_861), with progress. When none answers
        /// within ObdSearchTimeoutMs the channel is switched off again (txt_862).
        /// </summary>
        public void InizializzaCanaleOBD()
        {
            Dispaccio d = Dispaccio.Instance;
            if (!ProcedureUnit.Online)
            {
                ProcedureUnit.Alert("txt_004");
                return;
            }
            List<string> pids = Enum.GetValues(typeof(EnumOBDPIDDecodeType)).Cast<EnumOBDPIDDecodeType>().Select(x => ((byte)x).ToString("X2")).ToList();
            foreach (PidParameter p in d.PidParameterList.Where(x => pids.Contains(x.PID)))
                p.FixedSelection = true;
            d.UpdatePidParameterListMonitored();
            d.Plist.Add(ParametersNameList.OBD_MASK.ToString(), 1);
            d.Plist.Execute(false, true);

            int steps = ObdSearchTimeoutMs / ProcedureUnit.ObdPollMs;
            d.CommonUseIntance?.MessageProgressShow(d.GetTranslation("txt_860"), false, steps);
            for (int step = 1; step <= steps && ProcedureUnit.Online; step++)
            {
                Thread.Sleep(ProcedureUnit.ObdPollMs);
                int ecus = ProcedureUnit.Read(ParametersNameList.OBD_NUM_ECU.ToString());
                if (ecus == 0)
                    d.CommonUseIntance?.MessageProgressUpdate(d.GetTranslation("txt_860"), false, step);
                if (ecus > 0)
                {
                    ProcedureUnit.End("txt_861", steps, ecus);
                    d.CommonUseIntance?.RefreshMainWindow(false);
                    return;
                }
            }
            d.Plist.Add(ParametersNameList.OBD_MASK.ToString(), 0);
            d.Plist.Execute(false, true);
            ProcedureUnit.End("txt_862", steps);
        }

        /// <summary>
        /// After the enable mask of the OBD adaptive map (MRISOBDENrr_cc) was changed (FUNC
        /// SetExcMinAdat, ResetExcMinAdat): once the engine has written it, the mask is read back
        /// from the unit and the windows are refreshed, so that the map shows the cells that adapt.
        /// </summary>
        public void RefreshAdatBoxOBD()
        {
            Dispaccio d = Dispaccio.Instance;
            MotoreComunicazione engine = d.MotoreComunicazione;
            MessageParameter mask = d.GetMessageParameter("MRISOBDEN00_00");
            if (mask != null && ProcedureUnit.Online)
            {
                ProcedureUnit.WaitFor(() =>
                {
                    lock (engine.OperationsToDo)
                        return !engine.OperationsToDo.Any(x => x.Obj == mask.Message);
                }, SwitchTimeoutMs);
                ProcedureUnit.Read(mask.Parameter.Name);
            }
            d.CommonUseIntance?.RefreshMainWindow(false);
        }

        #endregion

        #region automatic calibration

        /// <summary>Milliseconds between two readings of the calibration.</summary>
        public const int AutotuneSampleMs = 200;

        /// <summary>Consecutive readings that make a steady value.</summary>
        public const int AutotuneSteadySamples = 5;

        /// <summary>Largest spread of the readings of a steady value, as a share of their mean.</summary>
        public const double AutotuneSteadyTolerance = 0.1;

        // AutotuneType1..3 follow the map buttons in their order (wizard map, customer map, OBD).
        /// <summary>TUNEADATSELECT of the OBD adaptivity (FUNC AutotuneType3, the OBD button).</summary>
        public const int AutotuneObdSelection = 3;

        /// <summary>Ends a calibration early; the message is the translation code to show.</summary>
        private sealed class AutotuneStopped : Exception
        {
            public AutotuneStopped(string code) : base(code)
            {
            }
        }

        /// <summary>
        /// The automatic calibration (FUNC AutotuneStart, online, on petrol): the step machine of
        /// AUTOTUNESTEP. The program's buttons move the steps the user answers (AutotuneOK, Skip,
        /// Type1..4, Cancel); this procedure moves the others from what the unit reads:
        /// 0 until the engine idles steadily, then 200; 200..600 the user confirms the selections,
        /// written to the unit at 700; 700 until the engine runs at twice the idle speed, then 701,
        /// where the highest petrol injection time is the full scale (kept by OK); from 800 the
        /// petrol injection time at idle (TUNETBENZ), then the switch to gas; 1300 until the petrol
        /// ECU's injection time on gas (TUNETGAS) is steady, 1301 until the user confirms (TUNEOK);
        /// then the gas injection time (TUNETGASCIL) and the one that would bring the petrol time
        /// back to its petrol value (TUNETGASTARAT, the injector size); 1500 until the user chooses
        /// the adaptivity (TUNEADATSELECT); for OBD 1800 until the engine is steady and 1801 while
        /// the OBD values come, else 1600 until the mixture on gas is steady again and 1601, each
        /// until the user goes on (TUNEGONEXT); then 0. OBD, adaptivity (ABLIATEP) and lambda
        /// emulation are off while measuring and put back at the end (OBD on when chosen). Cancel or
        /// a lost unit ends it at any step. The results go to FileTuneLog and Tune0.txt.
        /// </summary>
        public void Autotune()
        {
            Dispaccio d = Dispaccio.Instance;
            ViewModelOne vm = d.ViewModelOneInstance;
            rtApplicationStatus st = vm.ApplicationStatus;
            if (!ProcedureUnit.Online)
            {
                ProcedureUnit.Alert("txt_004");
                return;
            }
            st.TUNECANCELLED = st.TUNEOK = st.TUNEGONEXT = false;
            st.TUNEMEMOCIL_sel = st.TUNEMEMORPM_sel = st.TUNEMEMOINJ_sel = st.TUNEMEMOMOTOR_sel = st.TUNEMEMOLEVEL_sel = false;
            st.TUNEADATSELECT = 0;
            st.TUNE_tempTINJBENZ = st.TUNEMEMOFONDOSCALATINJBENZ = 0;
            st.TUNEMEMOOBDMASK = vm.OBD_MASK.ValueBool;
            st.TUNEMEMOENUMLAMBDAMASK = vm.ENUM_LAMBD_MASK.ValueBool;
            st.TUNEMEMOADATMASK = ProcedureUnit.Int(ParametersNameList.ABLIATEP.ToString()) != 0;
            AutotuneMasks(false, false, false);

            string result = "txt_864";
            try
            {
                double idle = AutotuneSteady(AutotuneRpm, null);
                AutotuneStep = (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE200_REGIME_RAGGIUNTO;
                AutotuneWait(() => AutotuneStep >= (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE700_FINE_PULSE);
                AutotuneSelections(st);

                AutotuneWait(() => AutotuneStep != (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE700_FINE_PULSE || AutotuneRpm() >= 2 * idle);
                if (AutotuneStep == (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE700_FINE_PULSE)
                    AutotuneStep = (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE701_ATTENERE_REGIME_DOPPIO;
                AutotuneWait(() => AutotuneStep >= 800, () =>
                {
                    if (AutotuneRpm() >= 2 * idle)
                        st.TUNE_tempTINJBENZ = Math.Max(st.TUNE_tempTINJBENZ, AutotunePetrol());
                });

                AutotuneWait(() => AutotuneRpm() <= 1.5 * idle);
                st.TUNETBENZ = (int)Math.Round(AutotuneSteady(AutotunePetrol, null));
                List<double> times = AutotunePetrolTimes();
                st.TUNETBENZMIN = (int)Math.Round(times.DefaultIfEmpty(0).Min());
                st.TUNETBENZMAX = (int)Math.Round(times.DefaultIfEmpty(0).Max());
                AutotuneToGas();

                st.TUNEOK = false;
                AutotuneStep = (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1300_ATTESA_VALORI_SONDA_LAMBDA;
                st.TUNETGAS = (int)Math.Round(AutotuneSteady(AutotunePetrol, null));
                AutotuneStep = (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1301_ATTESA_VALORI_SONDA_LAMBDA;
                AutotuneWait(() => st.TUNEOK);
                st.TUNETGASCIL = (int)Math.Round(AutotuneSteady(() => vm.GetParametroByName("TEMPOINIETTATAGAS")?.ValueDouble ?? 0, null));
                st.TUNETBENZTARAT = st.TUNETBENZ;
                st.TUNETGASTARAT = st.TUNETBENZ > 0 ? (int)Math.Round((double)st.TUNETGASCIL * st.TUNETGAS / st.TUNETBENZ) : 0;
                vm.AUTOTUNEINJECTORSIZE.Value = (double)st.TUNETGASTARAT;

                AutotuneStep = (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1500_MATRICI_CALCOLATE;
                AutotuneWait(() => st.TUNEADATSELECT != 0);
                st.TUNEGONEXT = false;
                if (st.TUNEADATSELECT == AutotuneObdSelection)
                {
                    AutotuneStep = (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1800_FINE_PULSE_ATTENERE_REGIME;
                    AutotuneSteady(AutotuneRpm, () => st.TUNEGONEXT);
                    d.Plist.Add(ParametersNameList.OBD_MASK.ToString(), 1);
                    d.Plist.Execute(false, true);
                    if (!st.TUNEGONEXT)
                        AutotuneStep = (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1801_ATTESA_VALORI_OBD;
                    AutotuneWait(() => st.TUNEGONEXT, () => ProcedureUnit.Read(ParametersNameList.OBD_NUM_ECU.ToString()));
                }
                else
                {
                    AutotuneStep = (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1600_FORZATURA_LAMBDA;
                    double again = AutotuneSteady(AutotunePetrol, () => st.TUNEGONEXT);
                    if (again > 0)
                        st.TUNETGAS = (int)Math.Round(again);
                    if (!st.TUNEGONEXT)
                        AutotuneStep = (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1601_NUOVA_MATRICE;
                    AutotuneWait(() => st.TUNEGONEXT);
                }
            }
            catch (AutotuneStopped e)
            {
                result = e.Message;
            }
            AutotuneMasks(st.TUNEMEMOOBDMASK || (result == "txt_864" && st.TUNEADATSELECT == AutotuneObdSelection), st.TUNEMEMOENUMLAMBDAMASK, st.TUNEMEMOADATMASK);
            AutotuneLog(st, d.GetTranslation(result));
            AutotuneStep = (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE0_INZIO_PROCEDURA;
            ProcedureUnit.Alert(result);
        }

        private static int AutotuneStep
        {
            get { return SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value); }
            set { Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value = value; }
        }

        private static double AutotuneRpm()
        {
            return Dispaccio.Instance.ViewModelOneInstance.RPM_EX.ValueDouble;
        }

        /// <summary>The petrol ECU's injection time of each cylinder in use.</summary>
        private static List<double> AutotunePetrolTimes()
        {
            ViewModelOne vm = Dispaccio.Instance.ViewModelOneInstance;
            return Enumerable.Range(0, ProcedureUnit.Int("N_CIL")).Select(i => vm.GetParametroByName("TEMPOINIETTATA_" + i)).Where(x => x != null).Select(x => x.ValueDouble).ToList();
        }

        private static double AutotunePetrol()
        {
            return AutotunePetrolTimes().DefaultIfEmpty(0).Average();
        }

        /// <summary>Waits one reading, then takes the live values from the unit; stops the calibration when cancelled or when the unit is lost.</summary>
        private static void AutotuneSample()
        {
            Thread.Sleep(AutotuneSampleMs);
            if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNECANCELLED)
                throw new AutotuneStopped("txt_863");
            ProcedureUnit.Read("RPM");
            ProcedureUnit.Read("TEMPOINIETTATAGAS");
            if (!ProcedureUnit.Online)
                throw new AutotuneStopped("txt_004");
        }

        /// <summary>Reads until done holds, calling each after every reading.</summary>
        private static void AutotuneWait(Func<bool> done, Action each = null)
        {
            while (!done())
            {
                AutotuneSample();
                each?.Invoke();
            }
        }

        /// <summary>The mean of the last readings of value once they are steady and above 0; 0 when stop holds first.</summary>
        private static double AutotuneSteady(Func<double> value, Func<bool> stop)
        {
            Queue<double> last = new Queue<double>();
            while (stop == null || !stop())
            {
                AutotuneSample();
                last.Enqueue(value());
                if (last.Count > AutotuneSteadySamples)
                    last.Dequeue();
                double mean = last.Average();
                if (last.Count == AutotuneSteadySamples && mean > 0 && last.Max() - last.Min() <= AutotuneSteadyTolerance * mean)
                    return mean;
            }
            return 0;
        }

        /// <summary>Writes the selections the user confirmed (FUNC AutotuneOK sets TUNEMEMO..._sel).</summary>
        private static void AutotuneSelections(rtApplicationStatus st)
        {
            Plist p = Dispaccio.Instance.Plist;
            if (st.TUNEMEMOCIL_sel)
                p.Add("N_CIL", st.TUNEMEMOCIL);
            if (st.TUNEMEMORPM_sel)
                p.Add("FILO_RPM_MASK", st.TUNEMEMORPM);
            if (st.TUNEMEMOINJ_sel)
                p.Add("ID_TIPO_INJ", st.TUNEMEMOINJ);
            if (st.TUNEMEMOMOTOR_sel)
            {
                p.Add("ABILTURBO_MASK", st.TUNEMEMOMOTOR == 1);
                p.Add("VALVETRONI_MASK", st.TUNEMEMOMOTOR == 2);
            }
            if (st.TUNEMEMOLEVEL_sel)
                p.Add("TIPO_SENS_LEVEL", st.TUNEMEMOLEVEL);
            p.Execute(false, true);
        }

        /// <summary>Asks the unit to switch to gas (FORCE_SWIT_MASK) and waits for the gas supply (txt_850 when it does not come).</summary>
        private static void AutotuneToGas()
        {
            if (ProcedureUnit.Read("STATO_ALIM") == 3)
                return;
            Dispaccio.Instance.Plist.Add("FORCE_SWIT_MASK", 1);
            Dispaccio.Instance.Plist.Execute(false, true);
            Stopwatch sw = Stopwatch.StartNew();
            AutotuneWait(() =>
            {
                if (sw.ElapsedMilliseconds > SwitchTimeoutMs)
                    throw new AutotuneStopped("txt_850");
                return ProcedureUnit.Read("STATO_ALIM") == 3;
            });
        }

        private static void AutotuneMasks(bool obd, bool lambda, bool adaptivity)
        {
            Plist p = Dispaccio.Instance.Plist;
            p.Add(ParametersNameList.OBD_MASK.ToString(), obd);
            p.Add("ENUM_LAMBD_MASK", lambda);
            p.Add(ParametersNameList.ABLIATEP.ToString(), adaptivity);
            p.Execute(false, true);
        }

        /// <summary>The results, appended to FileTuneLog and as the record of this run in Tune0.txt (the file the program's rotation frees).</summary>
        private static void AutotuneLog(rtApplicationStatus st, string result)
        {
            Folders f = Dispaccio.Instance.Folders;
            string line = "TBENZ:" + st.TUNETBENZ + " TBENZMIN:" + st.TUNETBENZMIN + " TBENZMAX:" + st.TUNETBENZMAX
                + " FONDOSCALA:" + st.TUNEMEMOFONDOSCALATINJBENZ + " TGAS:" + st.TUNETGAS + " TGASCIL:" + st.TUNETGASCIL
                + " TGASTARAT:" + st.TUNETGASTARAT + " ADAT:" + st.TUNEADATSELECT + " - " + result + " - " + DateTime.Now + Environment.NewLine;
            string tune0 = f.FolderTune + "\\Tune0.txt";
            Directory.CreateDirectory(f.FolderTune);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(tune0)));
            File.AppendAllText(f.FileTuneLog, line);
            File.WriteAllText(tune0, line);
        }

        #endregion
    }

    /// <summary>What the procedures share: the unit's values, waiting and the messages to the user.</summary>
    internal static class ProcedureUnit
    {
        /// <summary>Milliseconds between two readings while a procedure waits for the unit.</summary>
        public const int PollMs = 200;

        /// <summary>Milliseconds between two readings of the OBD channel.</summary>
        public const int ObdPollMs = 500;

        /// <summary>A unit is connected and online.</summary>
        public static bool Online => Dispaccio.Instance.MotoreComunicazione?.IsConnected == true;

        /// <summary>The value of a parameter as a number (0 when the firmware has none).</summary>
        public static int Int(string name)
        {
            return SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.GetParametroByName(name)?.Value);
        }

        /// <summary>Reads the message of the parameter from the unit now (when online) and gives the parameter's value.</summary>
        public static int Read(string name)
        {
            MessageParameter mp = Dispaccio.Instance.GetMessageParameter(name);
            if (mp != null && Online)
                Dispaccio.Instance.MotoreComunicazione.RichiestaAggiornamentoMessaggio(mp.CodMessage, true);
            return Int(name);
        }

        /// <summary>Checks condition every PollMs; false when it does not hold within timeoutMs.</summary>
        public static bool WaitFor(Func<bool> condition, int timeoutMs)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.ElapsedMilliseconds >= timeoutMs)
                    return false;
                Thread.Sleep(PollMs);
            }
            return true;
        }

        public static void Alert(string code)
        {
            Dispaccio.Instance.AlertMSGShow(Dispaccio.Instance.GetTranslation(code), true);
        }

        /// <summary>The text of code with #1 replaced by value.</summary>
        public static void Alert(string code, object value)
        {
            Dispaccio.Instance.AlertMSGShow(Dispaccio.Instance.GetTranslation(code).Replace("#1", SELTEFENConvert.ToString(value)), true);
        }

        /// <summary>Ends a procedure that shows its progress: the progress window shows the outcome at progVal with its close button, and the outcome is told.</summary>
        public static void End(string code, int progVal, object value = null)
        {
            Dispaccio.Instance.CommonUseIntance?.MessageProgressUpdate(Dispaccio.Instance.GetTranslation(code).Replace("#1", SELTEFENConvert.ToString(value)), true, progVal);
            Alert(code, value);
        }
    }
}
