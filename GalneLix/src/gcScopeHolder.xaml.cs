/*
 * Draws the samples recorded in ScopeData into the six stacked ucScopeControl charts, sizes their
 * Y axes from the plotted values, and handles mouse input on every chart. That input drives a
 * crosshair and tooltip that stay in step across all charts, and lets the user select, add and
 * remove time markers. Each drawing method copies ScopeData, turns column 0 (TimeSpan sample
 * times) into tick counts for X and each series column into doubles for Y, and turns the STATUS
 * column into 0/−1 step traces. Axis scaling goes through the fields MaxValGraph, MinValGraph and
 * MaxEMinOBD, which are shared by all charts and kept between calls. Markers are the TimeSpan keys
 * of SCOPEMARKERS_EX Options, drawn as red dashed AxisSection lines on every chart's X axis, and
 * blue marks the selected one. The mouse handlers are attached by CrossHair, so DrowChart,
 * DrowLine or CrossHair must run before the mouse features respond; the holder runs CrossHair once
 * it is built, and CrossHair detaches the handlers before attaching them, so each chart holds one
 * copy of each however often it runs. Stored values are read as
 * the Scope writes them, invariant text. The holder follows the Scope in use (Follow), draws a
 * recording from a file when one is in place (ShowLoggerMode) and a part of it (DrowSegmentAt).
 */
