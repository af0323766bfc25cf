/*
 * Reloads a saved recording archive into the running application.
 * ConfigFileLoader.LoadConfigurationFromZip opens the chosen file as a zip or, failing that,
 * decrypts its bytes with CriptCom and tries again. It then writes the configuration entry,
 * encrypted, to the temp config path and lets sharedCommon read it; when offline loading is
 * allowed, it also reinitialises Dispaccio and refreshes all parameters on a background thread.
 * Header codes parsed from the config are compared with the firmware and mask in use to decide
 * whether Scope is rebuilt, before samples, markers and chart series are read from their own
 * entries. The small nested classes carry the captured values and predicates those lookups use,
 * and AlertMessageRequest shows or reuses one info window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using Ionic.Zip;
using Seltefen;
using Seltefen.Models;
using Seltefen.Priv;
using Microsoft.Win32;

namespace GalneLix
{
    public partial class CommonUseWin : CommonUse
    {
        private sealed partial class DeferredActions
        {
            /// <summary>
            /// Blocks the calling thread for two seconds, then clears IsSkippingInstallerData; on
            /// the UI thread this would freeze the window for that time.
            /// </summary>
            internal void ClearInstallerSkipAfterDelay()
            {
                Thread.Sleep(2000);
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = false;
            }

            internal void ClearInstallerSkipAfterDelayAlt()
            {
                Thread.Sleep(2000);
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = false;
            }

            /// <summary>
            /// Compares Map.Type with the current map type enum cast to int, so the enum's
            /// underlying values must use the same numbering as Map.Type.
            /// </summary>
            internal bool IsCurrentMapType(Map x)
            {
                return x.Type == (int)Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.CurrentMapType;
            }

            internal bool IsCurrentMapTypeAlt(Map x)
            {
                return x.Type == (int)Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.CurrentMapType;
            }

            internal bool IsCurrentMapTypeAltTwo(Map x)
            {
                return x.Type == (int)Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.CurrentMapType;
            }

            internal bool IsCurrentMapTypeAltThree(Map x)
            {
                return x.Type == (int)Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.CurrentMapType;
            }

            /// <summary>
            /// Sets the main window's cursor directly, so it must run on the thread that owns that
            /// window.
            /// </summary>
            internal void ShowWaitCursor()
            {
                StaticInfo.MainWin.Cursor = Cursors.Wait;
            }

            /// <summary>
            /// Matches on the key's string form, so both an int 0 and a string "0" key qualify.
            /// </summary>
            internal bool IsZeroKeyEntry(KeyValuePair<object, ComboboxItemDefinition> x)
            {
                return x.Key.ToString() == "0";
            }

            internal void ClearInstallerSkipAfterDelayThird()
            {
                Thread.Sleep(2000);
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = false;
            }

            /// <summary>
            /// Uses a substring test against the temp config file's base name, so any entry whose
            /// name merely contains that text also matches.
            /// </summary>
            internal bool IsTempConfigZipEntry(ZipEntry x)
            {
                return x.FileName.Contains(Path.GetFileNameWithoutExtension(Dispaccio.Instance.Folders.TempCfgFile));
            }

            /// <summary>
            /// Exact, case-sensitive comparison with the entry's FileName as stored in the archive.
            /// </summary>
            internal bool IsLoggerXmlEntry(ZipEntry x)
            {
                return x.FileName == "Logger.xml";
            }

            internal bool IsMarkersXmlEntry(ZipEntry x)
            {
                return x.FileName == "Markers.xml";
            }

            internal bool IsChartSeriesXmlEntry(ZipEntry x)
            {
                return x.FileName == "ChartSeriesData.xml";
            }

            /// <summary>
            /// Copies offset, colour and visibility from a loaded series onto the live series with
            /// the same ParameterName; loaded series with no live counterpart are skipped.
            /// </summary>
            internal void UpdateChartSeriesData(ChartSeriesData x)
            {
                ChartSeriesData series = Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.FirstOrDefault(c => c.ParameterName == x.ParameterName);
                if (series != null)
                {
                    series.Offset = x.Offset;
                    series.ColorString = x.ColorString;
                    series.Visible = x.Visible;
                }
            }

            /// <summary>
            /// Fixed Map.Type tests; each predicate compares the map's Type with its literal number
            /// only.
            /// </summary>
            internal bool HasMapTypeOne(Map x)
            {
                return x.Type == 1;
            }

            internal bool HasMapTypeTwo(Map x)
            {
                return x.Type == 2;
            }

            internal bool HasMapTypeOneAlt(Map x)
            {
                return x.Type == 1;
            }

            internal bool HasMapTypeOneAltTwo(Map x)
            {
                return x.Type == 1;
            }

            internal bool HasMapTypeTwoAlt(Map x)
            {
                return x.Type == 2;
            }

            internal bool HasMapTypeFour(Map x)
            {
                return x.Type == 4;
            }

            internal bool HasMapTypeThree(Map x)
            {
                return x.Type == 3;
            }

            /// <summary>
            /// Waits one second, refreshes the main window with false, and clears
            /// IsSkippingInstallerData only after that refresh returns.
            /// </summary>
            internal void RefreshMainWindowAfterDelay()
            {
                Thread.Sleep(1000);
                Dispaccio.Instance.CommonUseIntance.RefreshMainWindow(false);
                Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.IsSkippingInstallerData = false;
            }

            internal bool HasMapTypeFive(Map x)
            {
                return x.Type == 5;
            }

            internal bool HasMapTypeFiveAlt(Map x)
            {
                return x.Type == 5;
            }

            internal bool HasMapTypeSix(Map x)
            {
                return x.Type == 6;
            }

            internal bool HasMapTypeFiveAltTwo(Map x)
            {
                return x.Type == 5;
            }

            internal bool HasMapTypeTwoAltTwo(Map x)
            {
                return x.Type == 2;
            }

            internal bool HasMapTypeThreeAlt(Map x)
            {
                return x.Type == 3;
            }

            internal bool HasMapTypeSeven(Map x)
            {
                return x.Type == 7;
            }

            /// <summary>
            /// After two seconds SkipRecal is cleared before RecalcAll, so the recalculation runs
            /// with skipping already turned off.
            /// </summary>
            internal void RecalcLineSamplesAfterDelay()
            {
                Thread.Sleep(2000);
                Dispaccio.Instance.ViewModelOneInstance.LineSampleData.SkipRecal = false;
                Dispaccio.Instance.ViewModelOneInstance.LineSampleData.RecalcAll();
            }

            internal bool HasMapTypeZero(Map x)
            {
                return x.Type == 0;
            }

            internal bool HasMapTypeEleven(Map x)
            {
                return x.Type == 11;
            }

            internal bool HasMapTypeSevenAlt(Map x)
            {
                return x.Type == 7;
            }

            internal void ShowWaitCursorAlt()
            {
                StaticInfo.MainWin.Cursor = Cursors.Wait;
            }
        }

        /// <summary>
        /// Holds a target message; MatchesMessageCode compares CodMessage with it, and Matcher can
        /// keep a delegate to that method.
        /// </summary>
        private sealed class MessageFilter
        {
            public MessageParameter Message;
            public Func<MessageParameter, bool> Matcher;

            internal bool MatchesMessageCode(MessageParameter x)
            {
                return x.CodMessage == Message.CodMessage;
            }
        }

        /// <summary>
        /// Only key is compared with Map.Type; maptype is kept alongside and not read by this
        /// predicate.
        /// </summary>
        private sealed class MapTypeFilter
        {
            public string maptype;
            public int key;

            internal bool MatchesMapType(Map x)
            {
                return x.Type == key;
            }
        }

        /// <summary>
        /// Carries the chosen file dialog and owning window into the load; UpdateAction caches the
        /// delegate so repeated RunUpdateOnUiThread calls reuse it.
        /// </summary>
        private sealed class ConfigFileLoader
        {
            public OpenFileDialog FileDialog;
            public CommonUseWin Owner;
            public Action UpdateAction;

            /// <summary>
            /// BeginInvoke queues the load and returns at once; LoadConfigurationFromZip later runs
            /// on the UI thread.
            /// </summary>
            internal void RunUpdateOnUiThread()
            {
                Application.Current.Dispatcher.BeginInvoke(UpdateAction ?? (UpdateAction = new Action(LoadConfigurationFromZip)));
            }

            internal void LoadConfigurationFromZip()
            {
                // Holds the progress message open for the whole load; every exit below sets
                // CanCloseUpdateMessage back to true and calls UpdateMSGClose.
                Owner.CanCloseUpdateMessage = false;
                Owner.UpdateMSGShow();
                // LoadedFromFile on the first series stays false while loading and is set true
                // again at each exit; an empty ChartSeriesDataList makes this line throw.
                Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.FirstOrDefault().LoadedFromFile = false;
                CriptCom cript = new CriptCom(true);
                // The second argument makes DotNetZip test-extract the entries, so a file with a
                // zip signature but unreadable entries counts as not a zip.
                bool isZip = ZipFile.IsZipFile(FileDialog.FileName, true);
                ZipFile zip = null;
                MemoryStream decryptedStream = null;
                if (isZip)
                {
                    zip = new ZipFile(FileDialog.FileName);
                }
                else
                {
                    // A file that is not a plain zip is read whole, decrypted in memory and
                    // checked again; an encrypted archive becomes a readable zip here, while any
                    // other content fails the second check.
                    byte[] fileContent = File.ReadAllBytes(FileDialog.FileName);
                    fileContent = cript.DecriptMsg(fileContent);
                    decryptedStream = new MemoryStream(fileContent);
                    isZip = ZipFile.IsZipFile(decryptedStream, true);
                    // Rewound after the check so ZipFile.Read starts from the first byte.
                    decryptedStream.Position = 0;
                    if (isZip)
                    {
                        zip = ZipFile.Read(decryptedStream);
                    }
                    else
                    {
                        // Unrecognised format: alerts the user, logs the file name, releases and
                        // closes the progress message and restores LoadedFromFile, leaving the
                        // current data untouched.
                        decryptedStream.Dispose();
                        Owner.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_633"), true);
                        Dispaccio.Instance.WriteErr("Il file \"" + FileDialog.FileName + "\" non ha un formato riconosciuto dall'oscilloscopio");
                        Owner.CanCloseUpdateMessage = true;
                        Owner.UpdateMSGClose();
                        Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.FirstOrDefault().LoadedFromFile = true;
                        return;
                    }
                }

                // Captured before the config is read and Dispaccio is reinitialised, so the
                // compatibility checks below compare the file with the firmware and mask in use
                // before the load.
                Firmware firmwareInUse = Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareInUse;
                Masking maskRead = Dispaccio.Instance.ViewModelOneInstance.FirmManager.MaskRead;

                // FileMode.Create truncates any config left at the temp path by an earlier load.
                using (FileStream cfgFile = new FileStream(Dispaccio.Instance.Folders.TempCfgFile, FileMode.Create))
                {
                    MemoryStream cfgStream = new MemoryStream();
                    ZipEntry cfgEntry = zip.Entries.FirstOrDefault(x => x.FileName.Contains(Path.GetFileNameWithoutExtension(Dispaccio.Instance.Folders.TempCfgFile)));
                    // An archive lacking the config, Logger.xml, Markers.xml or ChartSeriesData.xml
                    // entry is refused as an unrecognised format before anything is applied: the
                    // archive is released, the user alerted, the progress message closed and
                    // LoadedFromFile restored.
                    if (cfgEntry == null || !zip.Entries.Any(x => x.FileName == "Logger.xml") || !zip.Entries.Any(x => x.FileName == "Markers.xml") || !zip.Entries.Any(x => x.FileName == "ChartSeriesData.xml"))
                    {
                        zip.Dispose();
                        Owner.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_633"), true);
                        Owner.CanCloseUpdateMessage = true;
                        Owner.UpdateMSGClose();
                        Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.FirstOrDefault().LoadedFromFile = true;
                        return;
                    }
                    cfgStream.Position = 0;
                    cfgEntry.Extract(cfgStream);
                    cfgStream.Position = 0;
                    StreamReader reader = new StreamReader(cfgStream, Encoding.UTF8);
                    cfgStream.Position = 0;
                    string cfgText = reader.ReadToEnd();
                    // The writer targets the same MemoryStream the text was read from; plain text
                    // is overwritten from position 0 with its encrypted form.
                    using (StreamWriter writer = new StreamWriter(cfgStream))
                    {
                        if (!cript.IsCripted(cfgText))
                        {
                            StringBuilder encrypted = new StringBuilder();
                            // Each non-empty line is encrypted one character at a time with
                            // VettCript and written as two uppercase hex digits, then a newline; a
                            // three-character line such as "A=1" becomes six hex characters, and
                            // blank lines are dropped.
                            foreach (string line in cfgText.Split(new string[] { Environment.NewLine, "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries))
                            {
                                for (int k = 0; k < line.Length; k++)
                                {
                                    encrypted.Append(cript.VettCript((byte)line[k]).ToString("X2"));
                                }
                                encrypted.Append(Environment.NewLine);
                            }
                            cfgStream.Position = 0;
                            writer.Write(encrypted.ToString());
                            writer.Flush();
                        }
                        // Text that is already encrypted is copied unchanged, so the temp file
                        // always receives encrypted content.
                        cfgStream.Position = 0;
                        cfgStream.CopyTo(cfgFile);
                        cfgFile.Flush();
                        cfgStream.Dispose();
                        reader.Dispose();
                    }
                }

                // Only an OK result from this first read leads to stopping communication and, if
                // allowed, reinitialising.
                if (Owner.sharedCommon.ReadConfigurationFromFile(Dispaccio.Instance.Folders.TempCfgFile) == EnumReadDataFile.OK)
                {
                    // The communication engine is stopped, closed and disposed only when not
                    // offline, the engine exists and its port is open.
                    if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode != EnumWorkingMode.OFFLINE
                        && Dispaccio.Instance.MotoreComunicazione != null
                        && Dispaccio.Instance.MotoreComunicazione.PortOpen())
                    {
                        Dispaccio.Instance.MotoreComunicazione.ComunicationStop(true);
                        Dispaccio.Instance.MotoreComunicazione.PortClose();
                        Dispaccio.Instance.MotoreComunicazione.Dispose();
                    }
                    if (Owner.sharedCommon.CanLoadOffline())
                    {
                        Dispaccio.Instance.Init();
                        // Superset is looked up by the firmware's IDSuperset, or by id 1 when it
                        // has none; FirstOrDefault leaves it null if no superset matches.
                        if (Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareInUse.IDSuperset.HasValue)
                            Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareInUse.Superset = Dispaccio.Instance.Rep.GetAllSupersets().FirstOrDefault(x => x.IDSuperset == Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareInUse.IDSuperset);
                        else
                            Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareInUse.Superset = Dispaccio.Instance.Rep.GetAllSupersets().FirstOrDefault(x => x.IDSuperset == 1);
                        // Each message gets a fresh zero-filled 128-byte LastRead buffer,
                        // discarding what was read in the previous session.
                        for (int m = 0; m < Dispaccio.Instance.MessageList.Count; m++)
                        {
                            Dispaccio.Instance.MessageList[m].LastRead = new byte[128];
                        }
                        // The config is read again after Init so the reinitialised state receives
                        // the file's values.
                        Owner.sharedCommon.ReadConfigurationFromFile(Dispaccio.Instance.Folders.TempCfgFile);
                        Dispaccio.Instance.CommonUseIntance.CanCloseUpdateMessage = false;
                        Dispaccio.Instance.CommonUseIntance.UpdateMSGShow();
                        // The parameter update runs on a background STA thread at highest
                        // priority; the rest of the load goes on without waiting for it, so both
                        // run at the same time.
                        Thread updateThread = new Thread(() =>
                        {
                            Owner.sharedCommon.UpdateAllParameterFromFile(EnumConstByte.ALL_PARAMETERS, true);
                        });
                        updateThread.SetApartmentState(ApartmentState.STA);
                        updateThread.IsBackground = true;
                        updateThread.Priority = ThreadPriority.Highest;
                        updateThread.Start();
                    }
                }

                // Reads the temp file back and decrypts it to plain text for header parsing,
                // whichever branch above wrote it.
                string cfgContent = File.ReadAllText(Dispaccio.Instance.Folders.TempCfgFile);
                cfgContent = cript.DecriptMsg(cfgContent);
                string[] cfgLines = cfgContent.Split(new string[] { Environment.NewLine, "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
                Dictionary<string, string> splittedLines = new Dictionary<string, string>();
                // Lines containing '=' become key/value pairs; splitting at every '=' keeps only
                // the text up to a second '=', so "HFirmware=AB=1" yields value "AB". Lines
                // without '=' are ignored, and a repeated key makes Add throw.
                for (int n = 0; n < cfgLines.Length; n++)
                {
                    if (cfgLines[n].Contains("="))
                    {
                        string[] keyValue = cfgLines[n].Split(new string[] { "=" }, StringSplitOptions.None);
                        splittedLines.Add(keyValue[0], keyValue[1]);
                    }
                }

                // loadScope turns true only in the branches below where the file's firmware, and
                // mask where needed, are known; failed branches show the alert and keep the
                // existing Scope.
                bool loadScope = false;
                // The predicates index HFirmware and HMaskingCode directly, so a file lacking
                // either key throws once a non-empty list is searched.
                FirmwareMaskingFilter filter = new FirmwareMaskingFilter { splittedLines = splittedLines };
                Firmware fileFirmware = Dispaccio.Instance.FirmwarerList.FirstOrDefault(filter.MatchesFirmwareCode);
                Masking fileMask = Dispaccio.Instance.MaskingList.FirstOrDefault(filter.MatchesMaskingCode);
                // Without HDistribution no check runs and loadScope stays false, so the logged
                // data is loaded into the existing Scope.
                if (splittedLines.ContainsKey("HDistribution"))
                {
                    // When Execution.Ver is false, the distribution must match exactly; with the
                    // same mask a known, different firmware rebuilds Scope, e.g. file "F2" against
                    // "F1" in use with "F2" listed, while the same firmware shows the alert.
                    if (!Execution.Ver)
                    {
                        if (Dispaccio.Instance.DistributionInUse.CodDistribution == splittedLines["HDistribution"])
                        {
                            if (maskRead?.TextCode == splittedLines["HMaskingCode"])
                            {
                                // Both branches compare firmware codes, but this one uses the
                                // firmware captured before the load and the else-if uses the
                                // current FirmwareInUse after reinitialisation.
                                if (Dispaccio.Instance.ViewModelOneInstance.Scope.MaskLoad != null)
                                {
                                    if (firmwareInUse.CodFirmware != splittedLines["HFirmware"] && fileFirmware != null)
                                        loadScope = true;
                                    else
                                        Dispaccio.Instance.CommonUseIntance.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_240"), true);
                                }
                                else if (Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareInUse.CodFirmware != splittedLines["HFirmware"] && fileFirmware != null)
                                    loadScope = true;
                                else
                                    Dispaccio.Instance.CommonUseIntance.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_240"), true);
                            }
                            else if (fileMask != null && fileFirmware != null)
                                loadScope = true;
                            else
                                Dispaccio.Instance.CommonUseIntance.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_240"), true);
                        }
                        else
                            Dispaccio.Instance.CommonUseIntance.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_240"), true);
                    }
                    else if (maskRead?.TextCode == splittedLines["HMaskingCode"])
                    {
                        // When Execution.Ver is true, distribution is not checked, and the same
                        // mask with the same firmware neither rebuilds Scope nor shows an alert.
                        if (firmwareInUse.CodFirmware != splittedLines["HFirmware"])
                        {
                            if (fileFirmware != null)
                                loadScope = true;
                            else
                                Dispaccio.Instance.CommonUseIntance.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_240"), true);
                        }
                    }
                    else if (fileMask != null && fileFirmware != null)
                        loadScope = true;
                    else
                        Dispaccio.Instance.CommonUseIntance.AlertMSGShow(Dispaccio.Instance.GetTranslation("txt_240"), true);
                }

                // Rebuilding clears the old samples and series, then creates a Scope for the
                // file's firmware and mask and flags LoadedMessageChanged.
                if (loadScope)
                {
                    Dispaccio.Instance.ViewModelOneInstance.Scope.ScopeData.Clear();
                    Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.Clear();
                    Dispaccio.Instance.ViewModelOneInstance.Scope = new Seltefen.Scope.Scope(fileFirmware, fileMask);
                    for (int s = 0; s < Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.Count; s++)
                    {
                        Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList[s].Loading = false;
                    }
                    Dispaccio.Instance.ViewModelOneInstance.Scope.LoadedMessageChanged = true;
                }

                // Logger.xml is read into a copy of ScopeData so the existing columns and types
                // shape the parse; a second copy then becomes ScopeData, and the using disposes
                // only the intermediate table.
                using (MemoryStream loggerStream = new MemoryStream())
                {
                    zip.Entries.FirstOrDefault(x => x.FileName == "Logger.xml").Extract(loggerStream);
                    loggerStream.Position = 0;
                    Dispaccio.Instance.ViewModelOneInstance.Scope.Clear();
                    using (DataTable scopeData = Dispaccio.Instance.ViewModelOneInstance.Scope.ScopeData.Copy())
                    {
                        scopeData.ReadXml(loggerStream);
                        Dispaccio.Instance.ViewModelOneInstance.Scope.ScopeData = scopeData.Copy();
                    }
                }

                using (MemoryStream markersStream = new MemoryStream())
                {
                    zip.Entries.FirstOrDefault(x => x.FileName == "Markers.xml").Extract(markersStream);
                    markersStream.Position = 0;
                    // Columns are declared before ReadXml so Value is parsed as TimeSpan; rows are
                    // read by position, so the column order must match Value, Comment,
                    // TickTimerApi, Type.
                    using (DataTable markersTable = new DataTable("Marker"))
                    {
                        markersTable.Columns.Add("Value", typeof(TimeSpan));
                        markersTable.Columns.Add("Comment");
                        markersTable.Columns.Add("TickTimerApi");
                        markersTable.Columns.Add("Type");
                        markersTable.ReadXml(markersStream);
                        List<Seltefen.Scope.Marker> markers = new List<Seltefen.Scope.Marker>();
                        DataRow[] rows = markersTable.Rows.OfType<DataRow>().ToArray();
                        for (int r = 0; r < rows.Length; r++)
                        {
                            markers.Add(new Seltefen.Scope.Marker
                            {
                                Value = (TimeSpan)rows[r][0],
                                Comment = (string)rows[r][1],
                                TickTimerApi = Convert.ToDouble(rows[r][2]),
                                Type = Convert.ToInt32(rows[r][3])
                            });
                        }
                        Dispaccio.Instance.ViewModelOneInstance.Scope.MarkerAddRange(markers);
                    }
                }

                // Series settings deserialize as a BindingList; the matcher's Index advances with
                // the loop, so the one cached Predicate always compares against the current loaded
                // item, and matched live series are marked Loading before their values are copied.
                using (MemoryStream seriesStream = new MemoryStream())
                {
                    zip.Entries.FirstOrDefault(x => x.FileName == "ChartSeriesData.xml").Extract(seriesStream);
                    seriesStream.Position = 0;
                    BindingList<ChartSeriesData> loadedSeries = (BindingList<ChartSeriesData>)new XmlSerializer(typeof(BindingList<ChartSeriesData>)).Deserialize(seriesStream);
                    ChartSeriesMatcher matcher = new ChartSeriesMatcher { Items = loadedSeries.ToArray() };
                    for (matcher.Index = 0; matcher.Index < matcher.Items.Length; matcher.Index++)
                    {
                        ChartSeriesData series = Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.FirstOrDefault(matcher.Predicate ?? (matcher.Predicate = matcher.MatchesChartSeriesParameter));
                        if (series != null)
                        {
                            series.Loading = true;
                            series.Offset = matcher.Items[matcher.Index].Offset;
                            series.ColorString = matcher.Items[matcher.Index].ColorString;
                            series.Visible = matcher.Items[matcher.Index].Visible;
                        }
                    }
                }
                // Every entry has been read; disposing the archive releases the file it holds open.
                zip.Dispose();

                // Marks the load finished, recomputes minima and maxima, signals LoadDone, then
                // releases and closes the progress message held since the start.
                Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.FirstOrDefault().LoadedFromFile = true;
                Dispaccio.Instance.ViewModelOneInstance.Scope.CheckMinAndMax_All();
                Dispaccio.Instance.ViewModelOneInstance.Scope.LoadDone();
                MainSystem.NotifyPropertyChanged("LoggerMode");
                Owner.CanCloseUpdateMessage = true;
                Owner.UpdateMSGClose();
            }
        }

        /// <summary>
        /// Holds the parsed header so its predicates can read HFirmware and HMaskingCode by key.
        /// </summary>
        private sealed class FirmwareMaskingFilter
        {
            public Dictionary<string, string> splittedLines;

            internal bool MatchesFirmwareCode(Firmware x)
            {
                return x.CodFirmware == splittedLines["HFirmware"];
            }

            internal bool MatchesMaskingCode(Masking x)
            {
                return x.TextCode == splittedLines["HMaskingCode"];
            }
        }

        /// <summary>
        /// Index is read when the predicate runs, not when it is created, so one cached Predicate
        /// serves every loop iteration.
        /// </summary>
        private sealed class ChartSeriesMatcher
        {
            public ChartSeriesData[] Items;
            public int Index;
            public Func<ChartSeriesData, bool> Predicate;

            internal bool MatchesChartSeriesParameter(ChartSeriesData c)
            {
                return c.ParameterName == Items[Index].ParameterName;
            }
        }

        /// <summary>
        /// text and closeButton must be set before ShowMessageWindow runs.
        /// </summary>
        private sealed class AlertMessageRequest
        {
            public string text;
            public bool closeButton;

            /// <summary>
            /// At most one MessageToUser is used: an open one is updated in place, otherwise a new
            /// topmost window is created and shown.
            /// </summary>
            internal void ShowMessageWindow()
            {
                MessageToUser messageWindow = null;
                // If several are open, the last one enumerated is the one updated.
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.GetType() == typeof(MessageToUser))
                        messageWindow = (MessageToUser)window;
                }
                if (messageWindow == null)
                {
                    messageWindow = new MessageToUser();
                    // Owner is set only when the main window is loaded, because WPF rejects an
                    // owner window that has not been shown.
                    if (StaticInfo.MainWin != null && StaticInfo.MainWin.IsLoaded)
                        messageWindow.Owner = StaticInfo.MainWin;
                    ViewModelOne viewModel = Dispaccio.Instance.ViewModelOneInstance;
                    // IsOffline is false when the view model does not exist yet.
                    messageWindow.IsOffline = viewModel != null && viewModel.ApplicationStatus.SwWorkingMode == EnumWorkingMode.OFFLINE;
                    messageWindow.TextToShow = text;
                    messageWindow.CloseButtonVisible = closeButton;
                    messageWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    messageWindow.Title = "Info";
                    messageWindow.Topmost = true;
                    // Any exception from Show is discarded and the method returns normally.
                    try
                    {
                        messageWindow.Show();
                    }
                    catch
                    {
                    }
                }
                else
                {
                    messageWindow.TextToShow = text;
                    messageWindow.CloseButtonVisible = closeButton;
                    // After the new text and button flag are set, the existing window's Loaded
                    // handler is called directly with null sender and args.
                    messageWindow.Window_Loaded(null, null);
                }
            }
        }
    }
}
