/*
 * Scope recording, logger and configuration files: the configuration written to a file and read
 * back, the header rules, and a recording sampled from the simulated unit, marked, zipped and
 * loaded again offline the way the program's ScopeSave and ConfigFileLoader do it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Ionic.Zip;
using Seltefen.Common;
using Seltefen.Models;
using Seltefen.Priv;
using Seltefen.Scope;
using UnitSimulator;
using Xunit;

namespace Seltefen.Tests
{
    [Collection("Dispaccio")]
    public class FilesTests
    {
        private static string TempFile(string name)
        {
            string dir = Path.Combine(TestEnv.Home, "files-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        private static string Plain(string file)
        {
            return new CriptCom(true).DecriptMsg(File.ReadAllText(file));
        }

        [Fact]
        public void ConfigurationIsWrittenEncryptedAndReadBackIntoTheParameters()
        {
            Dispaccio d = TestEnv.Offline();
            ViewModelOne vm = d.ViewModelOneInstance;
            Shared sh = new Shared();
            vm.STATO_COM.UpdateValue(2);
            vm.GetParametroByName("TEMP").UpdateValue(-123);
            string file = TempFile("Unit.cfg");
            string noHeader = TempFile("NoHeader.cfg");

            sh.WriteConfigurationToFile(file, true);
            sh.WriteConfigurationToFile(noHeader, false);

            string onDisk = File.ReadAllText(file);
            Assert.DoesNotContain("STATO_COM", onDisk);
            Assert.DoesNotContain("=", onDisk);
            Assert.True(new CriptCom(true).IsCripted(onDisk));
            string[] lines = Plain(file).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(new[] { "HDistribution=" + d.DistributionInUse.CodDistribution, "HFirmware=" + vm.FirmManager.FirmwareInUse.CodFirmware, "HMaskingCode=" },
                         lines.Take(3));
            Assert.Contains("TEMP=-123", lines);
            Assert.Equal(lines.Length, lines.Select(x => x.Split('=')[0]).Distinct().Count());
            Assert.DoesNotContain("HFirmware", Plain(noHeader));

            vm.STATO_COM.UpdateValue(0);
            vm.GetParametroByName("TEMP").UpdateValue(0);
            Assert.Equal(EnumReadDataFile.OK, sh.ReadConfigurationFromFile(noHeader));
            Assert.Equal(2, SELTEFENConvert.ToInt32(vm.STATO_COM.Value));
            Assert.Equal(-123, vm.GetParametroByName("TEMP").Value);
            Assert.Equal(EnumReadDataFile.FILE_NOT_FOUND, sh.ReadConfigurationFromFile(file + ".missing"));

            // Writing the file's values again: only those equal to the constant, or all of them.
            vm.STATO_COM.UpdateValue(1);
            vm.STATO_ALIM.UpdateValue(1);
            sh.UpdateAllParameterFromFile(EnumConstByte.AllZeroTestVal, false);
            Assert.Equal(1, SELTEFENConvert.ToInt32(vm.STATO_COM.Value));
            Assert.Equal(0, SELTEFENConvert.ToInt32(vm.STATO_ALIM.Value));
            sh.UpdateAllParameterFromFile(EnumConstByte.ALL_PARAMETERS, true);
            Assert.Equal(2, SELTEFENConvert.ToInt32(vm.STATO_COM.Value));
        }

        [Fact]
        public void HeaderOfAnotherDistributionOrFirmwareIsRefusedAndAKnownFirmwareBecomesTheOneInUse()
        {
            Dispaccio d = TestEnv.Offline();
            ViewModelOne vm = d.ViewModelOneInstance;
            Shared sh = new Shared();
            Firmware own = vm.FirmManager.FirmwareInUse;
            vm.STATO_COM.UpdateValue(1);
            string file = TempFile("Unit.cfg");
            sh.WriteConfigurationToFile(file, true);
            string plain = Plain(file).Replace("STATO_COM=1", "STATO_COM=3");
            vm.STATO_COM.UpdateValue(0);

            string other = TempFile("Other.cfg");
            File.WriteAllText(other, plain.Replace("HDistribution=" + d.DistributionInUse.CodDistribution, "HDistribution=OTHER"));
            Assert.Equal(EnumReadDataFile.ERR_DISTRIBUTION, sh.ReadConfigurationFromFile(other));
            File.WriteAllText(other, plain.Replace(own.CodFirmware, "9999" + own.CodFirmware.Substring(4)));
            Assert.Equal(EnumReadDataFile.ERR_FIRMWARE, sh.ReadConfigurationFromFile(other));
            Assert.Equal(0, SELTEFENConvert.ToInt32(vm.STATO_COM.Value));
            Assert.Same(own, vm.FirmManager.FirmwareInUse);

            // A firmware of the lists whose messages the repository lacks: taken, but no offline model.
            Firmware known = new Firmware { CodFirmware = "0106" + own.CodFirmware.Substring(4), HardwareId = own.HardwareId };
            d.FirmwarerList.Add(known);
            try
            {
                File.WriteAllText(other, plain.Replace(own.CodFirmware, known.CodFirmware).Replace("HMaskingCode=", "HMaskingCode=STD4CIL"));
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
            Assert.Equal(EnumReadDataFile.OK, sh.ReadConfigurationFromFile(file));
            Assert.Same(own, vm.FirmManager.FirmwareInUse);
            Assert.True(sh.CanLoadOffline());
        }

        [Fact]
        public void RecordingIsSampledMarkedSavedAsAZipAndLoadedAgainOffline()
        {
            Simulator sim = new Simulator();
            sim.Start(0);
            Dispaccio d = TestEnv.Offline();
            MotoreComunicazione engine = d.MotoreComunicazione;
            try
            {
                sim.SetValue("RPM", 1500);
                sim.SetValue("TEMP", 253);
                Assert.True(engine.Connetti("tcp://127.0.0.1:" + sim.Port));
                ViewModelOne vm = d.ViewModelOneInstance;
                Seltefen.Scope.Scope scope = vm.Scope;
                Assert.Equal(10, vm.ChartSeriesDataList.Count);
                Assert.Equal("RPM", vm.ChartSeriesDataList[0].ParameterName);
                Batches batches = new Batches();
                scope.PROVA.Subscribe(batches);
                Redraws redraws = new Redraws();
                scope.Subscribe(redraws);

                // J46: recording, live samples, a mark while recording.
                scope.Start();
                Assert.True(TestEnv.Eventually(() => scope.ScopeData.Rows.Count >= 3 && batches.Count >= 3));
                Assert.Equal(1500, scope.PROVA.samples.Single(x => x.IDSender.IDsender == "RPM").IDSender.ValueChart);
                Assert.Equal(25.3, scope.PROVA.samples.Single(x => x.IDSender.IDsender == "TEMP").IDSender.ValueChart, 6);
                TimeSpan at = (TimeSpan)scope.ScopeData.Rows[1][0];
                scope.MarkerAdd(new Marker { Value = at, Comment = "overtake", TickTimerApi = engine.TimerApi.AbsoluteTimemSec, Type = Marker.TypeUser });
                Assert.True(scope.MarkerFlag);
                Assert.True(redraws.Count > 0);

                scope.Pause();
                Assert.True(TestEnv.Eventually(() => !scope.IsRunning && !scope.Pausa));
                int rows = scope.ScopeData.Rows.Count;
                Thread.Sleep(400);
                Assert.Equal(rows, scope.ScopeData.Rows.Count);
                Assert.Equal(new[] { Marker.TypeStart, Marker.TypeUser, Marker.TypeStop }, scope.Markers.Select(x => x.Type));
                Assert.Equal(scope.Markers.Select(x => (object)x.Value), vm.SCOPEMARKERS_EX.Options.Keys);
                Assert.Equal("1500", scope.ScopeData.Rows[rows - 1]["RPM"]);

                // J47: saved as ScopeSave does, with the unit's configuration.
                vm.ChartSeriesDataList[0].ColorLine = "#FF000000";
                vm.ChartSeriesDataList[1].Visible = false;
                string zipFile = TempFile("Logger" + SELTEFENFileExtension.LoggerExt);
                SaveRecording(d, vm, zipFile);

                // Loaded offline as ConfigFileLoader does, once the unit is let go.
                engine.ComunicationStop(true);
                engine.PortClose();
                ViewModelOne loaded = LoadRecording(d, zipFile);

                Assert.NotSame(vm, loaded);
                Assert.Equal(1500, SELTEFENConvert.ToInt32(loaded.GetParametroByName("RPM").Value));
                Seltefen.Scope.Scope shown = loaded.Scope;
                Assert.Equal(rows, shown.ScopeData.Rows.Count);
                Assert.Equal(at, (TimeSpan)shown.ScopeData.Rows[1][0]);
                Assert.Equal("25.3", shown.ScopeData.Rows[rows - 1]["TEMP"]);
                Assert.Equal(new[] { "", "overtake", "" }, shown.Markers.Select(x => x.Comment));
                Assert.Equal(3, loaded.SCOPEMARKERS_EX.Options.Count);
                Assert.Equal("#FF000000", loaded.ChartSeriesDataList[0].ColorString);
                loaded.ChartSeriesDataList[0].ColorLine = string.Empty;
                Assert.Matches("^#FF[0-9A-F]{6}$", loaded.ChartSeriesDataList[0].ColorString);
                Assert.NotEqual("#FF000000", loaded.ChartSeriesDataList[0].ColorString);
                Assert.False(loaded.ChartSeriesDataList[1].Visible);
                Assert.True(loaded.ChartSeriesDataList[1].Loading);
                Assert.True(shown.LoggerMode);
                Assert.True(loaded.ChartData.Maximum > 0);

                // ScopeLoad: the samples of the zip, or of an older file that is the table alone.
                Seltefen.Scope.Scope.ReadLogFileToDT(zipFile);
                Assert.Equal(rows, shown.ScopeData.Rows.Count);
                Assert.Empty(shown.Markers);
                string old = TempFile("Logger" + SELTEFENFileExtension.LoggerExtOld);
                shown.ScopeData.WriteXml(old);
                Seltefen.Scope.Scope.ReadLogFileToDT(old);
                Assert.Equal("1500", shown.ScopeData.Rows[0]["RPM"]);
            }
            finally
            {
                engine.ComunicationStop(true);
                engine.PortClose();
                sim.Stop();
            }
        }

        /// <summary>The zip of FUNC=#=ScopeSave (CommonUseWin).</summary>
        private static void SaveRecording(Dispaccio d, ViewModelOne vm, string file)
        {
            using (ZipFile zip = new ZipFile())
            {
                DataTable loggerTable = new DataTable();
                lock (vm.Scope.ObLock)
                    loggerTable.ReadXml(d.Folders.LoggerFileTemp);
                zip.AddEntry("Logger.xml", Xml(w => loggerTable.WriteXml(w)));

                DataTable dt = new DataTable("Marker");
                dt.Columns.Add("Value", typeof(TimeSpan));
                dt.Columns.Add("Comment");
                dt.Columns.Add("TickTimerApi");
                dt.Columns.Add("Type");
                foreach (Marker m in vm.Scope.Markers)
                    dt.Rows.Add(new object[] { m.Value, m.Comment, m.TickTimerApi, m.Type });
                zip.AddEntry("Markers.xml", Xml(w => dt.WriteXml(w)));

                XmlSerializer x3 = new XmlSerializer(typeof(BindingList<ChartSeriesData>));
                zip.AddEntry("ChartSeriesData.xml", Xml(w => x3.Serialize(w, new BindingList<ChartSeriesData>(vm.ChartSeriesDataList))));

                new Shared().WriteConfigurationToFile(d.Folders.TempCfgFile, true);
                zip.AddEntry(Path.GetFileName(d.Folders.TempCfgFile), File.ReadAllBytes(d.Folders.TempCfgFile));
                File.Delete(d.Folders.TempCfgFile);
                zip.Save(file);
            }
        }

        private static byte[] Xml(Action<StreamWriter> write)
        {
            using (MemoryStream stream = new MemoryStream())
            using (StreamWriter writer = new StreamWriter(stream, Encoding.UTF8))
            {
                write(writer);
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>ConfigFileLoader.LoadConfigurationFromZip (CommonUseWin.4), on the path of a file the lists know.</summary>
        private static ViewModelOne LoadRecording(Dispaccio d, string file)
        {
            Shared sh = new Shared();
            using (ZipFile zip = ZipFile.Read(file))
            {
                using (FileStream cfg = new FileStream(d.Folders.TempCfgFile, FileMode.Create))
                    zip.Entries.First(x => x.FileName.Contains(Path.GetFileNameWithoutExtension(d.Folders.TempCfgFile))).Extract(cfg);
                Assert.Equal(EnumReadDataFile.OK, sh.ReadConfigurationFromFile(d.Folders.TempCfgFile));
                Assert.True(sh.CanLoadOffline());
                d.Init();
                foreach (Message m in d.MessageList)
                    m.LastRead = new byte[128];
                sh.ReadConfigurationFromFile(d.Folders.TempCfgFile);
                sh.UpdateAllParameterFromFile(EnumConstByte.ALL_PARAMETERS, true);

                ViewModelOne vm = d.ViewModelOneInstance;
                Dictionary<string, string> header = new CriptCom(true).DecriptMsg(File.ReadAllText(d.Folders.TempCfgFile))
                    .Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Where(x => x.StartsWith("H"))
                    .ToDictionary(x => x.Split('=')[0], x => x.Split('=')[1]);
                vm.Scope.ScopeData.Clear();
                vm.ChartSeriesDataList.Clear();
                vm.Scope = new Seltefen.Scope.Scope(d.FirmwarerList.First(x => x.CodFirmware == header["HFirmware"]), d.MaskingList.First(x => x.TextCode == header["HMaskingCode"]));

                using (MemoryStream loggerStream = new MemoryStream())
                {
                    zip["Logger.xml"].Extract(loggerStream);
                    loggerStream.Position = 0;
                    vm.Scope.Clear();
                    using (DataTable scopeData = vm.Scope.ScopeData.Copy())
                    {
                        scopeData.ReadXml(loggerStream);
                        vm.Scope.ScopeData = scopeData.Copy();
                    }
                }
                using (MemoryStream markersStream = new MemoryStream())
                {
                    zip["Markers.xml"].Extract(markersStream);
                    markersStream.Position = 0;
                    using (DataTable markersTable = new DataTable("Marker"))
                    {
                        markersTable.Columns.Add("Value", typeof(TimeSpan));
                        markersTable.Columns.Add("Comment");
                        markersTable.Columns.Add("TickTimerApi");
                        markersTable.Columns.Add("Type");
                        markersTable.ReadXml(markersStream);
                        vm.Scope.MarkerAddRange(markersTable.Rows.OfType<DataRow>().Select(r => new Marker
                        {
                            Value = (TimeSpan)r[0],
                            Comment = (string)r[1],
                            TickTimerApi = Convert.ToDouble(r[2]),
                            Type = Convert.ToInt32(r[3])
                        }).ToList());
                    }
                }
                using (MemoryStream seriesStream = new MemoryStream())
                {
                    zip["ChartSeriesData.xml"].Extract(seriesStream);
                    seriesStream.Position = 0;
                    foreach (ChartSeriesData x in (BindingList<ChartSeriesData>)new XmlSerializer(typeof(BindingList<ChartSeriesData>)).Deserialize(seriesStream))
                    {
                        ChartSeriesData series = vm.ChartSeriesDataList.FirstOrDefault(c => c.ParameterName == x.ParameterName);
                        series.Loading = true;
                        series.Offset = x.Offset;
                        series.ColorString = x.ColorString;
                        series.Visible = x.Visible;
                    }
                }
                vm.ChartSeriesDataList.First().LoadedFromFile = true;
                vm.Scope.CheckMinAndMax_All();
                vm.Scope.LoadDone();
                return vm;
            }
        }

        private class Batches : IObserver<ValueLine>
        {
            public int Count;

            public void OnNext(ValueLine value) { }
            public void OnError(Exception error) { }
            public void OnCompleted() => Interlocked.Increment(ref Count);
        }

        private class Redraws : IObserver
        {
            public int Count;

            public void ForceUPropertyChangedEvent() => Interlocked.Increment(ref Count);
        }
    }
}
