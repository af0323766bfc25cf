/*
 * Scope recording, logger and configuration files: the configuration written to a file and read
 * back, the header rules, a configuration file written into the simulated unit, and a recording
 * sampled from it, marked and read back from its file by a model built offline from the
 * configuration the file holds.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using Ionic.Zip;
using Seltefen.Common;
using Seltefen.Models;
using Seltefen.Priv;
using Seltefen.Scope;
using Xunit;

namespace Seltefen.Tests
{
    [Collection("Dispaccio")]
    public class FilesTests : SimulatedUnitTests
    {
        /// <summary>
        /// Each call makes a new folder under the test home named with a GUID, so files of
        /// different tests and runs do not share a path.
        /// </summary>
        private static string TempFile(string name)
        {
            string dir = Path.Combine(TestEnv.Home, "files-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        /// <summary>
        /// Reads a file written by the program and returns its decrypted text through
        /// CriptCom(true).
        /// </summary>
        private static string Plain(string file)
        {
            return new CriptCom(true).DecriptMsg(File.ReadAllText(file));
        }

        [Fact]
        public void MessageWithoutControlWordDecryptsToItsText()
        {
            // Text with no control word comes back as itself followed by a newline; bytes
            // encrypted by either CriptMsg or CriptMsgNew are restored by DecriptMsgNew.
            Assert.Equal("abc\n", new CriptCom(false).DecriptMsgNew("abc"));
            CriptCom c = new CriptCom(true);
            Assert.Equal(new byte[] { 1, 2 }, c.DecriptMsgNew(c.CriptMsg(new byte[] { 1, 2 })));
            Assert.Equal(new byte[] { 1, 2 }, c.DecriptMsgNew(c.CriptMsgNew(new byte[] { 1, 2 })));
        }

        [Fact]
        public void ConfigurationIsWrittenEncryptedAndReadBackIntoTheParameters()
        {
            ViewModelOne vm = d.ViewModelOneInstance;
            Shared sh = new Shared();
            vm.STATO_COM.UpdateValue(2);
            vm.GetParametroByName("TEMP").UpdateValue(-123);
            string file = TempFile("Unit.cfg");
            string noHeader = TempFile("NoHeader.cfg");

            sh.WriteConfigurationToFile(file, true);
            sh.WriteConfigurationToFile(noHeader, false);

            string onDisk = File.ReadAllText(file);
            // On disk neither parameter names nor the = separator appear, and IsCripted recognises
            // the text.
            Assert.DoesNotContain("STATO_COM", onDisk);
            Assert.DoesNotContain("=", onDisk);
            Assert.True(new CriptCom(true).IsCripted(onDisk));
            string[] lines = Plain(file).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // The decrypted file starts with three header lines, for distribution, firmware and
            // masking code, the last one empty here; the file written without header lacks them.
            Assert.Equal(new[] { "HDistribution=" + d.DistributionInUse.CodDistribution, "HFirmware=" + vm.FirmManager.FirmwareInUse.CodFirmware, "HMaskingCode=" },
                         lines.Take(3));
            Assert.Contains("TEMP=-123", lines);
            // Comparing the count of distinct names with the count of lines shows that each name
            // is written once.
            Assert.Equal(lines.Length, lines.Select(x => x.Split('=')[0]).Distinct().Count());
            Assert.DoesNotContain("HFirmware", Plain(noHeader));

            vm.STATO_COM.UpdateValue(0);
            vm.GetParametroByName("TEMP").UpdateValue(0);
            // A file without header is accepted, and reading it puts 2 and -123 back into the
            // parameters that were set to 0.
            Assert.Equal(EnumReadDataFile.OK, sh.ReadConfigurationFromFile(noHeader));
            Assert.Equal(2, SELTEFENConvert.ToInt32(vm.STATO_COM.Value));
            Assert.Equal(-123, vm.GetParametroByName("TEMP").Value);
            Assert.Equal(EnumReadDataFile.FILE_NOT_FOUND, sh.ReadConfigurationFromFile(file + ".missing"));

            // Writing the file's values again: only those equal to the constant, or all of them.
            vm.STATO_COM.UpdateValue(1);
            vm.STATO_ALIM.UpdateValue(1);
            sh.UpdateAllParameterFromFile(EnumConstByte.AllZeroTestVal, false);
            // STATO_COM, whose file value is 2, keeps 1 under the constant filter but takes 2 once
            // ALL_PARAMETERS is used.
            Assert.Equal(1, SELTEFENConvert.ToInt32(vm.STATO_COM.Value));
            Assert.Equal(0, SELTEFENConvert.ToInt32(vm.STATO_ALIM.Value));
            sh.UpdateAllParameterFromFile(EnumConstByte.ALL_PARAMETERS, true);
            Assert.Equal(2, SELTEFENConvert.ToInt32(vm.STATO_COM.Value));
        }

        [Fact]
        public void HeaderOfAnotherDistributionOrFirmwareIsRefusedAndAKnownFirmwareBecomesTheOneInUse()
        {
            ViewModelOne vm = d.ViewModelOneInstance;
            Shared sh = new Shared();
            Firmware own = vm.FirmManager.FirmwareInUse;
            vm.STATO_COM.UpdateValue(1);
            string file = TempFile("Unit.cfg");
            sh.WriteConfigurationToFile(file, true);
            // The decrypted text is edited to hold STATO_COM=3 and written back as plain text; the
            // read at 518 shows such a file is accepted.
            string plain = Plain(file).Replace("STATO_COM=1", "STATO_COM=3");
            vm.STATO_COM.UpdateValue(0);

            string other = TempFile("Other.cfg");
            // Only the distribution header line is changed, so the refusal comes from that line
            // alone.
            File.WriteAllText(other, plain.Replace("HDistribution=" + d.DistributionInUse.CodDistribution, "HDistribution=OTHER"));
            Assert.Equal(EnumReadDataFile.ERR_DISTRIBUTION, sh.ReadConfigurationFromFile(other));
            // The firmware code with its first four characters replaced is refused with
            // ERR_FIRMWARE; neither refused file changes STATO_COM or the firmware in use.
            File.WriteAllText(other, plain.Replace(own.CodFirmware, "9999" + own.CodFirmware.Substring(4)));
            Assert.Equal(EnumReadDataFile.ERR_FIRMWARE, sh.ReadConfigurationFromFile(other));
            Assert.Equal(0, SELTEFENConvert.ToInt32(vm.STATO_COM.Value));
            Assert.Same(own, vm.FirmManager.FirmwareInUse);

            // A firmware of the lists whose messages the repository lacks: taken, but no offline model.
            Firmware known = new Firmware { CodFirmware = "0106" + own.CodFirmware.Substring(4), HardwareId = own.HardwareId };
            // The extra firmware shares the hardware id of the one in use; it is removed in
            // finally so other tests see the original list.
            d.FirmwarerList.Add(known);
            try
            {
                File.WriteAllText(other, plain.Replace(own.CodFirmware, known.CodFirmware).Replace("HMaskingCode=", "HMaskingCode=STD4CIL"));
                // The header's firmware becomes the one in use, its masking code selects the
                // matching masking entry, and the file's values are applied.
                Assert.Equal(EnumReadDataFile.OK, sh.ReadConfigurationFromFile(other));
                Assert.Same(known, vm.FirmManager.FirmwareInUse);
                Assert.Same(d.MaskingList.Single(x => x.TextCode == "STD4CIL"), vm.FirmManager.MaskRead);
                Assert.Equal(3, SELTEFENConvert.ToInt32(vm.STATO_COM.Value));
                Assert.False(sh.CanLoadOffline());
            }
            finally
            {
                d.FirmwarerList.Remove(known);
            }
            // Reading the original file switches back to the earlier firmware, for which an
            // offline model can be built.
            Assert.Equal(EnumReadDataFile.OK, sh.ReadConfigurationFromFile(file));
            Assert.Same(own, vm.FirmManager.FirmwareInUse);
            Assert.True(sh.CanLoadOffline());
        }

        [Fact]
        public void ConfigurationFileWrittenIntoAConnectedUnitSendsOnlyTheMessagesThatHaveAWriteCommand()
        {
            sim.SetValue("N_CIL", 4);
            sim.SetValue("TEMPOINIETTATAGAS", 4000);
            Assert.True(engine.Connetti(Port));
            Shared sh = new Shared();
            string file = TempFile("Unit.cfg");
            sh.WriteConfigurationToFile(file, false);
            string plain = Plain(file);
            Assert.Contains("TEMPOINIETTATAGAS=4000", plain);
            // Both values are changed in the file; only N_CIL reaches the unit, while
            // TEMPOINIETTATAGAS stays 4000 because its message has no write command, and the link
            // stays up.
            File.WriteAllText(file, plain.Replace("N_CIL=4", "N_CIL=6").Replace("TEMPOINIETTATAGAS=4000", "TEMPOINIETTATAGAS=1234"));

            Assert.Equal(EnumReadDataFile.OK, sh.ReadConfigurationFromFile(file));
            sh.UpdateAllParameterFromFile(EnumConstByte.ALL_PARAMETERS, true);

            Assert.Equal(6, Convert.ToInt32(sim.GetValue("N_CIL")));
            Assert.Equal(4000, Convert.ToInt32(sim.GetValue("TEMPOINIETTATAGAS")));
            Assert.True(engine.IsConnected);
        }

        [Fact]
        public void RecordingIsSampledMarkedAndReadBackFromItsFileOfflineWithNoMaskRead()
        {
            sim.SetValue("RPM", 1500);
            sim.SetValue("TEMP", 253);
            Assert.True(engine.Connetti(Port));
            ViewModelOne vm = d.ViewModelOneInstance;
            Masking mask = vm.FirmManager.MaskRead;
            Seltefen.Scope.Scope scope = vm.Scope;
            Assert.Equal(10, vm.ChartSeriesDataList.Count);
            Assert.Equal("RPM", vm.ChartSeriesDataList[0].ParameterName);
            Batches batches = new Batches();
            // Batches counts completed batches of the sample stream, and Redraws counts redraw
            // requests from the scope.
            scope.PROVA.Subscribe(batches);
            Redraws redraws = new Redraws();
            scope.Subscribe(redraws);

            // Recording: live samples, a mark while recording.
            scope.Start();
            // Sampling runs in the background, so the test waits for at least three rows and three
            // batches.
            Assert.True(TestEnv.Eventually(() => scope.ScopeData.Rows.Count >= 3 && batches.Count >= 3));
            Assert.Equal(1500, scope.PROVA.samples.Single(x => x.IDSender.IDsender == "RPM").IDSender.ValueChart);
            // The raw TEMP value 253 shows on the chart as 25.3, checked to six decimals.
            Assert.Equal(25.3, scope.PROVA.samples.Single(x => x.IDSender.IDsender == "TEMP").IDSender.ValueChart, 6);
            TimeSpan at = (TimeSpan)scope.ScopeData.Rows[1][0];
            // The marker is placed at the time of the second recorded row, read from column 0 as a
            // TimeSpan, and that time is checked again after reloading.
            scope.MarkerAdd(new Marker { Value = at, Comment = "overtake", TickTimerApi = engine.TimerApi.AbsoluteTimemSec, Type = Marker.TypeUser });
            Assert.True(scope.MarkerFlag);
            Assert.True(redraws.Count > 0);

            // The pause is taken by the next sampling cycle, which writes the samples to LoggerFileTemp.
            scope.Pause();
            Assert.True(TestEnv.Eventually(() => !scope.IsRunning && !scope.Pausa));
            int rows = scope.ScopeData.Rows.Count;
            // Waiting 400 ms with an unchanged row count shows that sampling has really stopped.
            Thread.Sleep(400);
            Assert.Equal(rows, scope.ScopeData.Rows.Count);
            // Start and Pause add their own markers around the user one, and the markers' times
            // become the option keys of SCOPEMARKERS_EX.
            Assert.Equal(new[] { Marker.TypeStart, Marker.TypeUser, Marker.TypeStop }, scope.Markers.Select(x => x.Type));
            Assert.Equal(scope.Markers.Select(x => (object)x.Value), vm.SCOPEMARKERS_EX.Options.Keys);
            // Table cells hold text, so the RPM sample is compared as a string.
            Assert.Equal("1500", scope.ScopeData.Rows[rows - 1]["RPM"]);

            // A recording file: the samples of LoggerFileTemp as Logger.xml, with the unit's configuration.
            string zipFile = TempFile("Logger" + SELTEFENFileExtension.LoggerExt);
            new Shared().WriteConfigurationToFile(d.Folders.TempCfgFile, true);
            using (ZipFile zip = new ZipFile())
            using (MemoryStream logger = new MemoryStream())
            {
                DataTable loggerTable = new DataTable();
                // The samples are read from LoggerFileTemp and written again as XML into memory
                // for the Logger.xml entry, placed next to the configuration file under its own
                // name.
                loggerTable.ReadXml(d.Folders.LoggerFileTemp);
                loggerTable.WriteXml(logger);
                zip.AddEntry("Logger.xml", logger.ToArray());
                zip.AddEntry(Path.GetFileName(d.Folders.TempCfgFile), File.ReadAllBytes(d.Folders.TempCfgFile));
                zip.Save(zipFile);
            }

            // Offline with no unit read: the configuration names the firmware and mask of the new model.
            TestEnv.Offline();
            Assert.Null(d.ViewModelOneInstance.FirmManager.MaskRead);
            Shared sh = new Shared();
            Assert.Equal(EnumReadDataFile.OK, sh.ReadConfigurationFromFile(d.Folders.TempCfgFile));
            Assert.True(sh.CanLoadOffline());
            d.Init();
            // Init replaces the view model, so the configuration is read again and written into
            // the new model's parameters.
            sh.ReadConfigurationFromFile(d.Folders.TempCfgFile);
            sh.UpdateAllParameterFromFile(EnumConstByte.ALL_PARAMETERS, true);
            ViewModelOne loaded = d.ViewModelOneInstance;
            Assert.NotSame(vm, loaded);
            Assert.Equal(1500, SELTEFENConvert.ToInt32(loaded.GetParametroByName("RPM").Value));
            Seltefen.Scope.Scope shown = loaded.Scope;
            Assert.NotSame(scope, shown);
            // The new scope takes its mask from the file, matching the mask read from the unit
            // while recording.
            Assert.Equal(mask.TextCode, shown.MaskLoad.TextCode);

            // The static reader loads the recording into the scope of the current view model: same
            // row count, same marker time, and TEMP as the text 25.3.
            Seltefen.Scope.Scope.ReadLogFileToDT(zipFile);
            Assert.Equal(rows, shown.ScopeData.Rows.Count);
            Assert.Equal(at, (TimeSpan)shown.ScopeData.Rows[1][0]);
            Assert.Equal("25.3", shown.ScopeData.Rows[rows - 1]["TEMP"]);
            shown.CheckMinAndMax_All();
            shown.LoadDone();
            // After CheckMinAndMax_All and LoadDone the scope is in logger mode, with a chart
            // range above 0.
            Assert.True(shown.LoggerMode);
            Assert.True(loaded.ChartData.Maximum > 0);

            // A file that cannot be read leaves the recording shown; an older file is the table alone.
            string bad = TempFile("Bad" + SELTEFENFileExtension.LoggerExt);
            File.WriteAllText(bad, "not a recording");
            // Text that is not a recording makes the reader throw and leaves the loaded rows in
            // place; a file with the old extension is read as bare DataTable XML.
            Assert.ThrowsAny<Exception>(() => Seltefen.Scope.Scope.ReadLogFileToDT(bad));
            Assert.Equal(rows, shown.ScopeData.Rows.Count);
            string old = TempFile("Logger" + SELTEFENFileExtension.LoggerExtOld);
            shown.ScopeData.WriteXml(old);
            Seltefen.Scope.Scope.ReadLogFileToDT(old);
            Assert.Equal("1500", shown.ScopeData.Rows[0]["RPM"]);
        }

        private class Batches : IObserver<ValueLine>
        {
            public int Count;

            public void OnNext(ValueLine value) { }
            public void OnError(Exception error) { }
            /// <summary>
            /// Interlocked keeps the count exact when callbacks come while the test is polling it.
            /// </summary>
            public void OnCompleted() => Interlocked.Increment(ref Count);
        }

        private class Redraws : IObserver
        {
            public int Count;

            public void ForceUPropertyChangedEvent() => Interlocked.Increment(ref Count);
        }
    }
}