using Seltefen;
using Seltefen.Priv;
using Seltefen.Scope;
using LiveCharts;
using LiveCharts.Wpf;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for gcScopeHolder.xaml
    /// </summary>
    public partial class gcScopeHolder : gcBase, IObserver
    {
        /// <summary>
        /// Holds the points captured by SaveLastSample: one entry per line, keyed by the chart's
        /// Name followed by the line's Name, with a copy of the line's points. Every call appends
        /// another full set, so QuickLoad's lookup by key takes the earliest saved entry for that
        /// line; QuickLoad empties the list once it has restored them.
        /// </summary>
        private List<KeyValuePair<string, List<MeasureModel>>> Quick_Save = new List<KeyValuePair<string, List<MeasureModel>>>();
        /// <summary>
        /// QuickLoad acts only when this is true; when it is false, QuickLoad returns without
        /// clearing anything.
        /// </summary>
        public bool IsAlreadyStarted;
        /// <summary>
        /// Largest non-OBD value seen by TrovaMax. It starts at 0 and only ever rises, and it is
        /// shared by all charts, so a large trace drawn earlier in another chart or call can raise
        /// a later chart's Y maximum.
        /// </summary>
        private double MaxValGraph;
        /// <summary>
        /// Candidate for the lower Y limit of non-OBD charts. It starts at 0 and is only ever
        /// assigned −1, when a visible STATUS line is processed, so it can pull AxisYMin down to 0
        /// or −1.
        /// </summary>
        private double MinValGraph;

        /// <summary>
        /// Index 0 holds the maximum and index 1 the minimum of the last OBD series passed to
        /// maxEminOBD. Each call overwrites both values, so when there are several OBD series the
        /// last one processed decides the SCOPEOBDPERC axis.
        /// </summary>
        private double[] MaxEMinOBD = new double[2];
        /// <summary>The Scope the holder and its charts are subscribed to.</summary>
        private Seltefen.Scope.Scope followed;
        public gcScopeHolder()
        {
            InitializeComponent();
            // Subscribes only after InitializeComponent has run, so the named chart controls from
            // the XAML already exist when this holder is registered with the Scope model.
            (followed = Dispaccio.Instance.ViewModelOneInstance.Scope).Subscribe(this);
            // The marker handlers answer while recording as well, before any drawing.
            CrossHair();
        }

        /// <summary>
        /// Another Scope is in use (a new model at each connection, or a file loaded into a new
        /// Scope): the holder subscribes to it and each chart takes its batches and its lines.
        /// </summary>
        public void Follow()
        {
            if (followed == Dispaccio.Instance.ViewModelOneInstance.Scope)
            {
                return;
            }
            (followed = Dispaccio.Instance.ViewModelOneInstance.Scope).Subscribe(this);
            foreach (ucScopeControl chart in new ChildControls().GetChildren(this, 1).OfType<ucScopeControl>())
            {
                chart.Scope_LoadDoneEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A recording from a file is in place (LoggerMode): the live points are kept aside and the
        /// recording is drawn from its start, every line to be drawn again. Once recording goes on
        /// (LoggerMode false), the charts are emptied and take back the live points kept aside.
        /// </summary>
        public void ShowLoggerMode()
        {
            if (followed.LoggerMode)
            {
                SaveLastSample();
                IsAlreadyStarted = true;
                Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.ForEach(x => x.Loaded = false);
                RemoveEvents();
                DrowChart();
            }
            else
            {
                QuickLoad();
                IsAlreadyStarted = false;
            }
        }

        /// <summary>
        /// Draws the part of the recording shown that starts at seconds and is as wide as the time
        /// window in use (ChartData.XTic), and scrolls every chart to it.
        /// </summary>
        public void DrowSegmentAt(int seconds)
        {
            TimeSpan from = TimeSpan.FromSeconds(seconds);
            TimeSpan to = from + (TimeSpan)(Dispaccio.Instance.ViewModelOneInstance.ChartData.XTic.Value ?? ChartData.Window);
            DrowChartSegment(new DateTime(from.Ticks), new DateTime(to.Ticks));
            foreach (ucScopeControl chart in new ChildControls().GetChildren(this, 1).OfType<ucScopeControl>())
            {
                chart.ScrollChart(from.Ticks, to.Ticks, TimeSpan.FromSeconds(Dispaccio.Instance.ViewModelOneInstance.ChartData.Maximum).Ticks, 0);
            }
        }

        /// <summary>
        /// Full redraw in a fixed order. Clear empties every chart and its markers, and CrossHair
        /// attaches the mouse handlers. DrowAllVisibleChart then plots the visible series, and
        /// finally the markers are removed again and rebuilt from SCOPEMARKERS_EX, so each chart
        /// ends with exactly one set. CrossHair detaches the handlers before attaching them, so
        /// every call leaves one copy of each handler on each chart.
        /// </summary>
        public void DrowChart()
        {
            Clear();
            CrossHair();
            DrowAllVisibleChart();
            ClearAllMarker();
            SetMarker();
        }

        /// <summary>
        /// Builds one ChartValues list per qualifying line across all charts and sizes each chart's
        /// Y axis in a first pass. A second pass then assigns the lists to the lines. All lists
        /// come from one copy of ScopeData, and only samples earlier than 3.1 minutes are plotted.
        /// </summary>
        private void DrowAllVisibleChart()
        {
            int totalVisibleChart = 0;
            // The progress window created here is shown only after the empty-table check, so an
            // empty recording opens no window.
            MsgUpdate msg = new MsgUpdate();
            msg.TextToShow = "Caricamento linee.";
            LoadLine ll = new LoadLine();

            #region Binding
            // The progress bar's Minimum, Maximum and Value are bound one-way to Min, Max and Now
            // on ll. After these bindings are set, the loop only changes ll.Now to advance the
            // bar.
            System.Windows.Data.Binding myBinding1 = new System.Windows.Data.Binding();
            myBinding1.Source = ll;
            myBinding1.Path = new PropertyPath("Min");
            myBinding1.Mode = System.Windows.Data.BindingMode.OneWay;
            msg.pb1.SetBinding(System.Windows.Controls.ProgressBar.MinimumProperty, myBinding1);

            myBinding1 = new System.Windows.Data.Binding();
            myBinding1.Source = ll;
            myBinding1.Path = new PropertyPath("Max");
            myBinding1.Mode = System.Windows.Data.BindingMode.OneWay;
            msg.pb1.SetBinding(System.Windows.Controls.ProgressBar.MaximumProperty, myBinding1);

            myBinding1 = new System.Windows.Data.Binding();
            myBinding1.Source = ll;
            myBinding1.Path = new PropertyPath("Now");
            myBinding1.Mode = System.Windows.Data.BindingMode.OneWay;
            msg.pb1.SetBinding(System.Windows.Controls.ProgressBar.ValueProperty, myBinding1);
            #endregion

            // Works on a copy of ScopeData, so rows added to the live table while drawing do not
            // change the lists mid-loop. When the copy is empty, the method returns and the charts
            // stay as Clear left them.
            DataTable dt = Dispaccio.Instance.ViewModelOneInstance.Scope.ScopeData.Copy();

            if (dt.Rows.Count < 1)
            {
                return;
            }

            ChildControls cc = new ChildControls();
            // The progress maximum is the number of visible ucLinea controls that
            // ChildControls.GetChildren returns for this holder.
            totalVisibleChart = cc.GetChildren(this, 1).OfType<ucLinea>().Where(x => x.Visibility == Visibility.Visible).Count();

            // values collects the points of the line currently being read. After each line, values
            // is stored in valueList and replaced with a fresh list, so valueList keeps the order
            // in which lines are visited here.
            ChartValues<MeasureModel> values = new ChartValues<MeasureModel>();
            List<ChartValues<MeasureModel>> valueList = new List<ChartValues<MeasureModel>>();

            ll.Max = totalVisibleChart;
            ll.Min = 0;
            msg.pb1.IsIndeterminate = false; //disabilito la progress bar standard
            ll.Now = 0;
            msg.Show();

            // First pass: for each chart, collect the points of every qualifying line, update the
            // shared maximum and minimum values, and then adjust that chart's Y limits before
            // moving to the next chart.
            foreach (ucScopeControl chart in cc.GetChildren(this, 1).OfType<ucScopeControl>())
            {
                // i indexes both xRowColumns and yRowColumns, and it advances only for samples
                // kept by the 3.1-minute cap. It equals the row index as long as sample times
                // ascend, because the kept rows then come first.
                int i = 0;

                foreach (ucLinea line in chart.Chart.Series.OfType<ucLinea>())
                {
                    // A line qualifies only if two things hold. Its ChartSeriesDataList entry,
                    // matched by ParameterName against the line's Tag, must be Visible. The first
                    // row of the copy must also have non-empty text in the line's column.
                    if (line != null && Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.Where(y => y.ParameterName == line.Tag.ToString()).FirstOrDefault().Visible &&
                        dt.Rows.OfType<DataRow>().FirstOrDefault()[line.Tag.ToString()].ToString() != string.Empty)
                    {
                        // X values are sample times as TimeSpan tick counts (100 ns units) taken
                        // from column 0, and they are stored in ElapsedMilliseconds as ticks. For
                        // example, a sample at 1.5 s becomes 15,000,000.
                        List<double> xRowColumns = new List<double>(dt.AsEnumerable().Select(x => Convert.ToDouble(((TimeSpan)x[0]).Ticks)));

                        List<double> yRowColumns = new List<double>(dt.AsEnumerable().Select(x => Convert.ToDouble(x[line.Tag.ToString()].ToString(), System.Globalization.CultureInfo.InvariantCulture)));

                        foreach (double tempTime in xRowColumns)
                        {
                            // Samples at or after 3.1 minutes (186 s, that is 1,860,000,000 ticks)
                            // are left out of this full draw.
                            if (tempTime < Convert.ToDouble(TimeSpan.FromMinutes(3.1).Ticks))
                            {
                                // The STATUS column is never plotted raw. Each of the three STATUS
                                // lines, chosen by Title, becomes a step trace at −1 where its
                                // codes match and 0 elsewhere. For BENZFLAG, codes 0, 4, 2 give
                                // −1, −1, 0. A line with any other Title adds no point for the
                                // sample, but i still advances.
                                if (line.Tag.ToString() == "STATUS")
                                {
                                    switch (line.Title)
                                    {
                                        case "BENZFLAG":
                                            if (yRowColumns.ElementAt(i) == 0 || yRowColumns.ElementAt(i) == 4) //GAS
                                            {
                                                values.Add(new MeasureModel
                                                {
                                                    ElapsedMilliseconds = xRowColumns.ElementAt(i),
                                                    Value = -1
                                                });
                                            }
                                            else
                                            {
                                                values.Add(new MeasureModel
                                                {
                                                    ElapsedMilliseconds = xRowColumns.ElementAt(i),
                                                    Value = 0
                                                });
                                            }
                                            break;
                                        case "CUT-OFF":
                                            if (yRowColumns.ElementAt(i) == 1 || yRowColumns.ElementAt(i) == 3 || yRowColumns.ElementAt(i) == 5 || yRowColumns.ElementAt(i) == 7)//BENZINA
                                            {
                                                values.Add(new MeasureModel
                                                {
                                                    ElapsedMilliseconds = xRowColumns.ElementAt(i),
                                                    Value = -1
                                                });
                                            }
                                            else
                                            {
                                                values.Add(new MeasureModel
                                                {
                                                    ElapsedMilliseconds = xRowColumns.ElementAt(i),
                                                    Value = 0
                                                });
                                            }
                                            break;
                                        case "CONTRIB":
                                            if (yRowColumns.ElementAt(i) == 6) //Contrib
                                            {
                                                values.Add(new MeasureModel
                                                {
                                                    ElapsedMilliseconds = xRowColumns.ElementAt(i),
                                                    Value = -1
                                                });
                                            }
                                            else
                                            {
                                                values.Add(new MeasureModel
                                                {
                                                    ElapsedMilliseconds = xRowColumns.ElementAt(i),
                                                    Value = 0
                                                });
                                            }
                                            break;
                                    }
                                }
                                else
                                {
                                    // Ordinary series are plotted with the parsed cell value
                                    // unchanged.
                                    values.Add(new MeasureModel
                                    {
                                        ElapsedMilliseconds = xRowColumns.ElementAt(i),
                                        Value = yRowColumns.ElementAt(i)
                                    });
                                }

                                i++;
                            }
                        }

                        // The finished list joins valueList in visit order, and the second pass
                        // hands the lists out in that same order.
                        valueList.Add(values);

                        values = new ChartValues<MeasureModel>();
                        i = 0;

                        //LEGGO Il record
                        #region MAXMIN                       

                        Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.Where(y => y.ParameterName == line.Tag.ToString()).FirstOrDefault().Loaded = true;

                        // The series has just been flagged Loaded; next its TAG is read. A TAG
                        // containing "OBD" sends the values to the OBD min/max pair instead of the
                        // shared non-OBD maximum.
                        string unitMisure = Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.Where(y => y.ParameterName == line.Tag.ToString()).FirstOrDefault().TAG;

                        if (!unitMisure.Contains("OBD"))
                        {
                            // For a visible STATUS line the minimum is forced to −1, so the low
                            // level of the step traces stays inside the axis. The maximum is still
                            // taken from the raw status codes.
                            if (line.Tag.ToString() == "STATUS" && line.Visibility == Visibility.Visible)
                            {
                                TrovaMax(yRowColumns, unitMisure);
                                MinValGraph = -1;
                            }
                            else
                                TrovaMax(yRowColumns, unitMisure);
                        }
                        else
                        {
                            maxEminOBD(yRowColumns);
                        }

                        #endregion

                        // The progress bar moves one step per loaded line. DoEvents lets pending
                        // window messages run, so the progress window can repaint while this loop
                        // holds the UI thread.
                        ll.Now++; // Progress bar
                        System.Windows.Forms.Application.DoEvents();
                    }
                }

                // Y limits are set after SetAxisLimits and are only ever widened: the maximum
                // rises to MaxValGraph plus 10%. For example, MaxValGraph 200 with AxisYMax 150
                // gives 220, while an AxisYMax already at 250 is left alone.
                chart.SetAxisLimits(new TimeSpan(0));
                if (chart.AxisYMax < MaxValGraph && chart.Campioni != "SCOPEOBDPERC")
                {
                    chart.AxisYMax = MaxValGraph + (MaxValGraph * 10 / 100);
                    // On the RPM chart the step is the padded maximum rounded up to the next
                    // multiple of 500, and the maximum is then set equal to that step. For
                    // example, MaxValGraph 4000 gives AxisYMax 4400; 4400/500 = 8.8 is truncated
                    // to 8, the step is 8*500+500 = 4500, and AxisYMax becomes 4500.
                    if (chart.Campioni == "SCOPERPM")
                    {
                        chart.AxisStepY = (int)(chart.AxisYMax / 500) * 500 + 500;
                        chart.AxisYMax = chart.AxisStepY;
                    }
                }

                // The minimum drops to MinValGraph only when the current AxisYMin is higher.
                // Charts other than SCOPEOBDPERC that reach the else branch are left as they are.
                if (chart.AxisYMin > MinValGraph && chart.Campioni != "SCOPEOBDPERC")
                {
                    chart.AxisYMin = MinValGraph;
                }
                else
                {
                    // SCOPEOBDPERC uses the extremes of the last OBD series with 10% outward
                    // padding, and only when they fall outside the current limits. For example, a
                    // maximum of 80 gives AxisYMax 88, a minimum of 20 gives AxisYMin 18 and a
                    // minimum of -40 gives AxisYMin -44.
                    if (chart.Campioni == "SCOPEOBDPERC")
                    {
                        if (chart.AxisYMax < MaxEMinOBD[0])
                        {
                            chart.AxisYMax = MaxEMinOBD[0] + (MaxEMinOBD[0] * 10 / 100);
                        }

                        if (chart.AxisYMin > MaxEMinOBD[1])
                        {
                            chart.AxisYMin = MaxEMinOBD[1] - (Math.Abs(MaxEMinOBD[1]) * 10 / 100);
                        }
                    }
                }
            }

            // Second pass: walks charts and lines in the same order as the first pass and gives
            // the j-th qualifying line the j-th list in valueList. It picks lines by the same two
            // tests as the first pass (Visible, non-empty first value), so the pairing holds.
            int j = 0;
            foreach (ucScopeControl chart in cc.GetChildren(this, 1).OfType<ucScopeControl>())
            {
                if (chart.Chart.Series.OfType<ucLinea>() != null)
                {
                    foreach (ucLinea line in chart.Chart.Series.OfType<ucLinea>())
                    {
                        if (Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.Where(y => y.ParameterName == line.Tag.ToString()).FirstOrDefault().Visible &&
                            dt.Rows.OfType<DataRow>().FirstOrDefault()[line.Tag.ToString()].ToString() != string.Empty)
                        {
                            //LOAD CHART
                            line.MChartValues.ChartValues = valueList.ElementAt(j);
                            // j counts only lines that passed both tests, matching how valueList
                            // was filled.
                            j++;
                        }
                    }
                }
            }

            // Closes the progress window opened before the first pass.
            msg.Close(); //Progress bar
        }

        /// <summary>
        /// Reloads a single line. Name selects the chart by its Campioni value and Tag selects the
        /// line within it. Unlike the full draw, it plots every row with no 3.1-minute cap and does
        /// not touch the axis limits or the shared max/min fields. It also calls CrossHair, which
        /// leaves one set of mouse handlers on each chart.
        /// </summary>
        public void DrowLine(string Name, string Tag)
        {
            CrossHair();
            MsgUpdate msg = new MsgUpdate();
            msg.TextToShow = "Caricamento linee.";
            LoadLine ll = new LoadLine();

            #region Binding
            System.Windows.Data.Binding myBinding1 = new System.Windows.Data.Binding();
            myBinding1.Source = ll;
            myBinding1.Path = new PropertyPath("Min");
            myBinding1.Mode = System.Windows.Data.BindingMode.OneWay;
            msg.pb1.SetBinding(System.Windows.Controls.ProgressBar.MinimumProperty, myBinding1);

            myBinding1 = new System.Windows.Data.Binding();
            myBinding1.Source = ll;
            myBinding1.Path = new PropertyPath("Max");
            myBinding1.Mode = System.Windows.Data.BindingMode.OneWay;
            msg.pb1.SetBinding(System.Windows.Controls.ProgressBar.MaximumProperty, myBinding1);

            myBinding1 = new System.Windows.Data.Binding();
            myBinding1.Source = ll;
            myBinding1.Path = new PropertyPath("Now");
            myBinding1.Mode = System.Windows.Data.BindingMode.OneWay;
            msg.pb1.SetBinding(System.Windows.Controls.ProgressBar.ValueProperty, myBinding1);
            #endregion

            // Reads from a copy of ScopeData, as the full draw does, so rows added during loading
            // are not included.
            DataTable dt = Dispaccio.Instance.ViewModelOneInstance.Scope.ScopeData.Copy();
            ChildControls cc = new ChildControls();
            ChartValues<MeasureModel> values = new ChartValues<MeasureModel>();

            // The progress bar here runs from 0 to the row count of the copy, one step per row.
            int rowtotal = dt.Rows.OfType<DataRow>().Count();

            ll.Max = rowtotal;
            ll.Min = 0;
            msg.pb1.IsIndeterminate = false; //disabilito la progress bar standard
            ll.Now = 0;
            msg.Show();

            ucScopeControl chart = cc.GetChildren(this, 1).OfType<ucScopeControl>().ToList().Where(x => x.Campioni == Name).FirstOrDefault();
            ucLinea line = new ucLinea();

            // All status lines share the Tag STATUS, so they are found by Title instead. A Tag
            // such as "STATUSCUT-OFF" is stripped to "CUT-OFF". Every other line is found by
            // comparing its Tag with the whole Tag argument.
            if (Tag.Contains("STATUS"))
            {
                line = chart.Chart.Series.OfType<ucLinea>().Where(e => e.Title == Tag.Replace("STATUS", string.Empty)).FirstOrDefault();
            }
            else
            {
                line = chart.Chart.Series.OfType<ucLinea>().Where(e => e.Tag.ToString() == Tag).FirstOrDefault();
            }

            // i advances for every row in this method, so it always matches the row position in
            // both column lists.
            int i = 0;

                    List<double> xRowColumns = new List<double>(dt.AsEnumerable().Select(x => Convert.ToDouble(((TimeSpan)x[0]).Ticks)));

                    List<double> yRowColumns = new List<double>(dt.AsEnumerable().Select(x => Convert.ToDouble(x[line.Tag.ToString()].ToString(), System.Globalization.CultureInfo.InvariantCulture)));

                    foreach (double tempTime in xRowColumns)
                    {
                        // Same status mapping as in the full draw: only the codes listed under the
                        // line's Title give −1, and every other code gives 0.
                        if (line.Tag.ToString() == "STATUS")
                        {
                            switch (line.Title)
                            {
                                case "BENZFLAG":
                                    if (yRowColumns.ElementAt(i) == 0 || yRowColumns.ElementAt(i) == 4) //GAS
                                    {
                                        values.Add(new MeasureModel
                                        {
                                            ElapsedMilliseconds = xRowColumns.ElementAt(i),
                                            Value = -1
                                        });
                                    }
                                    else
                                    {
                                        values.Add(new MeasureModel
                                        {
                                            ElapsedMilliseconds = xRowColumns.ElementAt(i),
                                            Value = 0
                                        });
                                    }
                                    break;
                                case "CUT-OFF":
                                    if (yRowColumns.ElementAt(i) == 1 || yRowColumns.ElementAt(i) == 3 || yRowColumns.ElementAt(i) == 5 || yRowColumns.ElementAt(i) == 7)//BENZINA
                                    {
                                        values.Add(new MeasureModel
                                        {
                                            ElapsedMilliseconds = xRowColumns.ElementAt(i),
                                            Value = -1
                                        });
                                    }
                                    else
                                    {
                                        values.Add(new MeasureModel
                                        {
                                            ElapsedMilliseconds = xRowColumns.ElementAt(i),
                                            Value = 0
                                        });
                                    }
                                    break;
                                case "CONTRIB":
                                    if (yRowColumns.ElementAt(i) == 6) //Contrib
                                    {
                                        values.Add(new MeasureModel
                                        {
                                            ElapsedMilliseconds = xRowColumns.ElementAt(i),
                                            Value = -1
                                        });
                                    }
                                    else
                                    {
                                        values.Add(new MeasureModel
                                        {
                                            ElapsedMilliseconds = xRowColumns.ElementAt(i),
                                            Value = 0
                                        });
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            values.Add(new MeasureModel
                            {
                                ElapsedMilliseconds = xRowColumns.ElementAt(i),
                                Value = yRowColumns.ElementAt(i)
                            });
                        }

                        i++;
                        // Progress and message pumping run per row here, not per line, because
                        // this method loads only one line.
                        ll.Now++; // Progress bar                       
                        System.Windows.Forms.Application.DoEvents();
                }           

            // Replaces the points of this line only; every other line keeps the points it already
            // had.
            line.MChartValues.ChartValues = values;
            values = new ChartValues<MeasureModel>();

            msg.Close(); //Progress bar            
        }

        /// <summary>
        /// Redraws all qualifying lines using only samples whose tick count lies between From.Ticks
        /// and To.Ticks, inclusive. The comparison uses raw tick counts, so From and To must hold
        /// the segment's offsets on the same scale as the recorded TimeSpans. For example, new
        /// DateTime(TimeSpan.FromSeconds(10).Ticks) means 10 s. This method shows no progress
        /// window and applies no RPM step rounding.
        /// </summary>
        public void DrowChartSegment(DateTime From, DateTime To)
        {
            DataTable dt = Dispaccio.Instance.ViewModelOneInstance.Scope.ScopeData.Copy();

            // Nothing is cleared when the recording is empty or the range has zero width, so the
            // charts keep what they showed.
            if (dt.Rows.Count < 1 || From == To)
            {
                return;
            }

            ChildControls cc = new ChildControls();

            ///CLEAR-OUT 

            foreach (ucScopeControl chart in cc.GetChildren(this, 1).OfType<ucScopeControl>())
            {
                // Every chart is emptied before the segment is built, so lines that fail the
                // checks below stay blank.
                chart.ClearCharts(null, null);
            }

            // start

            ChartValues<MeasureModel> values = new ChartValues<MeasureModel>();
            // Filled in visit order, like the full draw, and paired with lines by position in the
            // final loop.
            List<ChartValues<MeasureModel>> valueList = new List<ChartValues<MeasureModel>>();

            foreach (ucScopeControl chart in cc.GetChildren(this, 1).OfType<ucScopeControl>())
            {
                int i = 0;

                foreach (ucLinea line in chart.Chart.Series.OfType<ucLinea>())
                {
                    if (line != null && Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.Where(y => y.ParameterName == line.Tag.ToString()).FirstOrDefault().Visible &&
                        dt.Rows.OfType<DataRow>().FirstOrDefault()[line.Tag.ToString()].ToString() != string.Empty)
                    {
                        List<double> xRowColumns = new List<double>(dt.AsEnumerable().Select(x => Convert.ToDouble(((TimeSpan)x[0]).Ticks)));

                        List<double> yRowColumns = new List<double>(dt.AsEnumerable().Select(x => Convert.ToDouble(x[line.Tag.ToString()].ToString(), System.Globalization.CultureInfo.InvariantCulture)));

                        foreach (double tempTime in xRowColumns)
                        {
                            // The bounds are inclusive: with From at 10 s and To at 20 s, samples
                            // at exactly 10 s and exactly 20 s are both kept.
                            if (tempTime >= Convert.ToDouble(From.Ticks) && tempTime <= Convert.ToDouble(To.Ticks))
                            {
                                if (line.Tag.ToString() == "STATUS")
                                {
                                    switch (line.Title)
                                    {
                                        case "BENZFLAG":
                                            if (yRowColumns.ElementAt(i) == 0 || yRowColumns.ElementAt(i) == 4) //GAS
                                            {
                                                values.Add(new MeasureModel
                                                {
                                                    ElapsedMilliseconds = xRowColumns.ElementAt(i),
                                                    Value = -1
                                                });
                                            }
                                            else
                                            {
                                                values.Add(new MeasureModel
                                                {
                                                    ElapsedMilliseconds = xRowColumns.ElementAt(i),
                                                    Value = 0
                                                });
                                            }
                                            break;
                                        case "CUT-OFF":
                                            if (yRowColumns.ElementAt(i) == 1 || yRowColumns.ElementAt(i) == 3 || yRowColumns.ElementAt(i) == 5 || yRowColumns.ElementAt(i) == 7)//BENZINA
                                            {
                                                values.Add(new MeasureModel
                                                {
                                                    ElapsedMilliseconds = xRowColumns.ElementAt(i),
                                                    Value = -1
                                                });
                                            }
                                            else
                                            {
                                                values.Add(new MeasureModel
                                                {
                                                    ElapsedMilliseconds = xRowColumns.ElementAt(i),
                                                    Value = 0
                                                });
                                            }
                                            break;
                                        case "CONTRIB":
                                            if (yRowColumns.ElementAt(i) == 6) //Contrib
                                            {
                                                values.Add(new MeasureModel
                                                {
                                                    ElapsedMilliseconds = xRowColumns.ElementAt(i),
                                                    Value = -1
                                                });
                                            }
                                            else
                                            {
                                                values.Add(new MeasureModel
                                                {
                                                    ElapsedMilliseconds = xRowColumns.ElementAt(i),
                                                    Value = 0
                                                });
                                            }
                                            break;
                                    }
                                }
                                else
                                {
                                    // A non-status value is found through the first row whose time
                                    // equals tempTime. If two rows share a time, both points get
                                    // the first row's value.
                                    values.Add(new MeasureModel
                                    {
                                        ElapsedMilliseconds = tempTime,
                                        Value = yRowColumns.ElementAt(xRowColumns.IndexOf(tempTime))
                                    });
                                }
                            }

                            // i advances for every row, kept or not, so status lookups through i
                            // stay on the current row.
                            i++;
                        }

                        valueList.Add(values);
                        values = new ChartValues<MeasureModel>();
                        i = 0;

                        //LEGGO IL Record
                        #region MAXMIN                 

                        Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.Where(y => y.ParameterName == line.Tag.ToString()).FirstOrDefault().Loaded = true;
                        // UM is the series TAG. As in the full draw, "OBD" in it selects the OBD
                        // min/max pair instead of the shared maximum.
                        string UM = Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.Where(y => y.ParameterName == line.Tag.ToString()).FirstOrDefault().TAG;

                        if (!UM.Contains("OBD"))
                        {
                            if (line.Tag.ToString() == "STATUS" && line.Visibility == Visibility.Visible)
                            {
                                TrovaMax(yRowColumns, UM);
                                MinValGraph = -1;
                            }
                            else
                                TrovaMax(yRowColumns, UM);
                        }
                        else
                        {
                            maxEminOBD(yRowColumns);
                        }

                        #endregion

                        // Lets pending window messages run between lines; no progress window is
                        // shown here.
                        System.Windows.Forms.Application.DoEvents();
                    }
                }

                chart.SetAxisLimits(new TimeSpan(0));

                // The chart named ScopeScroll is left out of the non-OBD widening, so its Y limits
                // stay as SetAxisLimits left them.
                if (chart.AxisYMax < MaxValGraph && chart.Campioni != "SCOPEOBDPERC" && chart.Name != "ScopeScroll")
                {
                    chart.AxisYMax = MaxValGraph + (MaxValGraph * 10 / 100);
                }
                if (chart.AxisYMin > MinValGraph && chart.Campioni != "SCOPEOBDPERC" && chart.Name != "ScopeScroll")
                {
                    chart.AxisYMin = MinValGraph;
                }
                else
                {
                    if (chart.Campioni == "SCOPEOBDPERC")
                    {
                        if (chart.AxisYMax < MaxEMinOBD[0])
                        {
                            chart.AxisYMax = MaxEMinOBD[0] + (MaxEMinOBD[0] * 10 / 100);
                        }

                        if (chart.AxisYMin > MaxEMinOBD[1])
                        {
                            chart.AxisYMin = MaxEMinOBD[1] - (Math.Abs(MaxEMinOBD[1]) * 10 / 100);
                        }
                    }
                }
            }

            // Assigns the lists by position to the lines that pass the same two tests as above,
            // with the same pairing rule as the full draw.
            int j = 0;
            foreach (ucScopeControl chart in cc.GetChildren(this, 1).OfType<ucScopeControl>())
            {
                foreach (ucLinea line in chart.Chart.Series.OfType<ucLinea>())
                {
                    if (Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.Where(y => y.ParameterName == line.Tag.ToString()).FirstOrDefault().Visible &&
                        dt.Rows.OfType<DataRow>().FirstOrDefault()[line.Tag.ToString()].ToString() != string.Empty)
                    {
                        //LOAD CHART
                        line.MChartValues.ChartValues = valueList.ElementAt(j);
                        j++;
                    }
                }
            }
        }

        /// <summary>
        /// Raises MaxValGraph to the list's maximum when that value is larger, and ignores null or
        /// empty lists. It never lowers the field. For example, MaxValGraph 120 with values {30,
        /// 150} becomes 150, while values {30, 90} leave it at 120.
        /// </summary>
        void TrovaMax(List<double> Value, string tag)
        {
            if (Value != null && Value.Count > 0 && MaxValGraph < Value.Max())
            {
                MaxValGraph = Value.Max();
            }
        }

        /// <summary>
        /// Stores the maximum and minimum of a non-empty OBD list in MaxEMinOBD, replacing the
        /// previous pair. A null or empty list leaves the last pair in place.
        /// </summary>
        void maxEminOBD(List<double> Value)
        {
            if (Value != null && Value.Count > 0)
            {
                MaxEMinOBD[0] = Value.Max();
                MaxEMinOBD[1] = Value.Min();
            }
        }

        /// <summary>
        /// Appends a copy of the points of every line of every chart to Quick_Save, so clearing
        /// or redrawing the charts leaves the saved points as they were. Repeated calls add
        /// duplicates, and QuickLoad resolves each line to the earliest one.
        /// </summary>
        public void SaveLastSample()
        {
            ChildControls cc = new ChildControls();

            foreach (ucScopeControl ch in cc.GetChildren(this, 1).OfType<ucScopeControl>())
            {
                foreach (ucLinea line in ch.Chart.Series.OfType<ucLinea>())
                {
                    Quick_Save.Add(new KeyValuePair<string, List<MeasureModel>>(ch.Name + line.Name, line.MChartValues.ChartValues.ToList()));
                }
            }
        }

        /// <summary>
        /// Clears all charts and markers, then gives each line of each current chart the points
        /// first saved for the same chart and line Name; a line with no saved entry stays empty.
        /// The saved entries are then dropped, so the next SaveLastSample starts a new set.
        /// </summary>
        public void QuickLoad()
        {
            if (IsAlreadyStarted)
            {
                Clear();
                ChildControls cc = new ChildControls();
                foreach (ucScopeControl cont in cc.GetChildren(this, 1).OfType<ucScopeControl>())
                {
                    foreach (ucLinea line in cont.Chart.Series.OfType<ucLinea>())
                    {
                        line.MChartValues.ChartValues.AddRange(Quick_Save.Where(x => x.Key == cont.Name + line.Name).Select(x => x.Value).FirstOrDefault() ?? new List<MeasureModel>());
                    }
                }
                Quick_Save.Clear();
            }
        }

        /// <summary>
        /// Empties every chart through ClearCharts, then removes all marker sections except the
        /// crosshair.
        /// </summary>
        public void Clear()
        {
            ChildControls cc = new ChildControls();

            foreach (ucScopeControl chart in cc.GetChildren(this, 1).OfType<ucScopeControl>())
            {
                chart.ClearCharts(null, null);
            }

            // Lets the cleared charts render before the markers are removed.
            System.Windows.Forms.Application.DoEvents();

            ClearAllMarker();
        }

        /// <summary>
        /// Attaches the crosshair, tooltip and marker handlers to the chart of every
        /// ucScopeControl, so all charts respond the same way. RemoveEvents runs first, so each
        /// chart holds one subscription of each handler however often this runs.
        /// </summary>
        void CrossHair()
        {
            RemoveEvents();
            ChildControls cc = new ChildControls();

            foreach (ucScopeControl chart in cc.GetChildren(this, 1).OfType<ucScopeControl>())
            {
                chart.Chart.MouseMove += Chart_MouseMove;
                chart.Chart.MouseLeave += Chart_MouseLeave;
                chart.Chart.PreviewMouseRightButtonUp += Chart_PreviewMouseRightButtonUp;
                chart.Chart.PreviewMouseLeftButtonUp += Chart_PreviewMouseLeftButtonUp;
                chart.Chart.PreviewMouseDoubleClick += Chart_PreviewMouseDoubleClick;
            }
        }

        /// <summary>
        /// Detaches the five handlers from every chart. One call removes one subscription of each
        /// handler, which undoes a CrossHair call.
        /// </summary>
        public void RemoveEvents()
        {
            ChildControls cc = new ChildControls();

            foreach (ucScopeControl chart in cc.GetChildren(this, 1).OfType<ucScopeControl>())
            {
                chart.Chart.MouseMove -= Chart_MouseMove;
                chart.Chart.MouseLeave -= Chart_MouseLeave;
                chart.Chart.PreviewMouseRightButtonUp -= Chart_PreviewMouseRightButtonUp;
                chart.Chart.PreviewMouseLeftButtonUp -= Chart_PreviewMouseLeftButtonUp;
                chart.Chart.PreviewMouseDoubleClick -= Chart_PreviewMouseDoubleClick;
            }
        }

        /// <summary>
        /// Draws every TimeSpan key in SCOPEMARKERS_EX Options as a red, dashed vertical section
        /// one unit thick on each chart's X axis. The section Value is in ticks, matching the
        /// plotted X values. Keys of other types are skipped by OfType, and nothing happens when
        /// Options has no keys. The method only adds sections, so ClearAllMarker must run first or
        /// the sections are doubled.
        /// </summary>
        public void SetMarker()
        {          
            if (Dispaccio.Instance.ViewModelOneInstance.SCOPEMARKERS_EX.Options.Keys.Count > 0)
            {
                List<AxisSection> sections = new List<AxisSection>();

                foreach (TimeSpan section in Dispaccio.Instance.ViewModelOneInstance.SCOPEMARKERS_EX.Options.Keys.OfType<TimeSpan>())
                {
                    var newSection = new AxisSection
                    {
                        Value = section.Ticks,
                        Stroke = Brushes.Red,
                        StrokeThickness = 1,
                        StrokeDashArray = new DoubleCollection { 5 }

                    };
                    sections.Add(newSection);
                }

                ChildControls cc = new ChildControls();

                foreach (ucScopeControl chart in cc.GetChildren(this, 1).OfType<ucScopeControl>())
                {
                    // A new AxisSection is created for each chart, so no section object is placed
                    // on two axes.
                    foreach (AxisSection item in sections)
                    {
                        chart.X.Sections.Add(new AxisSection() { Value = item.Value, Stroke = item.Stroke, StrokeDashArray = item.StrokeDashArray, StrokeThickness = item.StrokeThickness });
                    }
                }
            }
        }

        /// <summary>
        /// Removes every X-axis section from every chart except those named Crosshair, so the
        /// crosshair section stays available to the mouse handlers. Exceptions thrown by Remove are
        /// swallowed.
        /// </summary>
        public void ClearAllMarker()
        {
            ChildControls cc = new ChildControls();

            foreach (ucScopeControl chart in cc.GetChildren(this, 1).OfType<ucScopeControl>())
            {
                foreach (AxisSection item in chart.X.Sections.OfType<AxisSection>().Where(x => x.Name != "Crosshair").ToList())
                {
                    if (item != null && chart.X.Sections.Contains(item))
                    {
                        try
                        {
                            chart.X.Sections.Remove(item);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Highlights, on every chart, the marker whose section Value equals V exactly in ticks, by
        /// giving it a blue stroke and thickness 2. Blue is the selection flag the other marker
        /// methods test for. Because equality must be exact, V has to come from a stored marker
        /// value, as the left-click handler provides.
        /// </summary>
        public void SelectMarker(double V)
        {
            if (Dispaccio.Instance.ViewModelOneInstance.SCOPEMARKERS_EX.Options.Keys.Count > 0)
            {
                ChildControls cc = new ChildControls();

                foreach (ucScopeControl chart in cc.GetChildren(this, 1).OfType<ucScopeControl>())
                {
                    if (chart == null)
                    {
                        // A null chart ends the whole method, not just the current iteration.
                        return;
                    }

                    chart.X.Sections.OfType<AxisSection>().Where(x => x.Value == V).FirstOrDefault().Stroke = Brushes.Blue;
                    chart.X.Sections.OfType<AxisSection>().Where(x => x.Value == V).FirstOrDefault().StrokeThickness = 2;
                }
            }
        }

        /// <summary>
        /// Returns every blue section to the unselected look (red, thickness 1). Brush has no
        /// equality operator, so == compares references, and only strokes taken from Brushes.Blue
        /// count as selected.
        /// </summary>
        public void DeselectMarker()
        {
            if (Dispaccio.Instance.ViewModelOneInstance.SCOPEMARKERS_EX.Options.Keys.Count > 0)
            {
                ChildControls cc = new ChildControls();

                foreach (ucScopeControl chart in cc.GetChildren(this, 1).OfType<ucScopeControl>())
                {
                    foreach (AxisSection item in chart.X.Sections.OfType<AxisSection>().Where(x => x.Stroke == Brushes.Blue))
                    {
                        item.Stroke = Brushes.Red;
                        item.StrokeThickness = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first blue AxisSection among the elements that ChildControls.GetChildren
        /// yields for this holder. It returns null when none is found or when no marker keys exist.
        /// </summary>
        public AxisSection SelectedMarkerInfo()
        {
            if (Dispaccio.Instance.ViewModelOneInstance.SCOPEMARKERS_EX.Options.Keys.Count > 0)
            {
                ChildControls cc = new ChildControls();

                return cc.GetChildren(this, 1).OfType<AxisSection>().Where(x => x.Stroke == Brushes.Blue).FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Hides the crosshair on every chart and closes and detaches the shared tooltip on the
        /// grid, so nothing stays on screen once the pointer leaves.
        /// </summary>
        private void Chart_MouseLeave(object sender, MouseEventArgs e)
        {
            ChildControls cc = new ChildControls();

            foreach (ucScopeControl chart in cc.GetChildren(this, 1).OfType<ucScopeControl>())
            {
                chart.Crosshair.Visibility = Visibility.Hidden;
            }

            if (Griglia.ToolTip != null)
            {
                ((ToolTip)Griglia.ToolTip).IsOpen = false;
                Griglia.ToolTip = null;
                Refresh();
            }
        }

        /// <summary>
        /// Moves the crosshair on all charts to the cursor's X, finds the recorded row nearest that
        /// time, and shows its visible series values plus one fuel-state line in a tooltip on the
        /// grid. It does nothing while recording or when there is no data.
        /// </summary>
        private void Chart_MouseMove(object sender, MouseEventArgs e)
        {
            Refresh();

            if (Dispaccio.Instance.ViewModelOneInstance.Scope.ScopeData.Rows.Count == 0 || Dispaccio.Instance.ViewModelOneInstance.Scope.IsRunning)
            {
                return;
            }

            // ConvertToChartValues maps the mouse position in pixels to chart coordinates, so X is
            // in the same ticks as the plotted points. A negative X, left of the origin, is
            // clamped to 0.
            Point currentPoint = ((CartesianChart)sender).ConvertToChartValues(e.GetPosition((CartesianChart)sender));

            if (currentPoint.X < 0)
            {
                currentPoint.X = 0;
            }

            ChildControls cc = new ChildControls();

            // Every chart's crosshair gets the same X, so all stacked charts point at one instant.
            foreach (ucScopeControl chart in cc.GetChildren(this, 1).OfType<ucScopeControl>())
            {
                chart.Crosshair.Visibility = Visibility.Visible;
                chart.Crosshair.Value = currentPoint.X;
            }

            long temp = (long)currentPoint.X;

            // Uses the live ScopeData rather than a copy. The search below requires column 0 to
            // hold TimeSpan values in ascending order and at least one row, which the early return
            // already guarantees.
            DataTable tempDT = Dispaccio.Instance.ViewModelOneInstance.Scope.ScopeData;
            DataRow dr = null;
            // Nearest-row search: from the first sample on, find the first row later than the
            // cursor and compare the cursor with the midpoint between that row and the one before
            // it; a cursor exactly on the midpoint picks the later row. For example, with rows at
            // 0, 1000 and 2000 ticks, a cursor at 1600 passes midpoint 1500 and gets the row at
            // 2000, while 1400 gets the row at 1000. index − 1 is never negative because the first
            // row is not later than the cursor.
            if (((TimeSpan)tempDT.Rows[0][0]).Ticks <= temp)
            {
                foreach (DataRow item in tempDT.Rows.OfType<DataRow>())
                {
                    if (((TimeSpan)item[0]).Ticks > temp)
                    {
                        int index = tempDT.Rows.IndexOf(item);
                        long range = ((TimeSpan)tempDT.Rows[index][0]).Ticks - ((TimeSpan)tempDT.Rows[index - 1][0]).Ticks;
                        if (((TimeSpan)tempDT.Rows[index - 1][0]).Ticks + (range / 2) <= temp)
                        {
                            dr = tempDT.Rows[index];
                        }
                        else
                        {
                            dr = tempDT.Rows[index - 1];
                        }
                        break;
                    }
                    else if (tempDT.Rows.IndexOf(item) == tempDT.Rows.Count - 1)//evitiamo il crash perché sto pensando all'ultimo punto
                    {
                        // Past the last sample, the last row is used. A cursor exactly on the last
                        // sample's time matches neither branch, so dr stays null.
                        if (temp > ((TimeSpan)item[0]).Ticks)
                        {
                            dr = item;
                        }
                    }
                }
            }
            else
            {
                // A cursor before the first sample shows the first row.
                dr = tempDT.Rows[0];
            }

            // When no row is chosen, the tooltip is left unchanged.
            if (dr == null)
            {
                return;
            }

            object[] ObjRo = dr.ItemArray;

            ToolTip tt = new ToolTip();
            // The previous tooltip is closed and detached and a new one is created on every move,
            // so the grid never holds more than one tooltip.
            if (Griglia.ToolTip != null)
            {
                tt = ((ToolTip)Griglia.ToolTip);
                tt.IsOpen = false;
                Griglia.ToolTip = null;
                tt = new ToolTip();
            }

            Griglia.ToolTip = tt;
            tt.HasDropShadow = false;
            // An alpha of 80 out of 255 gives a mostly see-through white background.
            tt.Background = new SolidColorBrush(Color.FromArgb(80, 255, 255, 255));

            TextBlock txtBlock = new TextBlock();
            // The header text comes from a translation key and is followed by a blank line; the
            // values are listed after it.
            string testo = Dispaccio.Instance.GetTranslation("txt_313") + "\n\n";
            string stato = string.Empty;
            bool flag = false;
            foreach (ucScopeControl chart in cc.GetChildren(this, 1).OfType<ucScopeControl>())
            {
                foreach (ucLinea line in chart.Chart.Series.OfType<ucLinea>())
                {
                    // Only series whose MChartValues.Visible is Visible contribute. The column is
                    // found from the line's Name with the "chart_" prefix removed. An index past
                    // the row's item count skips the rest of this chart's lines through break.
                    if (line.MChartValues.Visible == Visibility.Visible)
                    {
                        int index = tempDT.Columns.OfType<DataColumn>().ToList().FindIndex(x => x.ColumnName == line.Name.Replace("chart_", string.Empty));

                        if (index >= ObjRo.Length)
                        {
                            break;
                        }

                        // A non-status line adds "Translation: value" using the raw cell text of
                        // the chosen row, not the plotted status mapping.
                        if (line.Tag.ToString() != "STATUS")
                        {
                            testo += Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.Where(y => y.ParameterName == line.Tag.ToString()).FirstOrDefault().Translation + ": " + ObjRo[index].ToString() + "\n";
                        }
                        else
                        {
                            // All status lines read the same STATUS column, so flag lets only the
                            // first recognised code add a state. Codes 1, 3, 5 and 7 add
                            // passaggio, 0 or 4 add gas, and 6 adds benzina. Any other code adds
                            // nothing and leaves flag false.
                            if (!flag)
                            {
                                index = tempDT.Columns.OfType<DataColumn>().ToList().FindIndex(x => x.ColumnName == line.Tag.ToString());

                                string passaggio = Dispaccio.Instance.GetTranslation("txt_529");
                                string benzina = Dispaccio.Instance.GetTranslation("txt_093");
                                string gas = Dispaccio.Instance.GetTranslation("txt_094");

                                if (ObjRo[index].ToString() == "1" || ObjRo[index].ToString() == "3" || ObjRo[index].ToString() == "5" || ObjRo[index].ToString() == "7")
                                {
                                    stato += passaggio;
                                    flag = true;
                                }
                                else if (ObjRo[index].ToString() == "0" || ObjRo[index].ToString() == "4")
                                {
                                    stato += gas;
                                    flag = true;
                                }
                                else if (ObjRo[index].ToString() == "6")
                                {
                                    stato += benzina;
                                    flag = true;
                                }
                            }
                        }
                    }
                }
            }

            // The fuel-state text is appended after all series values.
            testo += stato;

            txtBlock.Text = testo;

            // Text colour follows the first chart's background, compared by reference: WhiteSmoke
            // on Brushes.Black, black otherwise.
            if (cc.GetChildren(this, 1).OfType<ucScopeControl>().FirstOrDefault().Background == Brushes.Black)
            {
                txtBlock.Foreground = Brushes.WhiteSmoke;
            }
            else
            {
                txtBlock.Foreground = Brushes.Black;
            }

            tt.Content = txtBlock;
            tt.IsOpen = true;
        }

        /// <summary>
        /// Shows the same crosshair and tooltip as a mouse move, at a given X position in ticks.
        /// MouseMove and MouseLeave are detached first so real mouse activity cannot replace the
        /// tooltip. The tooltip is then held with a 2-second Thread.Sleep, which blocks the calling
        /// thread, and the handlers are attached again.
        /// </summary>
        public void Chart_MouseMoveSimulate(double position)
        {
            Refresh();

            if (Dispaccio.Instance.ViewModelOneInstance.Scope.ScopeData.Rows.Count == 0 || Dispaccio.Instance.ViewModelOneInstance.Scope.IsRunning)
            {
                return;
            }

            ChildControls cc = new ChildControls();

            foreach (ucScopeControl chart in cc.GetChildren(this, 1).OfType<ucScopeControl>())
            {
                chart.Chart.MouseMove -= Chart_MouseMove;
                chart.Chart.MouseLeave -= Chart_MouseLeave;
            }

            // position is taken as a chart X value in ticks, already converted; negative values
            // are clamped to 0 like a real mouse move.
            double currentPointXSimulated = position;

            if (currentPointXSimulated < 0)
            {
                currentPointXSimulated = 0;
            }

            foreach (ucScopeControl chart in cc.GetChildren(this, 1).OfType<ucScopeControl>())
            {
                chart.Crosshair.Visibility = Visibility.Visible;
                chart.Crosshair.Value = currentPointXSimulated;
            }

            long temp = (long)currentPointXSimulated;

            DataTable tempDT = Dispaccio.Instance.ViewModelOneInstance.Scope.ScopeData;
            DataRow dr = null;
            // Same nearest-row search and the same edge cases as Chart_MouseMove.
            if (((TimeSpan)tempDT.Rows[0][0]).Ticks <= temp)
            {
                foreach (DataRow item in tempDT.Rows.OfType<DataRow>())
                {
                    if (((TimeSpan)item[0]).Ticks > temp)
                    {
                        int index = tempDT.Rows.IndexOf(item);                         
                        long range = ((TimeSpan)tempDT.Rows[index][0]).Ticks - ((TimeSpan)tempDT.Rows[index - 1][0]).Ticks;                            

                        if (((TimeSpan)tempDT.Rows[index-1][0]).Ticks + (range / 2) <= temp)
                        {
                            dr = tempDT.Rows[index];
                        }
                        else
                        {
                            dr = tempDT.Rows[index - 1];
                        }
                            break;
                    }
                    else if (tempDT.Rows.IndexOf(item) == tempDT.Rows.Count - 1)//evitiamo il crash perché sto pensando all'ultimo punto
                    {
                        if (temp > ((TimeSpan)item[0]).Ticks)
                        {
                            dr = item;
                        }
                    }
                }
            }
            else
            {
                dr = tempDT.Rows[0];
            }

            if (dr == null)
            {
                return;
            }

            object[] ObjRo = dr.ItemArray;

            // The tooltip is built exactly as in Chart_MouseMove, reusing the grid as its single
            // owner.
            ToolTip tt = new ToolTip();
            if (Griglia.ToolTip != null)
            {
                tt = ((ToolTip)Griglia.ToolTip);
                tt.IsOpen = false;
                Griglia.ToolTip = null;
                tt = new ToolTip();
            }

            Griglia.ToolTip = tt;
            tt.HasDropShadow = false;
            tt.Background = new SolidColorBrush(Color.FromArgb(80, 255, 255, 255));

            TextBlock txtBlock = new TextBlock();
            string testo = Dispaccio.Instance.GetTranslation("txt_313") + "\n\n";
            string stato = string.Empty;
            bool flag = false;
            foreach (ucScopeControl chart in cc.GetChildren(this, 1).OfType<ucScopeControl>())
            {
                foreach (ucLinea line in chart.Chart.Series.OfType<ucLinea>())
                {
                    if (line.MChartValues.Visible == Visibility.Visible)
                    {
                        int index = tempDT.Columns.OfType<DataColumn>().ToList().FindIndex(x => x.ColumnName == line.Name.Replace("chart_", string.Empty));

                        if (index >= ObjRo.Length)
                        {
                            break;
                        }

                        if (line.Tag.ToString() != "STATUS")
                        {
                            testo += Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.Where(y => y.ParameterName == line.Tag.ToString()).FirstOrDefault().Translation + ": " + ObjRo[index].ToString() + "\n";
                        }
                        else
                        {
                            if (!flag)
                            {
                                index = tempDT.Columns.OfType<DataColumn>().ToList().FindIndex(x => x.ColumnName == line.Tag.ToString());

                                string passaggio = Dispaccio.Instance.GetTranslation("txt_529");
                                string benzina = Dispaccio.Instance.GetTranslation("txt_093");
                                string gas = Dispaccio.Instance.GetTranslation("txt_094");

                                if (ObjRo[index].ToString() == "1" || ObjRo[index].ToString() == "3" || ObjRo[index].ToString() == "5" || ObjRo[index].ToString() == "7")
                                {
                                    stato += passaggio;
                                    flag = true;
                                }
                                else if (ObjRo[index].ToString() == "0" || ObjRo[index].ToString() == "4")
                                {
                                    stato += gas;
                                    flag = true;
                                }
                                else if (ObjRo[index].ToString() == "6")
                                {
                                    stato += benzina;
                                    flag = true;
                                }
                            }
                        }
                    }
                }
            }

            testo += stato;

            txtBlock.Text = testo;

            if (cc.GetChildren(this, 1).OfType<ucScopeControl>().FirstOrDefault().Background == Brushes.Black)
            {
                txtBlock.Foreground = Brushes.WhiteSmoke;
            }
            else
            {
                txtBlock.Foreground = Brushes.Black;
            }

            tt.Content = txtBlock;
            tt.IsOpen = true;

            // DoEvents lets the tooltip render before Sleep blocks the thread for 2 seconds.
            System.Windows.Forms.Application.DoEvents();
            Thread.Sleep(2000);

            // Reattaches one subscription of each handler, restoring the pair detached at the
            // start.
            foreach (ucScopeControl chart in cc.GetChildren(this, 1).OfType<ucScopeControl>())
            {
                chart.Chart.MouseMove += Chart_MouseMove;
                chart.Chart.MouseLeave += Chart_MouseLeave;
            }
        }

        /// <summary>
        /// Ctrl + right-click deletes a marker after a Yes/No confirmation, and only when markers
        /// exist and recording is stopped. A selected (blue) marker is the target when there is
        /// one; otherwise the target is the marker nearest the click within ±1 second. The first
        /// and last keys of SCOPEMARKERS_EX Options are never offered for deletion.
        /// </summary>
        private void Chart_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if (Dispaccio.Instance.ViewModelOneInstance.SCOPEMARKERS_EX.Options.Keys.Count > 0
                    && !Dispaccio.Instance.ViewModelOneInstance.Scope.IsRunning)
                {
                    // The click position is converted to chart ticks and clamped at 0, as in the
                    // mouse-move handler.
                    Point currentPoint = ((CartesianChart)sender).ConvertToChartValues(e.GetPosition((CartesianChart)sender));

                    if (currentPoint.X < 0)
                    {
                        currentPoint.X = 0;
                    }

                    ChildControls cc = new ChildControls();

                    long temp = (long)currentPoint.X;

                    // Snapshot of the Scope markers, used for the range search when nothing is
                    // selected.
                    List<Marker> markers = Dispaccio.Instance.ViewModelOneInstance.Scope.Markers.ToList();
                    // The selection is read from the first visible chart only. SelectMarker
                    // colours every chart the same way, so one chart is enough.
                    ucScopeControl chart = cc.GetChildren(this, 1).OfType<ucScopeControl>().Where(x => x.Visibility == Visibility.Visible).FirstOrDefault();
                    if (chart != null)
                    {
                        // The first and last keys in Options order are protected. With no TimeSpan
                        // keys, FirstOrDefault and LastOrDefault both give TimeSpan.Zero.
                        TimeSpan first = Dispaccio.Instance.ViewModelOneInstance.SCOPEMARKERS_EX.Options.Keys.OfType<TimeSpan>().FirstOrDefault();
                        TimeSpan last = Dispaccio.Instance.ViewModelOneInstance.SCOPEMARKERS_EX.Options.Keys.OfType<TimeSpan>().LastOrDefault();

                        AxisSection selectedMarker = chart.X.Sections.OfType<AxisSection>().Where(x => x.Stroke == Brushes.Blue).FirstOrDefault();

                        if (selectedMarker != null)
                        {
                            // The selected section's Value in ticks is matched back to its
                            // TimeSpan key, and then to the Scope marker with that time.
                            TimeSpan axisSection = Dispaccio.Instance.ViewModelOneInstance.SCOPEMARKERS_EX.Options.Keys.OfType<TimeSpan>().Where(x => x.Ticks == selectedMarker.Value).FirstOrDefault();

                            if (first == axisSection || last == axisSection)
                            {
                                return;
                            }

                            Marker MarkerToRemove = Dispaccio.Instance.ViewModelOneInstance.Scope.Markers.Where(x => x.Value == axisSection).FirstOrDefault();

                            var marker = string.Empty;
                            if (MarkerToRemove.Value.TotalHours >= 1)
                            {
                                marker = MarkerToRemove.Value.ToString().Remove(MarkerToRemove.Value.ToString().IndexOf('.'));
                            }

                            // The label is the TimeSpan text with everything up to and including
                            // the first colon removed. For example, "00:01:23.5000000" becomes
                            // "01:23.5000000".
                            marker = MarkerToRemove.Value.ToString().Remove(0, MarkerToRemove.Value.ToString().IndexOf(':') + 1);

                            // The marker is removed only on Yes; the prompt and title come from
                            // translation keys.
                            MessageBoxResult dr = MessageBox.Show(Dispaccio.Instance.GetTranslation("txt_315") + marker + "?", Dispaccio.Instance.GetTranslation("txt_314"), MessageBoxButton.YesNo);
                            if (dr.ToString() == "Yes")
                            {
                                Dispaccio.Instance.ViewModelOneInstance.Scope.MarkerRemove(MarkerToRemove);
                            }
                        }
                        else
                        {

                            // With no selection, the candidates are markers within one second
                            // (10,000,000 ticks) on either side of the click, bounds included.
                            long rangeMax = temp + (TimeSpan.FromSeconds(1.0).Ticks);
                            long rangeMin = temp - (TimeSpan.FromSeconds(1.0).Ticks);

                            List<Marker> markersToRemove = markers.Where(x => x.Value.Ticks <= rangeMax && x.Value.Ticks >= rangeMin).ToList();

                            if (markersToRemove.Count > 1)
                            {
                                // With several candidates, Aggregate keeps the one closest to the
                                // click, and on a tie the later one in list order wins. For
                                // example, a click at 5.0 s with markers at 4.4 s and 5.3 s picks
                                // 5.3 s.
                                Marker theClosestMarker = markersToRemove.Aggregate((x, y) => (Math.Abs(x.Value.Ticks - temp) < Math.Abs(y.Value.Ticks - temp) ? x : y));

                                if (first == theClosestMarker.Value || last == theClosestMarker.Value)
                                {
                                    return;
                                }

                                var marker = string.Empty;
                                if (theClosestMarker.Value.TotalHours >= 1)
                                {
                                    marker = theClosestMarker.Value.ToString().Remove(theClosestMarker.Value.ToString().IndexOf('.'));
                                }

                                marker = theClosestMarker.Value.ToString().Remove(0, theClosestMarker.Value.ToString().IndexOf(':') + 1);

                                MessageBoxResult dr2 = MessageBox.Show(Dispaccio.Instance.GetTranslation("txt_315") + marker + "?", Dispaccio.Instance.GetTranslation("txt_314"), MessageBoxButton.YesNo);
                                if (dr2.ToString() == "Yes")
                                {
                                    Dispaccio.Instance.ViewModelOneInstance.Scope.MarkerRemove(theClosestMarker);
                                }
                            }
                            else if (markersToRemove.Count > 0)
                            {
                                // A single candidate is used directly, with the same first/last
                                // protection and a Yes/No prompt.
                                if (first == markersToRemove[0].Value || last == markersToRemove[0].Value)
                                {
                                    return;
                                }

                                var marker2 = string.Empty;
                                if (markersToRemove[0].Value.TotalHours >= 1)
                                {
                                    marker2 = markersToRemove[0].Value.ToString().Remove(markersToRemove[0].Value.ToString().IndexOf('.'));
                                }

                                marker2 = markersToRemove[0].Value.ToString().Remove(0, markersToRemove[0].Value.ToString().IndexOf(':') + 1);

                                MessageBoxResult dr2 = MessageBox.Show("Cancello il marker alla posizone: " + marker2 + "?", Dispaccio.Instance.GetTranslation("txt_314"), MessageBoxButton.YesNo);
                                if (dr2.ToString() == "Yes")
                                {
                                    Dispaccio.Instance.ViewModelOneInstance.Scope.MarkerRemove(markersToRemove[0]);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A plain left-click, with markers present and recording stopped, first clears any
        /// selection. It then selects the marker nearest the click within ±1 second, using the same
        /// window and nearest rule as deletion, so a click far from every marker only deselects.
        /// </summary>
        private void Chart_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Dispaccio.Instance.ViewModelOneInstance.SCOPEMARKERS_EX.Options.Keys.Count > 0
                && !Dispaccio.Instance.ViewModelOneInstance.Scope.IsRunning)
            {
                Point currentPoint = ((CartesianChart)sender).ConvertToChartValues(e.GetPosition((CartesianChart)sender));

                if (currentPoint.X < 0)
                {
                    currentPoint.X = 0;
                }

                ChildControls cc = new ChildControls();

                long temp = (long)currentPoint.X;

                List<Marker> markers = Dispaccio.Instance.ViewModelOneInstance.Scope.Markers.ToList();

                // Runs only when at least one chart is visible.
                if (cc.GetChildren(this, 1).OfType<ucScopeControl>().Where(x => x.Visibility == Visibility.Visible).FirstOrDefault() != null)
                {
                    DeselectMarker();

                    long rangeMax = temp + (TimeSpan.FromSeconds(1.0).Ticks);
                    long rangeMin = temp - (TimeSpan.FromSeconds(1.0).Ticks);

                    List<Marker> markersToSelect = markers.Where(x => x.Value.Ticks <= rangeMax && x.Value.Ticks >= rangeMin).ToList();

                    if (markersToSelect.Count > 1)
                    {
                        Marker theClosestMarker = markersToSelect.Aggregate((x, y) => (Math.Abs(x.Value.Ticks - temp) < Math.Abs(y.Value.Ticks - temp) ? x : y));

                        // Passing the marker's own tick value meets SelectMarker's exact-match
                        // rule.
                        SelectMarker(theClosestMarker.Value.Ticks);
                    }
                    else
                    {
                        if (markersToSelect.FirstOrDefault() != null)
                        {
                            SelectMarker(markersToSelect.FirstOrDefault().Value.Ticks);
                        }
                    }

                    // Changing Margin invalidates layout, and DoEvents lets that layout pass run
                    // before the original margin is restored, so the recoloured sections are drawn
                    // again.
                    Thickness t = this.Margin;
                    this.Margin = new Thickness(1, 0, 0, 0);
                    System.Windows.Forms.Application.DoEvents();
                    this.Margin = t;
                }
            }
        }

        /// <summary>
        /// A double-click adds a marker at the sample nearest the click, after asking for a comment
        /// in a RequestComment dialog. When there are no markers, or while recording, it goes ahead
        /// only if Ctrl is held.
        /// </summary>
        private void Chart_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (Dispaccio.Instance.ViewModelOneInstance.SCOPEMARKERS_EX.Options.Keys.Count <= 0
                || Dispaccio.Instance.ViewModelOneInstance.Scope.IsRunning)
            {
                if ((Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
                {
                    return;
                }
            }

            Point currentPoint = ((CartesianChart)sender).ConvertToChartValues(e.GetPosition((CartesianChart)sender));

            // A negative X becomes 1 tick here, not 0 as in the other handlers.
            if (currentPoint.X < 0)
            {
                currentPoint.X = 1;
            }

            ChildControls cc = new ChildControls();

            foreach (ucScopeControl chart in cc.GetChildren(this, 1).OfType<ucScopeControl>())
            {
                chart.Crosshair.Visibility = Visibility.Visible;
                chart.Crosshair.Value = currentPoint.X;
            }

            long temp = (long)currentPoint.X;

            DataTable tempDT = Dispaccio.Instance.ViewModelOneInstance.Scope.ScopeData;
            DataRow dr = null;
            // A marker needs a sample to stand on; the handler answers before any recording too.
            if (tempDT.Rows.Count == 0)
            {
                return;
            }
            // Same nearest-row search as the mouse-move handler, so the new marker lands on the
            // chosen row's exact time, not on the raw click position.
            if (((TimeSpan)tempDT.Rows[0][0]).Ticks <= temp)
            {
                foreach (DataRow item in tempDT.Rows.OfType<DataRow>())
                {
                    if (((TimeSpan)item[0]).Ticks > temp)
                    {
                        int index = tempDT.Rows.IndexOf(item);
                        long range = ((TimeSpan)tempDT.Rows[index][0]).Ticks - ((TimeSpan)tempDT.Rows[index - 1][0]).Ticks;
                        if (((TimeSpan)tempDT.Rows[index - 1][0]).Ticks + (range / 2) <= temp)
                        {
                            dr = tempDT.Rows[index];
                        }
                        else
                        {
                            dr = tempDT.Rows[index - 1];
                        }
                        break;
                    }
                    else if (tempDT.Rows.IndexOf(item) == tempDT.Rows.Count - 1)//evitiamo il crash perché sto pensando all'ultimo punto
                    {
                        if (temp > ((TimeSpan)item[0]).Ticks)
                        {
                            dr = item;
                        }
                    }
                }
            }
            else
            {
                dr = tempDT.Rows[0];
            }

            if (dr == null)
            {
                return;
            }

            // ShowDialog blocks until the comment dialog closes. The marker is added whatever the
            // dialog result, with rc.Comment as entered.
            RequestComment rc = new RequestComment();
            rc.ShowDialog();

            // The marker stores the row time from column 0, the comment, the communication timer's
            // current AbsoluteTimemSec and the user marker type.
            Dispaccio.Instance.ViewModelOneInstance.Scope.MarkerAdd(new Marker { Value = (TimeSpan)dr[0], Comment = rc.Comment, TickTimerApi = Dispaccio.Instance.MotoreComunicazione.TimerApi.AbsoluteTimemSec, Type = Marker.TypeUser });
        }

        /// <summary>
        /// Rebuilds the marker sections and nudges layout so they are redrawn. It does this only
        /// when recording is stopped and no file is being loaded (LoadedFromFile of the first entry
        /// of ChartSeriesDataList).
        /// </summary>
        public void ForceUPropertyChangedEvent()
        {
            // The Scope may tell from the engine's thread; the charts are redrawn on their own.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(ForceUPropertyChangedEvent));
                return;
            }
            if (!Dispaccio.Instance.ViewModelOneInstance.Scope.IsRunning && Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.FirstOrDefault().LoadedFromFile)
            {
                ClearAllMarker();
                SetMarker();
                Thickness t = this.Margin;
                this.Margin = new Thickness(1, 0, 0, 0);
                System.Windows.Forms.Application.DoEvents();
                this.Margin = t;
            }
        }
    }
}
