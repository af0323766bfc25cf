/*
 * The scope recorder. It records the parameters of a firmware whose TAG contains "SCOPE" (in their
 * #SCOPEORDnn order) into ScopeData while running: the engine calls Campiona after each polling
 * cycle that read the unit, and every sample also goes to the live charts (PROVA). Markers are
 * kept in time order and handed to SCOPEMARKERS_EX. A pause is taken by the next cycle, which
 * stops the recording and writes ScopeData to LoggerFileTemp, the copy a save zips. A recording
 * file (a zip holding Logger.xml, or an older Logger.xml alone) is read back by ReadLogFileToDT.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Ionic.Zip;
using Seltefen.Models;
using Seltefen.Priv;

namespace Seltefen.Scope
{
    public class Scope
    {
        /// <summary>Default colours of the lines, in their order.</summary>
        private static readonly string[] Palette =
        {
            "#FF1E90FF", "#FFFF4500", "#FF32CD32", "#FFFFD700", "#FF8A2BE2",
            "#FF00CED1", "#FFFF1493", "#FFA0522D", "#FF808000", "#FF4682B4"
        };

        private readonly List<Marker> markers = new List<Marker>();
        private readonly List<IObserver> observers = new List<IObserver>();

        /// <summary>The recorder of the scope parameters of firmware; mask is the mask it goes with.</summary>
        public Scope(Firmware firmware, Masking mask)
        {
            MaskLoad = mask;
            Dispaccio d = Dispaccio.Instance;
            List<Parameter> parameters = new List<Parameter>();
            foreach (FirmwareMessage fm in d.Rep.GetFirmwareMessagesByFirmwareID(false, firmware?.CodFirmware ?? string.Empty))
                foreach (MessageParameter mp in d.Rep.GetAllMessageParametersByMessageID_LISTFull(fm.CodMessage))
                    if ((mp.Parameter.TAG ?? string.Empty).Contains("SCOPE") && !parameters.Any(x => x.Name == mp.Parameter.Name))
                        parameters.Add(mp.Parameter);

            ScopeData = new DataTable("ScopeData");
            ScopeData.Columns.Add("Time", typeof(TimeSpan));
            ScopeData.Columns.Add("MasterTime", typeof(string));
            foreach (Parameter p in parameters.OrderBy(x => x.TAG.Substring(x.TAG.IndexOf("#SCOPEORD") + 9, 2)))
            {
                ScopeData.Columns.Add(p.Name, typeof(string));
                Series.Add(new ChartSeriesData
                {
                    ParameterName = p.Name,
                    TAG = p.TAG,
                    Translation = d.GetTranslation(p.CodTranslation),
                    ShowInList = p.Accessibility != ParametrerAccesibility.NoVisible,
                    Visible = true,
                    DefaultColor = Palette[Series.Count % Palette.Length]
                });
            }
        }

        /// <summary>
        /// The samples: column 0 the time since the start (TimeSpan), MasterTime the clock time
        /// (round-trip text), then one column per line with its value as invariant text, empty
        /// where the model in use has no such parameter.
        /// </summary>
        public DataTable ScopeData { get; set; }

        /// <summary>The lines, one per recorded parameter.</summary>
        internal List<ChartSeriesData> Series { get; } = new List<ChartSeriesData>();

        public ChartDiProva PROVA { get; } = new ChartDiProva();

        /// <summary>Time of the recording; it stands still while stopped.</summary>
        public Stopwatch stopWatch { get; } = new Stopwatch();

        /// <summary>Held while ScopeData, the markers or LoggerFileTemp change.</summary>
        public object ObLock { get; } = new object();

        public bool IsRunning { get; private set; }

        /// <summary>A pause was asked and the next sampling cycle has not yet stopped the recording.</summary>
        public bool Pausa { get; private set; }

        /// <summary>The samples shown come from a file.</summary>
        public bool LoggerMode { get; set; }

        /// <summary>Where the slider over a recording shown stands, in seconds.</summary>
        public int SliderSeconds { get; set; }

        /// <summary>Set by the program when a loaded file made a new Scope.</summary>
        public bool LoadedMessageChanged { get; set; }

        /// <summary>A mark was made while recording; the charts beep once and clear it.</summary>
        public bool MarkerFlag { get; set; }

        /// <summary>The mask this Scope was made for.</summary>
        public Masking MaskLoad { get; }

        /// <summary>The markers in time order (a copy).</summary>
        public List<Marker> Markers
        {
            get
            {
                lock (ObLock)
                    return markers.ToList();
            }
        }

        public void Subscribe(IObserver observer)
        {
            lock (observers)
                if (!observers.Contains(observer))
                    observers.Add(observer);
        }

        /// <summary>Records: goes on with a paused recording, or starts a new one when there is none or a file is shown.</summary>
        public void Start()
        {
            bool fresh;
            lock (ObLock)
            {
                Pausa = false;
                if (IsRunning)
                    return;
                fresh = LoggerMode || ScopeData.Rows.Count == 0;
                if (fresh)
                {
                    ClearData();
                    LoggerMode = false;
                    markers.Add(new Marker { Value = TimeSpan.Zero, Comment = string.Empty, TickTimerApi = TimerApi(), Type = Marker.TypeStart });
                }
                IsRunning = true;
                stopWatch.Start();
            }
            if (fresh)
                MarkersChanged();
        }

        /// <summary>Asks the recording to stop: the next sampling cycle takes its last sample and stops it.</summary>
        public void Pause()
        {
            lock (ObLock)
                if (IsRunning)
                    Pausa = true;
        }

        /// <summary>
        /// One sample of every line from the parameters of the model in use, while recording; a pause
        /// asked stops the recording here, with a stop marker, and writes LoggerFileTemp.
        /// </summary>
        public void Campiona()
        {
            bool stopped;
            lock (ObLock)
            {
                if (!IsRunning)
                    return;
                TimeSpan time = stopWatch.Elapsed;
                ViewModelOne vm = Dispaccio.Instance.ViewModelOneInstance;
                DataRow row = ScopeData.NewRow();
                row[0] = time;
                row["MasterTime"] = DateTime.Now.ToString("o");
                List<ValueLine> samples = new List<ValueLine>();
                foreach (ChartSeriesData s in Series)
                {
                    Parametro p = vm.GetParametroByName(s.ParameterName);
                    if (p == null)
                        continue;
                    double value = (p.Measure == null || p.Measure.Conversion == 0 ? 1 : p.Measure.Conversion) * p.ValueDouble;
                    row[s.ParameterName] = value.ToString(CultureInfo.InvariantCulture);
                    samples.Add(new ValueLine { IDSender = new IDSender { IDsender = s.ParameterName, ValueChart = value }, Time = time });
                }
                ScopeData.Rows.Add(row);
                PROVA.samples = samples;

                stopped = Pausa;
                if (stopped)
                {
                    stopWatch.Stop();
                    IsRunning = false;
                    Pausa = false;
                    markers.Add(new Marker { Value = time, Comment = string.Empty, TickTimerApi = TimerApi(), Type = Marker.TypeStop });
                    string file = Dispaccio.Instance.Folders.LoggerFileTemp;
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    ScopeData.WriteXml(file, XmlWriteMode.WriteSchema);
                }
            }
            PROVA.Completed();
            if (stopped)
                MarkersChanged();
        }

        /// <summary>Empties the recording: samples, markers and time.</summary>
        public void Clear()
        {
            lock (ObLock)
                ClearData();
            MarkersChanged();
        }

        private void ClearData()
        {
            ScopeData.Clear();
            markers.Clear();
            stopWatch.Reset();
            IsRunning = false;
            Pausa = false;
        }

        public void MarkerAdd(Marker marker)
        {
            lock (ObLock)
            {
                markers.Add(marker);
                if (IsRunning)
                    MarkerFlag = true;
            }
            MarkersChanged();
        }

        public void MarkerAddRange(List<Marker> list)
        {
            lock (ObLock)
                markers.AddRange(list);
            MarkersChanged();
        }

        public void MarkerRemove(Marker marker)
        {
            lock (ObLock)
                markers.Remove(marker);
            MarkersChanged();
        }

        /// <summary>
        /// The time span of the recording shown, as ScopeLoad sets it: the slider of ChartData runs
        /// from 0 to its length in seconds (clock times of the first and last sample) in steps of a
        /// second, and the time axis takes the window of the first chart.
        /// </summary>
        public void CheckMinAndMax_All()
        {
            DataRowCollection rows = ScopeData.Rows;
            if (rows.Count < 2)
                return;
            ChartData cd = Dispaccio.Instance.ViewModelOneInstance.ChartData;
            DateTime start = Convert.ToDateTime(rows[0]["MasterTime"].ToString());
            DateTime stop = Convert.ToDateTime(rows[rows.Count - 1]["MasterTime"].ToString());
            cd.XTic.UpdateValue(cd.goChartTimeSpan.Values.First());
            cd.Load(0, 1, stop.Subtract(start).TotalSeconds);
        }

        /// <summary>A recording from a file is in place: it is shown from its start and the observers redraw.</summary>
        public void LoadDone()
        {
            LoggerMode = true;
            SliderSeconds = 0;
            Notify();
        }

        /// <summary>
        /// Reads the samples of a recording file into the Scope in use: the Logger.xml of a zip, or
        /// an older file that is that table alone. The file is read first; only once it has been read
        /// are the samples and markers in use cleared and the file's samples put in their place, so a
        /// file that cannot be read throws and leaves the recording in use as it was.
        /// </summary>
        public static void ReadLogFileToDT(string fileName)
        {
            Scope scope = Dispaccio.Instance.ViewModelOneInstance.Scope;
            DataTable dt = scope.ScopeData.Clone();
            if (ZipFile.IsZipFile(fileName))
            {
                using (ZipFile zip = ZipFile.Read(fileName))
                using (MemoryStream ms = new MemoryStream())
                {
                    zip["Logger.xml"].Extract(ms);
                    ms.Position = 0;
                    dt.ReadXml(ms);
                }
            }
            else
            {
                dt.ReadXml(fileName);
            }
            scope.Clear();
            lock (scope.ObLock)
                scope.ScopeData = dt;
        }

        private static double TimerApi()
        {
            return Dispaccio.Instance.MotoreComunicazione?.TimerApi.AbsoluteTimemSec ?? 0;
        }

        /// <summary>The markers changed: they are kept in time order, SCOPEMARKERS_EX takes them and the observers are told.</summary>
        private void MarkersChanged()
        {
            List<KeyValuePair<TimeSpan, string>> list;
            lock (ObLock)
            {
                markers.Sort((a, b) => a.Value.CompareTo(b.Value));
                list = markers.Select(x => new KeyValuePair<TimeSpan, string>(x.Value, x.Comment)).ToList();
            }
            Dispaccio.Instance.ViewModelOneInstance?.SCOPEMARKERS_EX.SetValore(list);
            Notify();
        }

        private void Notify()
        {
            IObserver[] list;
            lock (observers)
                list = observers.ToArray();
            foreach (IObserver o in list)
                o.ForceUPropertyChangedEvent();
        }
    }
}
