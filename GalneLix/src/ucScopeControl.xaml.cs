/*
 * Turns observed sample batches into live LiveCharts series for one group of parameters, chosen by
 * matching Campioni against each entry's TAG. On load, FindLine builds one line per matching
 * parameter, or three filled bands for a STATUS entry, and sets the Y range for the group. If
 * nothing matches, it unsubscribes and asks the ScopeList controls in the main window to
 * re-evaluate their visibility. Each OnCompleted notification runs Read, which adds the latest
 * sample of every parameter to its series by position, rescales Y for RPM, beeps on a pending
 * marker, slides the X window to the stopwatch time and drops old points past 90. The axis limits
 * are notifying properties bound from the XAML, so assigning them is how the view updates. The
 * batches come from the engine's thread, so Read runs on the chart's own thread. When another Scope
 * comes into use (a new model, a file loaded into a new Scope), Scope_LoadDoneEvent subscribes to it
 * and builds the lines again for its series.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Seltefen;
using Seltefen.Priv;
using LiveCharts;
using LiveCharts.Configurations;
using LiveCharts.Defaults;
using LiveCharts.Definitions.Series;
using LiveCharts.Wpf;
using Application = System.Windows.Application;
using Point = System.Windows.Point;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per ucScopeControl.xaml
    /// </summary>
    public partial class ucScopeControl : UserControl, INotifyPropertyChanged, IObserver<ValueLine>
    {

        /// <summary>
        /// Substring matched against each ChartSeriesData TAG to pick this chart's parameters. The
        /// exact values "SCOPERPM" and "SCOPEOBDPERC" also switch on group-specific Y scaling.
        /// </summary>
        public string Campioni { get; set; }

        /// <summary>
        /// Key passed to GetTranslation for the Y axis title; when null, Refresh leaves the title
        /// alone.
        /// </summary>
        public String TradCode { get; set; }
        /// <summary>
        /// Bound as the X label formatter. Like AxisStepX, AxisUnit and MouseCrosshair it raises no
        /// change notification, so the value present when DataContext is set is the one the binding
        /// uses.
        /// </summary>
        public Func<double, string> DateTimeFormatter { get; set; }
        public double AxisStepX { get; set; }

        private double _yAxisStep;

        /// <summary>
        /// Raises AxisStepY on every set so the bound Y separator step follows changes made while
        /// samples arrive.
        /// </summary>
        public double AxisStepY
        {
            get { return _yAxisStep; }
            set
            {
                _yAxisStep = value;
                OnPropertyChanged("AxisStepY");
            }
        }

        public double AxisUnit { get; set; }

        public double MouseCrosshair { get; set; }

        private double _axisMax;

        /// <summary>
        /// X limits are tick counts of elapsed stopwatch time, the same scale as the X values of
        /// the points.
        /// </summary>
        public double AxisMax
        {
            get { return _axisMax; }
            set
            {
                _axisMax = value;
                OnPropertyChanged("AxisMax");
            }
        }

        private double _axisMin;

        public double AxisMin
        {
            get { return _axisMin; }
            set
            {
                _axisMin = value;
                OnPropertyChanged("AxisMin");
            }
        }

        private double _yAxisMax;

        /// <summary>
        /// FindLine sets this to NaN for groups whose maximum it does not fix, and Read raises it
        /// for RPM.
        /// </summary>
        public double AxisYMax
        {
            get { return _yAxisMax; }
            set
            {
                _yAxisMax = value;
                OnPropertyChanged("AxisYMax");
            }
        }
        private double _yAxisMin;

        public double AxisYMin
        {
            get { return _yAxisMin; }
            set
            {
                _yAxisMin = value;
                OnPropertyChanged("AxisYMin");
            }
        }

        /// <summary>
        /// Y threshold for RPM rescaling: only samples above it recompute AxisYMax. FindLine sets
        /// it, and Read never changes it.
        /// </summary>
        double _yAxisMaxCos;

        ChartDiProva PROVA = new ChartDiProva();
        private IDisposable cancellation;
        /// <summary>The Scope whose batches the chart takes.</summary>
        private Seltefen.Scope.Scope followed;

        /// <summary>
        /// Extra seconds added to the 10-second X window by SetAxisLimits and ScrollChart.
        /// </summary>
        public int zoom = 0;
        /// <summary>
        /// Set by FindLine once series are built, so later loads do not add duplicate series.
        /// </summary>
        public bool init = false;

        public ucScopeControl()
        {
            InitializeComponent();

            // Returning here skips the subscription and the DataContext, so in the designer the
            // bindings have no source.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                //nella modalità Designer non serve....
                return;
            }
            
            Subscribe();

            // The X value comes from ElapsedMilliseconds, which Read fills with Time.Ticks, so X
            // is in ticks.
            var mapper = Mappers.Xy<MeasureModel>()
                .X(model => model.ElapsedMilliseconds)   //use DateTime.Ticks as X
                .Y(model => model.Value);          //use the value property as Y

            
            // Registers the mapper globally for MeasureModel, so every chart using that type plots
            // with it.
            LiveCharts.Charting.For<MeasureModel>(mapper);

            // Reads the tick value as a DateTime from year one, so elapsed time prints as minutes
            // and seconds: 75 s = 750,000,000 ticks gives "01:15".
            DateTimeFormatter = value => new DateTime((long)value).ToString("mm:ss");
            
            // One X separator per second, expressed in ticks to match the X values.
            AxisStepX = TimeSpan.FromSeconds(1).Ticks;
            AxisStepY = Double.NaN;
            AxisUnit = TimeSpan.TicksPerSecond;


            //set AxisMin and Max secondo l'orologio del PC
            SetAxisLimits(Dispaccio.Instance.ViewModelOneInstance.Scope.stopWatch.Elapsed);
            // Starting Y range until FindLine replaces it for the matched group.
            AxisYMax = 10;
            AxisYMin = 0;

            // Assigned last so the bindings see the values set above, including the non-notifying
            // ones.
            DataContext = this;
        }

        public void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // FindLine must run before samples are read, because Read adds points to Chart.Series
            // by index.
            FindLine();
            Refresh();
        }

        public void Refresh()
        {
            // Queued on the UI dispatcher, because the axis title belongs to the UI thread.
            this.Dispatcher.BeginInvoke(new Action(() => 
            {
                if (TradCode != null)
                {
                    Y.Title = Dispaccio.Instance.GetTranslation(TradCode);
                }
            }));

        }

        /// <summary>
        /// The returned handle is kept so Unsubscribe can end the subscription.
        /// </summary>
        public virtual void Subscribe()
        {
            cancellation = (followed = Dispaccio.Instance.ViewModelOneInstance.Scope).PROVA.Subscribe(this);
        }

        public virtual void Unsubscribe()
        {
            // Needs Subscribe to have run, since cancellation is only assigned there.
            cancellation.Dispose();
        }

        /// <summary>
        /// Single samples are ignored; the chart only updates when a batch completes.
        /// </summary>
        public virtual void OnNext(ValueLine info)
        {
        }

        public virtual void OnError(Exception e)
        {
            //log, handle, ignore
        }

        /// <summary>
        /// Each completed batch produces exactly one Read, which appends one point per series. It
        /// runs on the chart's thread, once FindLine has built the lines, and only while the Scope
        /// of the batch is still the one in use.
        /// </summary>
        public virtual void OnCompleted()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (init && followed == Dispaccio.Instance.ViewModelOneInstance.Scope)
                {
                    Read();
                }
            }));
        }

        private void Read()
        {
            // Index into Chart.Series. It advances once per ordinary parameter and three times per
            // STATUS entry, matching how many series FindLine created for each.
            int k = 0;
            // Point count per series beyond which the oldest point is dropped on each Read.
            int maxWidth = 90;
            // Sorted by the two characters right after "#SCOPEORD" (9 characters long), compared
            // as text, so "02" precedes "10".
            foreach (ChartSeriesData chartSeriesData in Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.Where(x => x.TAG.Contains(Campioni) && x.ShowInList).OrderBy(x => x.TAG.Substring(x.TAG.IndexOf("#SCOPEORD") + 9, 2)).ToList())
            {
                String tag = chartSeriesData.ParameterName;


                // Takes the first sample whose sender ID equals the parameter name, so every
                // listed parameter is expected to have a sample in the batch.
                double newS = (Dispaccio.Instance.ViewModelOneInstance.Scope.PROVA.samples.Where(x => x.IDSender.IDsender == tag).FirstOrDefault()).IDSender.ValueChart;
                if (tag != "STATUS")
                {
                    ((ucLinea)Chart.Series.ElementAt(k)).MChartValues.ChartValues.Add(new MeasureModel() { ElapsedMilliseconds = (Dispaccio.Instance.ViewModelOneInstance.Scope.PROVA.samples.Where(x => x.IDSender.IDsender == tag).FirstOrDefault()).Time.Ticks, Value = newS });
                    // RPM only: a sample of 4000 against the 3000 threshold gives AxisYMax 5200
                    // and step (int)(5200/500)*500 = 5000. Because the threshold stays fixed, a
                    // later 3500 lowers the maximum to 4550.
                    if (newS > _yAxisMaxCos && (Campioni == "SCOPERPM"))
                    {
                        AxisYMax = newS + ((newS * 30) / 100);
                        if (Campioni == "SCOPERPM")
                            AxisStepY = (int)(AxisYMax / 500) * 500;
                    }
                    k++;
                }
                else
                {
                    // The three STATUS series use an area limit of 0, so a point at -2 draws a
                    // filled band below zero and a point at 0 draws none.
                    MeasureModel CutOffMinus = new MeasureModel() { ElapsedMilliseconds = (Dispaccio.Instance.ViewModelOneInstance.Scope.PROVA.samples.Where(x => x.IDSender.IDsender == tag).FirstOrDefault()).Time.Ticks, Value = -2 };
                    MeasureModel CutOffPlus = new MeasureModel() { ElapsedMilliseconds = (Dispaccio.Instance.ViewModelOneInstance.Scope.PROVA.samples.Where(x => x.IDSender.IDsender == tag).FirstOrDefault()).Time.Ticks, Value = 0 };


                    // The status value chooses one band: 1, 3, 5 or 7 fill the first series
                    // (CUT-OFF), 0 fills the second (BENZFLAG) and 6 fills the third (CONTRIB).
                    // Any other value leaves all three at 0.
                    if (newS == 1 || newS == 3 || newS == 5 || newS == 7)
                    {
                        //aggiungo il valore al grafico f_CutOff_Plus accendendolo
                        ((ucLinea)Chart.Series.ElementAt(k)).MChartValues.ChartValues.Add(CutOffMinus);
                        k++;
                        ((ucLinea)Chart.Series.ElementAt(k)).MChartValues.ChartValues.Add(CutOffPlus);
                        k++;
                        //spengo f_CutOff_Minus 
                        ((ucLinea)Chart.Series.ElementAt(k)).MChartValues.ChartValues.Add(CutOffPlus);
                        k++;
                    }
                    else if (newS == 0)
                    {
                        //aggiungo il valore al grafico f_CutOff_Plus spegnendolo
                        ((ucLinea)Chart.Series.ElementAt(k)).MChartValues.ChartValues.Add(CutOffPlus);
                        k++;
                        ((ucLinea)Chart.Series.ElementAt(k)).MChartValues.ChartValues.Add(CutOffMinus);
                        k++;
                        ((ucLinea)Chart.Series.ElementAt(k)).MChartValues.ChartValues.Add(CutOffPlus);
                        k++;
                    }
                    else if (newS == 6)
                    {
                        ((ucLinea)Chart.Series.ElementAt(k)).MChartValues.ChartValues.Add(CutOffPlus);
                        k++;
                        ((ucLinea)Chart.Series.ElementAt(k)).MChartValues.ChartValues.Add(CutOffPlus);
                        k++;
                        ((ucLinea)Chart.Series.ElementAt(k)).MChartValues.ChartValues.Add(CutOffMinus);
                        k++;
                    }
                    else
                    {
                        ((ucLinea)Chart.Series.ElementAt(k)).MChartValues.ChartValues.Add(CutOffPlus);
                        k++;
                        ((ucLinea)Chart.Series.ElementAt(k)).MChartValues.ChartValues.Add(CutOffPlus);
                        k++;
                        ((ucLinea)Chart.Series.ElementAt(k)).MChartValues.ChartValues.Add(CutOffPlus);
                        k++;
                    }
                }
            }
            // Clearing the flag after the beep makes each marker sound once, not on every
            // following batch.
            if(Dispaccio.Instance.ViewModelOneInstance.Scope.MarkerFlag)
            {
                Dispaccio.Instance.CommonUseIntance.PlayBeep(1000, 200);
                Dispaccio.Instance.ViewModelOneInstance.Scope.MarkerFlag = false;
            }
            // Moves the X window to the current stopwatch time after the new points are added.
            SetAxisLimits(Dispaccio.Instance.ViewModelOneInstance.Scope.stopWatch.Elapsed);

            // Only the first series' count is checked, and each Read removes one point per series,
            // so a steady one point per batch keeps series at about 91 points.
            if (((ucLinea)Chart.Series.FirstOrDefault()).MChartValues.ChartValues.Count > maxWidth)
            {
                // Series with no points are skipped, so RemoveAt(0) is never called on an empty
                // collection.
                for (int i = 0; i < Chart.Series.OfType<ucLinea>().Count(); i++)
                {
                    if (Chart.Series.OfType<ucLinea>().ElementAt(i).MChartValues.ChartValues.Count > 0)
                        Chart.Series.OfType<ucLinea>().ElementAt(i).MChartValues.ChartValues.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Builds the series for Campioni once, in the #SCOPEORD order Read walks them in. When
        /// nothing matches, it detaches this control and makes the ScopeList panels recompute
        /// their visibility.
        /// </summary>
        public void FindLine()
        {
            if(!init)
            {
                if(Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.Where(x => x.TAG.Contains(Campioni) && x.ShowInList).FirstOrDefault() != null)
                    foreach (ChartSeriesData chartSeriesData in Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.Where(x => x.TAG.Contains(Campioni) && x.ShowInList).OrderBy(x => x.TAG.Substring(x.TAG.IndexOf("#SCOPEORD") + 9, 2)))
                    {
                        // Set on the first match, so even a group whose entries add no series
                        // counts as initialised.
                        init = true;
                        ucLinea Serie = new ucLinea();
                        Serie.LineSmoothness = 0;
                        Brush myCol = Brushes.Transparent;
                        // A STATUS entry becomes three series, added in the order Read relies on:
                        // CUT-OFF, BENZFLAG, CONTRIB.
                        if (chartSeriesData.TAG.Contains("STATUS"))
                        {
                            Serie.StrokeThickness = 1;
                            // NaN clears the Y maximum, and the minimum of -1 sits below the zero
                            // line.
                            AxisYMax = Double.NaN;
                            AxisYMin = -1;
                            Serie.Name = "chart_CUT-OFF";
                            Serie.Tag = "STATUS";
                            Serie.Title = "CUT-OFF";
                            Serie.PointGeometry = null;
                            Serie.Stroke = myCol;
                            // Each band uses a transparent stroke and a half-opaque fill, so only
                            // the filled area shows.
                            myCol = (Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#FFFF0000");
                            myCol.Opacity = 0.5;
                            Serie.Fill = myCol;
                            Serie.AreaLimit = 0;
                            Chart.Series.Add(Serie);

                            //doppia serie perché sulla rampa di spegnimento dava problemi
                            Serie = new ucLinea();
                            Serie.LineSmoothness = 0;
                            myCol = Brushes.Transparent;
                            Serie.StrokeThickness = 1;
                            Serie.Name = "chart_BENZFLAG";
                            Serie.Tag = "STATUS";
                            Serie.Title = "BENZFLAG";
                            Serie.PointGeometry = null;
                            Serie.Stroke = myCol;
                            myCol = (Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#FF9ACD32");
                            myCol.Opacity = 0.5;
                            Serie.Fill = myCol;
                            Serie.AreaLimit = 0;
                            Chart.Series.Add(Serie);
                            Serie = new ucLinea();
                            Serie.LineSmoothness = 0;
                            myCol = Brushes.Transparent;
                            Serie.StrokeThickness = 1;
                            Serie.Name = "chart_CONTRIB";
                            Serie.Tag = "STATUS";
                            Serie.Title = "CONTRIB";
                            Serie.PointGeometry = null;
                            Serie.Stroke = myCol;
                            myCol = (Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#FF87CEFA");
                            myCol.Opacity = 0.5;
                            Serie.Fill = myCol;
                            Serie.AreaLimit = 0;
                            Chart.Series.Add(Serie);
                        }
                        else
                        {
                            // Ordinary parameter: the line is drawn in the entry's ColorString
                            // with an initially transparent fill.
                            Serie.StrokeThickness = 1;
                            Serie.Fill = myCol;
                            myCol = (Brush)new System.Windows.Media.BrushConverter().ConvertFromString(chartSeriesData.ColorString);
                            Serie.Stroke = myCol;

                            // Y limits are set again for every entry, so the last matching entry
                            // decides the group's range.
                            AxisYMax = Double.NaN;
                            AxisYMin = 0;
                            // RPM is drawn as a half-opaque filled area in the line colour with no
                            // stroke, starting from 0 to 3000 with a 2500 step.
                            if (Campioni == "SCOPERPM")
                            {
                                myCol = Serie.Stroke;
                                myCol.Opacity = 0.5;
                                Serie.Fill = myCol;
                                Serie.Stroke = Brushes.Transparent;
                                AxisStepY = 2500;
                                AxisYMax = 3000;
                                _yAxisMaxCos = 3000;
                            }
                            else
                            {
                                // Non-RPM charts get 12 units of right margin.
                                Chart.Margin = new Thickness(0, 0, 12, 0);
                            }
                            // OBD percentages get a fixed range of -30 to 30. The threshold of 30
                            // is set too, but Read only rescales RPM.
                            if (Campioni == "SCOPEOBDPERC")
                            {
                                AxisYMax = 30;
                                AxisYMin = -30;
                                _yAxisMaxCos = 30;
                            }
                            Serie.Name = "chart_" + chartSeriesData.ParameterName;
                            Serie.Tag = chartSeriesData.ParameterName;
                            Serie.PointGeometry = null;
                            // Collapsed series still receive points in Read, so their positions in
                            // Chart.Series stay aligned.
                            if (chartSeriesData.Visible)
                                Serie.MChartValues.Visible = Visibility.Visible;
                            else
                                Serie.MChartValues.Visible = Visibility.Collapsed;
                            Chart.Series.Add(Serie);
                        }
                    }
                else
                {
                    // No matching parameters, so this control stops receiving batches.
                    Unsubscribe();
                    // Only acts when the first list entry is not loading, or the list is empty, so a
                    // list that is still filling does not trigger the visibility refresh.
                    if(Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.FirstOrDefault()?.Loading != true)//cioè ci ho pure provato
                    {
                        // Takes the first DockPanel in the main window's panel group whose name
                        // contains "ScopeList".
                        DockPanel FirstDockPanelScopeList = StaticInfo.MainWin.panelGroup.Children.OfType<DockPanel>().ToList().Where(x => x.Name.Contains("ScopeList")).FirstOrDefault();
                        if (FirstDockPanelScopeList.Children != null)
                        {
                            foreach (var ctrl in FirstDockPanelScopeList.Children)
                            {
                                if (ctrl.GetType().ToString().Contains("ScopeList"))
                                {
                                    // Dispatches on the runtime type name because each ScopeList
                                    // class exposes its own x_PropertyChanged; an unlisted type is
                                    // skipped.
                                    switch (ctrl.GetType().ToString())
                                    {
                                        case "GalneLix.ScopeList_01":
                                            ((ScopeList_01)ctrl).x_PropertyChanged(null, new PropertyChangedEventArgs("Visible"));
                                            break;
                                        case "GalneLix.ScopeList_02":
                                            ((ScopeList_02)ctrl).x_PropertyChanged(null, new PropertyChangedEventArgs("Visible"));
                                            break;
                                        case "GalneLix.ScopeList_03":
                                            ((ScopeList_03)ctrl).x_PropertyChanged(null, new PropertyChangedEventArgs("Visible"));
                                            break;
                                        case "GalneLix.ScopeList_04":
                                            ((ScopeList_04)ctrl).x_PropertyChanged(null, new PropertyChangedEventArgs("Visible"));
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised only when someone is subscribed, which the bindings set up in the XAML are.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Another Scope is in use (Dispaccio.Init made a new model, or a loaded file made a new
        /// Scope): the chart leaves the old one, takes the batches of the new one and builds its lines
        /// again for the new series. Nothing changes while the Scope it follows is still in use.
        /// </summary>
        internal void Scope_LoadDoneEvent(object sender, EventArgs e)
        {
            if (followed == Dispaccio.Instance.ViewModelOneInstance.Scope)
            {
                return;
            }
            cancellation.Dispose();
            Subscribe();
            Chart.Series.Clear();
            init = false;
            FindLine();
        }

        /// <summary>
        /// Sliding window, with zoom 0: at 12 s, X spans 2.8 s to 11.8 s. Before 10 s it is fixed
        /// at 0 to 10 s, and zoom widens both cases by its seconds.
        /// </summary>
        public void SetAxisLimits(TimeSpan now)
        {
            if (now.TotalSeconds >= (10 + zoom))
            {
                AxisMax = now.Ticks - TimeSpan.FromSeconds(0.2).Ticks;
                AxisMin = now.Ticks - TimeSpan.FromSeconds(9.2+zoom).Ticks;
            }
            else
            {
                AxisMax = TimeSpan.FromSeconds(10+zoom).Ticks;
                AxisMin = TimeSpan.FromSeconds(0).Ticks;
            }
        }

        /// <summary>
        /// Empties every series. Resets the X window here only if the stopwatch reads zero;
        /// otherwise the next Read moves it.
        /// </summary>
        public void ClearCharts(object sender, RoutedEventArgs e)
        {
            //pulisce il chart
            for (int i = 0; i < Chart.Series.Count; i++)
            {
                // Uses ElementAt(i) over OfType<ucLinea>() for i up to Chart.Series.Count, so
                // every series is expected to be a ucLinea.
                Chart.Series.OfType<ucLinea>().ElementAt(i).MChartValues.ChartValues.Clear();
            }
            TimeSpan now = Dispaccio.Instance.ViewModelOneInstance.Scope.stopWatch.Elapsed;
            if (now.Ticks == 0)//nessun pacchetto letto, mi va bene l'ultimo pacchetto se c'é
            {
                if (Dispaccio.Instance.ViewModelOneInstance.Scope.ScopeData.Rows.Count > 0)
                {
                    // Column 0 of the last ScopeData row is read as a TimeSpan and used as the
                    // current time.
                    now = (TimeSpan)Dispaccio.Instance.ViewModelOneInstance.Scope.ScopeData.Rows.OfType<DataRow>().LastOrDefault().ItemArray[0];
                    SetAxisLimits(now);
                }
                else
                {
                    SetAxisLimits(now);
                }
            }

        }

        /// <summary>
        /// Sets the X window from a scroll range in ticks. A range already as wide as the window is
        /// used as is; any other range is rescaled to the window width.
        /// </summary>
        public void ScrollChart(long From, long To, double Max, double Min)
        {
            double Range = 0;
            double Normalize = 0;

            // Normalize is the window width in ticks, for example 10 s when zoom is 0.
            Range = To - From;
            Normalize = TimeSpan.FromSeconds(10 + zoom).Ticks;

            if (Range == Normalize)
            {
                AxisMin = From;
                AxisMax = To;

            }
            else if (Range != Normalize)
            {
                //calcolo il valore di partenza e normalizzo a 10 secondi
                double p = ((From * 100) / (Max - Range)) * ((Max - Normalize) / 100);

                // p equals From*(Max-Normalize)/(Max-Range). With Max 60 s, Range 20 s, From 20 s
                // and zoom 0, p = 20*50/40 = 25 s, giving a window of 25 s to 35 s.
                AxisMin = p;
                AxisMax = p + TimeSpan.FromSeconds(10 + zoom).Ticks;
            }
        }


        /// <summary>
        /// Converts a pixel position to chart values and returns the point of the first series
        /// nearest in X only.
        /// </summary>
        public ChartPoint Chart_Mouse_Path(Point point)
        {
            // Converting point to real chart value
            Point p = Chart.ConvertToChartValues(point);

            // Getting series that will be in visibility
            ISeriesView series = Chart.Series[0];

            // Get closest point from chart.base.model
            return ClosestPointTo(series, p.X, AxisOrientation.X);
        }

        /// <summary>
        /// Linear scan over the series' points that measures distance on X or Y only, as
        /// orientation selects.
        /// </summary>
        public ChartPoint ClosestPointTo(ISeriesView series, double value, AxisOrientation orientation)
        {
            // Retrieving ChartPoint object with closest X/Y to value
            ChartPoint point = null;
            double distance = Double.PositiveInfinity;
            // For an empty series the loop never runs, and null is returned.
            foreach (ChartPoint chartPoint in series.Values.GetPoints(series))
            {
                double d = Math.Abs((orientation == AxisOrientation.X ? chartPoint.X : chartPoint.Y) - value);
                // A strict comparison keeps the earlier point when two are equally close.
                if (d < distance)
                {
                    point = chartPoint;
                    distance = d;
                }
            }

            return point;
        }
    }
}
