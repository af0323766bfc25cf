/*
 * Tests parameters on an offline dispatcher from TestEnv.Offline(), with no simulated unit behind
 * it. Values are decoded from the bytes of their message, and writes go out through d.Plist as
 * name/value batches followed by Execute. The effects of the parameters are asserted: control
 * edits, options translated into the language in use, change notification and visibility. The
 * tests also check computed parameters, the OBD PID grid, parsing of the firmware code and
 * encoding of trouble codes. Tests that change shared dispatcher state put it back in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seltefen.Common;
using Seltefen.Models;
using Seltefen.Models.Rt;
using Seltefen.Priv;
using Xunit;

namespace Seltefen.Tests
{
    [Collection("Dispaccio")]
    public class ParameterTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test asks TestEnv.Offline() for its
        /// dispatcher.
        /// </summary>
        private readonly Dispaccio d = TestEnv.Offline();
        private ViewModelOne Vm => d.ViewModelOneInstance;

        /// <summary>
        /// An observer that counts the notifications it receives.
        /// </summary>
        private class Counter : IObserver
        {
            public int Calls;
            public void ForceUPropertyChangedEvent() => Calls++;
        }

        /// <summary>
        /// Takes alternating name and value arguments and sends them all in one Execute; an odd
        /// count runs past the end of the array.
        /// </summary>
        private void Write(params object[] nameValues)
        {
            for (int i = 0; i < nameValues.Length; i += 2)
                d.Plist.Add((string)nameValues[i], nameValues[i + 1]);
            d.Plist.Execute();
        }

        [Fact]
        public void ValueIsDecodedFromItsMessageAndWrittenBackThroughPlist()
        {
            MessageParameter mp = d.GetMessageParameter("CONFIG_ECU");
            // The low byte comes first: 0x34 at Position and 0x12 after it decode to 0x1234.
            mp.Message.LastRead[mp.Position] = 0x34;
            mp.Message.LastRead[mp.Position + 1] = 0x12;
            d.MessageUpdated(mp.Message);
            Assert.Equal(0x1234, Vm.CONFIG_ECU.Value);

            Write("CONFIG_ECU", 0x4321, "N_CIL", 6, "OBD_MASK", true);

            // After the write, the message holds 0x21, the low byte of 0x4321, at Position.
            Assert.Equal(0x21, mp.Message.LastRead[mp.Position]);
            Assert.Equal((byte)6, Vm.N_CIL.Value);
            Assert.True(Vm.OBD_MASK.ValueBool);
            Write("OBD_MASK", false);
            Assert.False(Vm.OBD_MASK.ValueBool);
        }

        [Fact]
        public void EditsOfTheParameterControlsAreWrittenThroughTheParameter()
        {
            // A text box commits the typed text as Value.
            Vm.TMORTOINJGAS.Value = "1234";
            // The text "1234" typed into the box is stored as the number 1234.
            Assert.Equal(1234, Vm.TMORTOINJGAS.Value);

            // A drop-down lists Options and writes the entry picked as SelectedValue.
            KeyValuePair<object, ComboboxItemDefinition> six = Vm.N_CIL.Options.Single(x => x.Value.ToString() == d.GetTranslation("opt_cil_6"));
            Vm.N_CIL.SelectedValue = six;
            Assert.Equal((byte)6, Vm.N_CIL.Value);
            Assert.Equal(six, Vm.N_CIL.SelectedValue);

            // A check box writes ValueBool: only its own bit of the shared byte.
            Vm.VALVETRONI_MASK.ValueBool = true;
            Vm.MONOFUEL_MASK.ValueBool = true;
            Vm.MONOFUEL_MASK.ValueBool = false;
            Assert.True(Vm.VALVETRONI_MASK.ValueBool);
            Assert.False(Vm.MONOFUEL_MASK.ValueBool);

            // A scroll bar writes ValueDouble; on a computed parameter it reaches the unit parameter it stands for.
            Vm.GetParametroEXByName("TICKBADBIT_EX").DelayWriteIntoECU = true;
            Vm.GetParametroEXByName("TICKBADBIT_EX").ValueDouble = 7;
            Assert.Equal((byte)7, Vm.GetParametroByName("TICKBADBIT").Value);
            Assert.Equal(7d, Vm.GetParametroEXByName("TICKBADBIT_EX").ValueDouble);
        }

        [Fact]
        public void DropDownValuesAreBuiltAgainInTheLanguageInUse()
        {
            ParametroEx cylinders = Vm.GetParametroEXByName("AUTOTUNECIL");
            // The options are built from translations; Italian is in use at first.
            Assert.Contains(cylinders.Options.Values, x => x.ToString() == "1 cilindro");
            d.LoadTranslations("EN");
            try
            {
                // As RefreshMainWindow after LANGUAGE=#=EN, through each control's Refresh.
                cylinders.SetOptions();
                // N_CIL gets no SetOptions call here, yet it also reads in English.
                Assert.Contains(cylinders.Options.Values, x => x.ToString() == "1 cylinder");
                Assert.Contains(Vm.N_CIL.Options.Values, x => x.ToString() == "1 cylinder");
            }
            finally
            {
                // Italian is restored so that later tests find the texts they expect.
                d.LoadTranslations("IT");
            }
        }

        [Fact]
        public void FirmwareNewsShowsOneTextALine()
        {
            // Each code before a ';' is translated and shown on its own line; the trailing empty
            // entry and the spaces add nothing. Null gives an empty string.
            Assert.Equal("Conferma" + Environment.NewLine + "Annulla", new Shared().FirmwareNewsToString("btn_ok; btn_cancel;"));
            Assert.Equal(string.Empty, new Shared().FirmwareNewsToString(null));
        }

        [Fact]
        public void ChangeNotifiesObserversOnlyWhenTheValueChanges()
        {
            Counter c = new Counter();
            int onChange = 0;
            // Subscribing the same observer twice still gives one call per change. The repeated 5
            // is no change, so each counter reaches 2, not 3 or 4.
            Vm.N_CIL.Subscribe(c);
            Vm.N_CIL.Subscribe(c);
            Vm.N_CIL.OnChange += (s, e) => onChange++;

            Write("N_CIL", 5);
            Write("N_CIL", 5);
            Write("N_CIL", 4);

            Assert.Equal(2, c.Calls);
            Assert.Equal(2, onChange);
        }

        [Fact]
        public void StatusAndTesterButtonsTellEveryHandler()
        {
            rtApplicationStatus status = new rtApplicationStatus();
            int heard = 0;
            status.PropertyChanged += (s, e) => heard++;
            status.PropertyChanged += (s, e) => heard++;
            // Every handler attached to PropertyChanged is called, so heard counts 2.
            status.DiagText = "x";
            Assert.Equal(2, heard);

            // Button 2 follows STATO_COM and the mask, as buttons 3 to 6 do.
            int enabled = 0;
            Vm.GetParametroEXByName("OBDTesterBtn2").PropertyChanged += (s, e) => enabled += e.PropertyName == "Enabled" ? 1 : 0;
            // STATO_COM is flipped between 0 and 1 so that it is sure to change, whatever its
            // value was.
            Write("STATO_COM", SELTEFENConvert.ToInt32(Vm.STATO_COM.Value) == 0 ? 1 : 0);
            Assert.NotEqual(0, enabled);
        }

        [Fact]
        public void ObdEntriesWithoutHardwareRecordOrAddressShowNothing()
        {
            Firmware fw = Vm.FirmManager.FirmwareInUse;
            Hardware hw = fw.Hardware;
            EnumUserLevel level = Vm.ApplicationStatus.UserLevel;
            MessageParameter adr = d.GetMessageParameter("OBD_ECU00_ADR");
            byte[] last = adr.Message.LastRead;
            try
            {
                // Without a hardware record, OBDTESTER is hidden at the current level but shown at
                // the Fentalia level.
                fw.Hardware = null;
                Assert.False(Vm.GetParametroEXByName("OBDTESTER").Visible);
                Vm.ApplicationStatus.UserLevel = EnumUserLevel.Fentalia;
                Assert.True(Vm.GetParametroEXByName("OBDTESTER").Visible);

                // With no bytes read for the ECU address, the entry's description is empty.
                adr.Message.LastRead = null;
                Assert.Equal(string.Empty, Vm.GetParametroEXByName("IDECUOBD_1").Description);
            }
            finally
            {
                // The firmware, the user level and the bytes are shared by the dispatcher, so they
                // are put back even when an assert fails.
                fw.Hardware = hw;
                Vm.ApplicationStatus.UserLevel = level;
                adr.Message.LastRead = last;
            }
        }

        [Fact]
        public void ComputedParametersRecalculate()
        {
            // A raw 0 computes to 11.05, and 1408 to 11.0. QKVALCURR -1 passes through as -1.0.
            Write("MKVALCURR", 0);
            Assert.Equal(11.05, Vm.MKVALCURR_EX.ValueDouble);
            Write("MKVALCURR", 1408, "QKVALCURR", -1);
            Assert.Equal(11.0, Vm.MKVALCURR_EX.ValueDouble);
            Assert.Equal(-1.0, Vm.QKVALCURR_EX.ValueDouble);

            Write("TABPIDREQOBD_00", 0x06, "TABPIDREQOBD_01", 0x07, "OBD_PID00_VAL_A", 160, "OBD_PID01_VAL_A", 96, "OBD_NUM_ECU", 1, "OBD_MASK", true);
            // 0x06 is in request slot 0, so its index is 0. 0x0C is in no slot, so the result is
            // -1.
            Assert.Equal(0, new Shared().OBDPIDIndex(0x06));
            Assert.Equal(-1, new Shared().OBDPIDIndex(0x0C));
            Write("OBD_OBIETTIVO", 3);
            // The target is shown with one decimal, in the current culture, while OBD_MASK is set;
            // once the mask is cleared it shows "---".
            Assert.Equal((-3.0).ToString("0.0"), d.ViewModelOneInstance.GetParametroEXByName("OBDCORTARGET_EX").Value);
            Write("OBD_MASK", false);
            Assert.Equal("---", d.ViewModelOneInstance.GetParametroEXByName("OBDCORTARGET_EX").Value);
        }

        [Fact]
        public void PidResponseSlotsAreDecodedAndSelectionRulesHold()
        {
            TestCommonUse ui = new TestCommonUse();
            d.CommonUseIntance = ui;
            string selected = d.UserProfileSettingsInUse.CodPidParameterSelectedList;
            try
            {
                d.UserProfileSettingsInUse.CodPidParameterSelectedList = string.Empty;
                // The two answer bytes combine to 0x1A*256 + 0xF8 = 6904, which is then scaled by
                // the PID's conversion parameters and formatted.
                Write("TABPIDREQOBD_02", 0x0C, "VALPIDREQOBD_02_A", 0x1A, "VALPIDREQOBD_02_B", 0xF8);
                d.PidSupportedList.Add("0C");
                PidParameterData grid = new PidParameterData();
                // Reading DataXGrid builds the grid's rows before the PID is looked up.
                _ = grid.DataXGrid;
                PidParameter rpm = d.PidParameterList.First(x => x.PID == "0C");
                Assert.StartsWith(((0x1A * 256 + 0xF8) * rpm.ConversionParam2 + rpm.ConversionParam1).ToString(rpm.Format), rpm.Value.ToString());

                // A PID with FixedSelection stays selected even when its box is unchecked.
                rpm.FixedSelection = true;
                grid.CheckChange("0C", false);
                Assert.True(rpm.IsSelected);
                rpm.FixedSelection = false;

                foreach (PidParameter p in d.PidParameterList)
                    p.IsSelected = false;
                List<string> pids = d.PidParameterList.Select(x => x.PID).Distinct().ToList();
                // Sixteen distinct PIDs fill the monitored list. A seventeenth is refused, while
                // one already selected still counts as allowed.
                for (int i = 0; i < 16; i++)
                    d.PidParameterList.First(x => x.PID == pids[i]).IsSelected = true;
                Assert.False(d.CanAddPIDToMonitoredList(pids[16]));
                Assert.True(d.CanAddPIDToMonitoredList(pids[0]));

                foreach (PidParameter p in d.PidParameterList)
                    p.IsSelected = false;
                // Checking the PID adds ",code," to the saved list and writes 0x0C into request
                // slot 0.
                grid.CheckChange("0C", true);
                Assert.Contains("," + rpm.CodPidParameter + ",", d.UserProfileSettingsInUse.CodPidParameterSelectedList);
                Assert.Equal((byte)0x0C, Vm.TABPIDREQOBD_00.Value);

                // A saved code that merely contains this one's text neither hides nor loses it.
                d.UserProfileSettingsInUse.CodPidParameterSelectedList = "," + rpm.CodPidParameter + "0,";
                grid.CheckChange("0C", true);
                Assert.Contains("," + rpm.CodPidParameter + ",", d.UserProfileSettingsInUse.CodPidParameterSelectedList);
                grid.CheckChange("0C", false);
                // Unchecking removes only the exact ",code," entry, leaving the longer code that
                // merely contains it.
                Assert.Equal("," + rpm.CodPidParameter + "0,", d.UserProfileSettingsInUse.CodPidParameterSelectedList);
            }
            finally
            {
                d.UserProfileSettingsInUse.CodPidParameterSelectedList = selected;
                d.CommonUseIntance = null;
            }
        }

        [Fact]
        public void FirmwareCodeIsParsedAndTheUpdateTypeChosen()
        {
            rtFirmwareManager fm = new rtFirmwareManager();
            Firmware fw = d.FirmwarerList[0];

            // Setting the code parses the firmware and loader versions and dates from it.
            fm.FirmwareReadCode = fw.CodFirmware;

            Assert.Equal("01.05", fm.FirmwareReadVersion);
            Assert.Equal(new DateTime(2026, 6, 1), fm.FirmwareReadDate);
            Assert.Equal("01.02", fm.LoaderReadVersion);
            Assert.Equal(new DateTime(2026, 1, 15), fm.LoaderReadDate);

            // The update type is None at first, and becomes Mandatory once FirmwareMissed is set.
            // After a firmware in use and a later-dated available one are set, it reads Optional.
            // UpdateMandatory on the firmware in use makes it Mandatory again.
            Assert.Equal(EnumFirmwareUpdateType.None, fm.UpdateFirmwareType);
            fm.FirmwareMissed = true;
            Assert.Equal(EnumFirmwareUpdateType.Mandatory, fm.UpdateFirmwareType);
            fm.FirmwareInUse = fw;
            fm.FirmwareLastAvail = new Firmware { Date = new DateTime(2026, 9, 1), CodFirmware = fw.CodFirmware };
            Assert.Equal(EnumFirmwareUpdateType.Optional, fm.UpdateFirmwareType);
            fw.UpdateMandatory = true;
            try
            {
                Assert.Equal(EnumFirmwareUpdateType.Mandatory, fm.UpdateFirmwareType);
            }
            finally
            {
                // The flag is cleared on the shared firmware record so that other tests see it
                // unchanged.
                fw.UpdateMandatory = false;
            }
        }

        [Fact]
        public void SelectiveErrorsAreDecodedAndTroubleCodesRoundTrip()
        {
            Shared sh = new Shared();
            // Lower-case input is accepted and decodes in upper case. An unknown first letter or a
            // code that is too short encodes to 0, and 0 decodes to an empty string.
            Assert.Equal("P0420", sh.DecodDTSData(sh.EncodeDTSData("p0420")));
            Assert.Equal("U3FFF", sh.DecodDTSData(sh.EncodeDTSData("U3FFF")));
            Assert.Equal(0, sh.EncodeDTSData("X0420"));
            Assert.Equal(0, sh.EncodeDTSData("P04"));
            Assert.Equal(string.Empty, sh.DecodDTSData(0));

            Write("ERRORESELETTIVO_00", sh.EncodeDTSData("P0171"), "ERRORESELETTIVO_01", 0, "ERRORESELETTIVO_02", sh.EncodeDTSData("C1234"));

            // The selective error list skips the slot holding 0 and keeps the order of the slots.
            Assert.Equal(new[] { "P0171", "C1234" }, (List<string>)Vm.ADAPTIVITYOBDSELECTIVEERR.Value);
        }
    }
}
