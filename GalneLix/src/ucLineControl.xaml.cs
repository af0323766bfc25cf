/*
 * Edits a correction line of pivot points on a LiveCharts chart and mirrors view-model data into
 * the chart's series. When the control becomes visible it subscribes to view-model change events,
 * redraws every series and creates its timers; when it is hidden it unsubscribes again. A pivot is
 * selected by clicking it, which sets the shared index and selectedPointPivot. Keys, held buttons
 * (replayed through TTPressBtn) or a right click then move, reselect, delete or add pivots. Each
 * move re-arms TTPointMove, which sends the whole pivot list as a command once the left mouse
 * button is up. UpdateSamplePercentageAdat counts the filled rows of the two sample maps for the
 * side labels and axis shading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Seltefen;
using Seltefen.Models;
using Seltefen.Priv;
using Seltefen.Common;
using LiveCharts;
using LiveCharts.Configurations;
using LiveCharts.Events;
using LiveCharts.Wpf.Charts.Base;
using LiveCharts.Wpf;

namespace GalneLix
{
    public partial class ucLineControl : UserControl
    {
        /// <summary>
        /// Tracks whether the side panel column is shown. It starts true to match the .2* width in
        /// the XAML and is flipped by Image_MouseUp.
        /// </summary>
        private bool col2Visible = true;
        /// <summary>
        /// X of the selected pivot in the scaled units X*1000/128 that PivotList.Pivot uses, so a
        /// chart X of 1.28 is stored as 10. A value of -1 means no pivot is selected. CheckMoveLeft
        /// and CheckMoveRight find the pivot by exact equality with this value.
        /// </summary>
        private double selectedPointPivot = -1;
        /// <summary>
        /// Key that BtnPressHold replays while a panel button is held. Button handlers set it, and
        /// the mouse-up handler resets it to Key.None.
        /// </summary>
        private Key btnPress = Key.None;
        /// <summary>
        /// Fires BtnPressHold repeatedly while a button is held. It is created stopped each time
        /// the control becomes visible and disposed when it is hidden.
        /// </summary>
        Timer TTPressBtn;
        /// <summary>
        /// Armed for one second after every edit. CheckPointMove then sends the pivots or, if the
        /// mouse is still pressed, re-arms it. It is created the first time the control becomes
        /// visible and kept for the life of the control.
        /// </summary>
        Timer TTPointMove;

        /// <summary>
        /// Read by the LabelFormatter bindings in the XAML once DataContext points at this control.
        /// </summary>
        public Func<double, string> MillisecondFormatter { get; set; }
        public Func<double, string> PercentageFormatter { get; set; }
        public Func<double, string> MAPFormatter { get; set; }

        /// <summary>
        /// Position of the selected pivot in LINEPIVOT.ChartValuesLine. While it is -1,
        /// MyChart_PreviewKeyDown skips all pivot editing.
        /// </summary>
        int index = -1;
        /// <summary>
        /// Makes Up and Down behave as if Ctrl were held, so the "all" buttons shift the whole
        /// line. Mouse-up clears it.
        /// </summary>
        bool simulaCTRL = false;

        /// <summary>
        /// The XAML separator bindings read AxisStepX and AxisStepY2. These are plain properties
        /// without change notification, so they must be set before DataContext is assigned.
        /// </summary>
        public double AxisStepX { get; set; }
        public double AxisStepY1 { get; set; }
        public double AxisStepY2 { get; set; }

        public ucLineControl()
        {
            InitializeComponent();
            // Registers a mapper so LiveCharts plots ValueChartLine items by their X and Y
            // properties. Every ucLineaB and ucPointSeries series holds this type.
            Charting.For<ValueChartLine>(Mappers.Xy<ValueChartLine>()
               .X(x => x.X)
               .Y(y => y.Y));

            #region Formatters 
            // X labels show the raw number, and Y labels add a percent sign, so 1.2 becomes
            // "1.2%".
            this.MillisecondFormatter = value => { return value.ToString(); };
            this.PercentageFormatter = value => { return value.ToString() + "%"; };
            #endregion

            this.AxisStepX = 1;
            this.AxisStepY2 = 0.2;

            // Pointing DataContext at the control itself lets the XAML bindings resolve to the
            // formatter and step properties above.
            this.DataContext = this;
            this.AxisYPerc.Title = Dispaccio.Instance.GetTranslation("txt_071");
            this.AxisYMAP.Title = Dispaccio.Instance.GetTranslation("par_128");
            this.AxisXTinj.Title = Dispaccio.Instance.GetTranslation("txt_225");

            // Fills the sample-count labels once at construction, so they show values before the
            // first visibility change triggers Disegna.
            UpdateSamplePercentageAdat("CampBenz");
            UpdateSamplePercentageAdat("CampGas");
        }

        /// <summary>
        /// Every subscription made when the control becomes visible has a matching removal when it
        /// is hidden. Keep the two lists in step, or handlers will fire twice or keep running for a
        /// hidden view.
        /// </summary>
        private void ViewBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Skipped in the designer, so design-time rendering never reaches the Dispaccio
            // singleton.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            if ((bool)e.NewValue == true)
            {
                // The line is recalculated before the handlers are attached, and Disegna below
                // then reads the fresh data directly.
                Dispaccio.Instance.ViewModelOneInstance.ChartLine.RecalcAll();
                // Both parameters share Tmorto_PropertyChanged, which tells them apart by
                // inspecting the sender.
                Dispaccio.Instance.ViewModelOneInstance.TMORTOINJGAS.PropertyChanged += Tmorto_PropertyChanged;
                Dispaccio.Instance.ViewModelOneInstance.MINON_INJ_GAS_EX.PropertyChanged += Tmorto_PropertyChanged;
                Dispaccio.Instance.ViewModelOneInstance.LineSampleData.PropertyChanged += LineSampleData_PropertyChanged;
                Dispaccio.Instance.ViewModelOneInstance.CrosshairLine.PropertyChanged += CrosshairLine_PropertyChanged;
                Dispaccio.Instance.ViewModelOneInstance.ChartLine.PropertyChanged += ChartLine_PropertyChanged;
                // Paired with ActivateByRequest(false) in the hidden branch.
                Dispaccio.Instance.ViewModelOneInstance.LineCampBenz.ActivateByRequest(true);
                Dispaccio.Instance.ViewModelOneInstance.LineCampGas.ActivateByRequest(true);

                // Draws all series once, because the handlers only react to later changes.
                Disegna();
                // Both timers start stopped (due time Infinite). The 1000 ms period is overwritten
                // by every later Change call. TTPressBtn is created anew each time the control is
                // shown; TTPointMove is created once and kept while hidden, so an edit armed before
                // the control is hidden is still sent.
                if (this.TTPointMove == null)
                    this.TTPointMove = new Timer(CheckPointMove, null, Timeout.Infinite, 1000);
                this.TTPressBtn = new Timer(BtnPressHold, null, Timeout.Infinite, 1000);

                // The flag is reset before the question is asked, so the sampling prompt appears
                // once per conversion.
                if (Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.JustConvertedMapToLine)
                {
                    Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.JustConvertedMapToLine = false;
                    // The prompt runs on its own STA background thread, so the wait loop in
                    // AskForSampling does not block the UI thread. The thread does not keep the
                    // process alive.
                    Thread T = new Thread(new ThreadStart(AskForSampling));
                    T.SetApartmentState(ApartmentState.STA);
                    T.IsBackground = true;
                    T.Start();
                }
            }
            else
            {
                Dispaccio.Instance.ViewModelOneInstance.TMORTOINJGAS.PropertyChanged -= Tmorto_PropertyChanged;
                Dispaccio.Instance.ViewModelOneInstance.MINON_INJ_GAS_EX.PropertyChanged -= Tmorto_PropertyChanged;
                Dispaccio.Instance.ViewModelOneInstance.LineSampleData.PropertyChanged -= LineSampleData_PropertyChanged;
                Dispaccio.Instance.ViewModelOneInstance.CrosshairLine.PropertyChanged -= CrosshairLine_PropertyChanged;
                Dispaccio.Instance.ViewModelOneInstance.ChartLine.PropertyChanged -= ChartLine_PropertyChanged;
                TTPressBtn.Dispose();
                TTPressBtn = null;
                Dispaccio.Instance.ViewModelOneInstance.LineCampBenz.ActivateByRequest(false);
                Dispaccio.Instance.ViewModelOneInstance.LineCampGas.ActivateByRequest(false);
            }
        }

        /// <summary>
        /// Polls every 50 ms until the control has been laid out at least 100 units high, so the
        /// confirmation only appears once the chart is actually on screen.
        /// </summary>
        private void AskForSampling()
        {
            while(this.Dispatcher.Invoke(() => this.ActualHeight) < 100)
            {
                Thread.Sleep(50);
            }
            
            // Only on confirmation: MAPVACMODE_EX is set, and a sampling request is queued in
            // Plist, but only when STATO_COM converts to 3.
            if (Dispaccio.Instance.CommonUseIntance.RequestConfirmMSGShow(Dispaccio.Instance.GetTranslation("txt_490"), 1) == true)
            {
                Dispaccio.Instance.ViewModelOneInstance.MAPVACMODE_EX.SetValore(true);
                if (SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_COM.Value) == 3)
                    Dispaccio.Instance.Plist.Add(ParametersNameList.Sampling_request.ToString(), 1);
            }
        }

        /// <summary>
        /// Seeds every series from the view model when the control loads. LINEPIVOT always gets
        /// DataLine here; Disegna later picks between DataLine and DataLineFull.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // Each series is cleared before AddRange, so reloading replaces the points instead of
            // appending duplicates.
            CAMPBENZ.ChartValuesPoints.Clear();
            CAMPBENZ.ChartValuesPoints.AddRange(Dispaccio.Instance.ViewModelOneInstance.LineSampleData.DataCampBenz);
            CAMPGAS.ChartValuesPoints.Clear();
            CAMPGAS.ChartValuesPoints.AddRange(Dispaccio.Instance.ViewModelOneInstance.LineSampleData.DataCampGas);

            CAMPBENZCALC.ChartValuesPoints.Clear();
            CAMPBENZCALC.ChartValuesPoints.AddRange(Dispaccio.Instance.ViewModelOneInstance.LineSampleData.DataCampBenzCalc);
            CAMPGASCALC.ChartValuesPoints.Clear();
            CAMPGASCALC.ChartValuesPoints.AddRange(Dispaccio.Instance.ViewModelOneInstance.LineSampleData.DataCampGasCalc);
            CALCCORR.ChartValuesPoints.Clear();
            CALCCORR.ChartValuesPoints.AddRange(Dispaccio.Instance.ViewModelOneInstance.LineSampleData.DataCampCorrCalc);

            MINTIMEINJ.ChartValuesLine.Clear();
            MINTIMEINJ.ChartValuesLine.AddRange(Dispaccio.Instance.ViewModelOneInstance.TminLineProva.MinTimInjON);
            LINEPIVOT.ChartValuesLine.Clear();
            LINEPIVOT.ChartValuesLine.AddRange(Dispaccio.Instance.ViewModelOneInstance.ChartLine.DataLine);
        }

        /// <summary>
        /// Redraws everything from the view model. The axis titles are re-read so a changed
        /// translation shows up on the next draw.
        /// </summary>
        private void Disegna()
        {
            this.AxisYPerc.Title = Dispaccio.Instance.GetTranslation("txt_071");
            this.AxisYMAP.Title = Dispaccio.Instance.GetTranslation("par_128");
            this.AxisXTinj.Title = Dispaccio.Instance.GetTranslation("txt_225");

            // With CHARTLINE_SHOWPIVOT off, LINEPIVOT holds only the pivot points (DataLine); with
            // it on, LINEPIVOT holds the full line (DataLineFull).
            if (!Dispaccio.Instance.ViewModelOneInstance.CHARTLINE_SHOWPIVOT.ValueBool)
            {
                LINEPIVOT.ChartValuesLine.Clear();
                LINEPIVOT.ChartValuesLine.AddRange(Dispaccio.Instance.ViewModelOneInstance.ChartLine.DataLine);
            }
            else
            {
                LINEPIVOT.ChartValuesLine.Clear();
                LINEPIVOT.ChartValuesLine.AddRange(Dispaccio.Instance.ViewModelOneInstance.ChartLine.DataLineFull);
            }

            CAMPBENZ.ChartValuesPoints.Clear();
            CAMPBENZ.ChartValuesPoints.AddRange(Dispaccio.Instance.ViewModelOneInstance.LineSampleData.DataCampBenz);
            CAMPGAS.ChartValuesPoints.Clear();
            CAMPGAS.ChartValuesPoints.AddRange(Dispaccio.Instance.ViewModelOneInstance.LineSampleData.DataCampGas);

            CAMPBENZCALC.ChartValuesPoints.Clear();
            CAMPBENZCALC.ChartValuesPoints.AddRange(Dispaccio.Instance.ViewModelOneInstance.LineSampleData.DataCampBenzCalc);
            CAMPGASCALC.ChartValuesPoints.Clear();
            CAMPGASCALC.ChartValuesPoints.AddRange(Dispaccio.Instance.ViewModelOneInstance.LineSampleData.DataCampGasCalc);
            CALCCORR.ChartValuesPoints.Clear();
            CALCCORR.ChartValuesPoints.AddRange(Dispaccio.Instance.ViewModelOneInstance.LineSampleData.DataCampCorrCalc);
            
            MINTIMEINJ.ChartValuesLine.Clear();
            MINTIMEINJ.ChartValuesLine.AddRange(Dispaccio.Instance.ViewModelOneInstance.TminLineProva.MinTimInjON);

            // Both counters are refreshed because either sample map may have changed while the
            // control was hidden.
            UpdateSamplePercentageAdat("CampBenz");
            UpdateSamplePercentageAdat("CampGas");
        }

        /// <summary>
        /// Only "RealTimeInj" is handled; other crosshair properties are ignored.
        /// </summary>
        private void CrosshairLine_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "RealTimeInj")
            {
                REALGASINJ.ChartValuesPoints.Clear();
                REALGASINJ.ChartValuesPoints.AddRange(Dispaccio.Instance.ViewModelOneInstance.CrosshairLine.DataRealTimeInj);
            }
        }

        /// <summary>
        /// "Line" refills the pivot series. "LineFull" refills the non-pivot line and drops the
        /// selection marker, since the selected point may no longer exist.
        /// </summary>
        private void ChartLine_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Line")
            {
                LINEPIVOT.ChartValuesLine.Clear();
                LINEPIVOT.ChartValuesLine.AddRange(Dispaccio.Instance.ViewModelOneInstance.ChartLine.DataLine);
            }
            else if (e.PropertyName == "LineFull")
            {
                SELECTPIVOT.ChartValuesLine.Clear();
                LINENOPIVOT.ChartValuesLine.Clear();
                LINENOPIVOT.ChartValuesLine.AddRange(Dispaccio.Instance.ViewModelOneInstance.ChartLine.DataLineFull);
            }

            // Checked on every event, whatever its property name. The flag is cleared here, so a
            // restore removes the marker only once.
            if (Dispaccio.Instance.ViewModelOneInstance.ChartLine.RestoredLine)
            {
                SELECTPIVOT.ChartValuesLine.Clear();
                Dispaccio.Instance.ViewModelOneInstance.ChartLine.RestoredLine = false;
            }
        }

        /// <summary>
        /// Each property name refreshes exactly one series. Only the raw "CampBenz" and "CampGas"
        /// changes also recount both maps; the calculated series leave the counters alone.
        /// </summary>
        private void LineSampleData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CampBenz")
            {
                CAMPBENZ.ChartValuesPoints.Clear();
                CAMPBENZ.ChartValuesPoints.AddRange(Dispaccio.Instance.ViewModelOneInstance.LineSampleData.DataCampBenz);
                UpdateSamplePercentageAdat("CampBenz");
                UpdateSamplePercentageAdat("CampGas");
            }
            else if (e.PropertyName == "CampGas")
            {
                CAMPGAS.ChartValuesPoints.Clear();
                CAMPGAS.ChartValuesPoints.AddRange(Dispaccio.Instance.ViewModelOneInstance.LineSampleData.DataCampGas);
                UpdateSamplePercentageAdat("CampBenz");
                UpdateSamplePercentageAdat("CampGas");
            }
            else if (e.PropertyName == "CampBenzCalc")
            {
                CAMPBENZCALC.ChartValuesPoints.Clear();
                CAMPBENZCALC.ChartValuesPoints.AddRange(Dispaccio.Instance.ViewModelOneInstance.LineSampleData.DataCampBenzCalc);
            }
            else if (e.PropertyName == "CampGasCalc")
            {
                CAMPGASCALC.ChartValuesPoints.Clear();
                CAMPGASCALC.ChartValuesPoints.AddRange(Dispaccio.Instance.ViewModelOneInstance.LineSampleData.DataCampGasCalc);
            }
            else if (e.PropertyName == "CampCorrCalc")
            {
                CALCCORR.ChartValuesPoints.Clear();
                CALCCORR.ChartValuesPoints.AddRange(Dispaccio.Instance.ViewModelOneInstance.LineSampleData.DataCampCorrCalc);
            }
        }

        /// <summary>
        /// Shared by TMORTOINJGAS and MINON_INJ_GAS_EX. The sender's ParameterName is read only
        /// when its ToString() lacks "Parametro_". Either match refills the minimum-injection line
        /// from TminLineProva.
        /// </summary>
        private void Tmorto_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ValueDouble")
            {
                string paramName = string.Empty;
                // While the check fails, paramName stays empty, so only the sender's ToString()
                // test below can match.
                if (!sender.ToString().Contains("Parametro_"))
                    paramName = ((Parametro)sender).ParameterName;

                if (sender.ToString().Contains("MINON_INJ_GAS") || paramName.Contains("TMORTOINJGAS"))
                {
                    MINTIMEINJ.ChartValuesLine.Clear();
                    MINTIMEINJ.ChartValuesLine.AddRange(Dispaccio.Instance.ViewModelOneInstance.TminLineProva.MinTimInjON);
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. It stops its own timer first so callbacks cannot overlap,
        /// then does all chart work through Dispatcher.Invoke on the UI thread.
        /// </summary>
        private void CheckPointMove(Object stateInfo)
        {
            TTPointMove.Change(Timeout.Infinite, Timeout.Infinite);
            this.Dispatcher.Invoke(() =>
            {
                // With the button still down (a drag in progress), the else branch redraws and
                // waits another second instead of sending.
                if (Mouse.LeftButton == MouseButtonState.Released)
                {
                    selectedPointPivot = -1;

                    string Pivots = string.Empty;
                    for (int i = 0; i < LINEPIVOT.ChartValuesLine.Count; i++)
                    {
                        // Each pivot is encoded as "X*1000/128|Y-1#". For example, (1.28, 1.05)
                        // becomes "10|0.05#".
                        Pivots += SELTEFENConvert.ToInt32((LINEPIVOT.ChartValuesLine.ElementAt(i).X * 1000) / 128).ToString() + "|" + SELTEFENConvert.ToDecimal(LINEPIVOT.ChartValuesLine.ElementAt(i).Y - 1).ToString() + "#";
                    }

                    Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=LineMovPivot#" + Pivots);

                    // Re-selects the same pivot after sending. The marker and labels are redrawn
                    // from index, then index is refreshed by matching the exact X and Y, and
                    // selectedPointPivot is recomputed in scaled units.
                    double x = LINEPIVOT.ChartValuesLine.ElementAt(index).X;
                    double y = LINEPIVOT.ChartValuesLine.ElementAt(index).Y;
                    TimeV.Content = x.ToString("N");
                    PercV.Content = y.ToString("N");
                    SELECTPIVOT.ChartValuesLine.Clear();
                    SELECTPIVOT.ChartValuesLine.Add(new ValueChartLine(x, y));
                    index = LINEPIVOT.ChartValuesLine.IndexOf(LINEPIVOT.ChartValuesLine.FirstOrDefault(x1 => x1.X == x && x1.Y == y));
                    selectedPointPivot = LINEPIVOT.ChartValuesLine.ElementAt(index).X * 1000 / 128;
                }
                else
                {
                    Aggiorna();
                    TTPointMove.Change(1000, 1000);
                }
            });

        }

        /// <summary>
        /// Builds a synthetic KeyEventArgs for btnPress and pushes it through the same key handler
        /// used by the keyboard. An active presentation source is needed to build the event, so the
        /// tick is skipped without one.
        /// </summary>
        private void BtnPressHold(Object stateInfo)
        {
            this.Dispatcher.Invoke(() =>
            {
                if (Keyboard.PrimaryDevice.ActiveSource != null)
                {
                    var e = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, btnPress);
                    MyChart_PreviewKeyDown(this, e);
                }
            });
        }

        /// <summary>
        /// All pivot editing requires a selected pivot (index != -1). Space is handled after the
        /// switch, regardless of selection.
        /// </summary>
        public void MyChart_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (index != -1)
            {
                double perc = LINEPIVOT.ChartValuesLine.ElementAt(index).Y;

                switch (e.Key)
                {
                    // End and Home are accepted but do nothing.
                    case Key.End:
                    case Key.Home:
                        break;

                    case Key.Up:
                        // With Ctrl held, or simulaCTRL set, Up shifts every pivot by the step:
                        // 0.01, or 0.1 with Shift or the x10 radio button.
                        if (Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftCtrl) || simulaCTRL)
                        {
                            bool canmove = true;
                            double stepcalo = 0.01;
                            if (Keyboard.IsKeyDown(Key.RightShift) || Keyboard.IsKeyDown(Key.LeftShift) || (bool)RadioStep10.IsChecked)
                                stepcalo = 0.1;

                            // Every point is checked before any is changed, so the line moves as a
                            // whole or not at all. If the highest pivot is at 1.95, a step of 0.1
                            // would reach 2.05, which is at least 2, so nothing moves; a step of
                            // 0.01 gives 1.96 and is allowed.
                            foreach (var item in LINEPIVOT.Values.OfType<ValueChartLine>())
                            {
                                if (item.Y + stepcalo >= 2)
                                {
                                    canmove = false;
                                }
                            }

                            if (canmove)
                            {
                                foreach (var item in LINEPIVOT.Values.OfType<ValueChartLine>())
                                {
                                    item.Y += stepcalo;
                                }
                            }
                            
                        }
                        else
                        {
                            // Moves only the selected pivot. The new value is kept only if it
                            // stays below 2; otherwise the pivot is left unchanged.
                            if (Keyboard.IsKeyDown(Key.RightShift) || Keyboard.IsKeyDown(Key.LeftShift) || (bool)RadioStep10.IsChecked)
                                perc += 0.1;
                            else
                                perc += 0.01;

                            if (perc < 2)
                                LINEPIVOT.ChartValuesLine.ElementAt(index).Y = perc;
                        }

                        // Redraws the marker and arms the one-second send in CheckPointMove.
                        Aggiorna();
                        TTPointMove.Change(1000, 1000);
                        break;

                    case Key.Down:
                        // Mirror of Up with a floor of 0.2. If the lowest pivot is 0.25, a step of
                        // 0.1 gives 0.15, which is at most 0.2, so the whole shift is refused.
                        if (Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftCtrl) || simulaCTRL)
                        {
                            bool canmove = true;
                            double stepcalo = 0.01;
                            if (Keyboard.IsKeyDown(Key.RightShift) || Keyboard.IsKeyDown(Key.LeftShift) || (bool)RadioStep10.IsChecked)
                                stepcalo = 0.1;

                            foreach (var item in LINEPIVOT.Values.OfType<ValueChartLine>())
                            {
                                if (item.Y - stepcalo <= 0.2)
                                {
                                    canmove = false;
                                }
                            }

                            if (canmove)
                            {
                                foreach (var item in LINEPIVOT.Values.OfType<ValueChartLine>())
                                {
                                    item.Y -= stepcalo;
                                }
                            }
                        }
                        else
                        {
                            if (Keyboard.IsKeyDown(Key.RightShift) || Keyboard.IsKeyDown(Key.LeftShift) || (bool)RadioStep10.IsChecked)
                                perc -= 0.1;
                            else
                                perc -= 0.01;

                            // A single pivot must stay strictly above 0.2.
                            if (perc > 0.2)
                                LINEPIVOT.ChartValuesLine.ElementAt(index).Y = perc;
                        }

                        Aggiorna();
                        TTPointMove.Change(1000, 1000);
                        break;

                    case Key.Left:
                        // Ctrl+Left only moves the selection one pivot lower and stops at the
                        // first. It does not change selectedPointPivot, and no send is armed.
                        if (Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftCtrl))
                        {
                            if (index != 0)
                            {
                                index--;
                                Aggiorna();
                            }
                        }
                        else
                        {
                            // The target is computed in scaled units. A pivot at X 1.28 (10 units)
                            // targets 9, or 5 with Shift or the x10 radio button.
                            double posx = 0;
                            if (Keyboard.IsKeyDown(Key.RightShift) || Keyboard.IsKeyDown(Key.LeftShift) || (bool)RadioStep10.IsChecked)
                                posx = LINEPIVOT.ChartValuesLine.ElementAt(index).X * 1000 / 128 - 5;
                            else
                                posx = LINEPIVOT.ChartValuesLine.ElementAt(index).X * 1000 / 128 - 1;

                            // CheckMoveLeft decides whether the move is allowed. The send is armed
                            // either way.
                            CheckMoveLeft(posx);
                            
                            Aggiorna();
                            TTPointMove.Change(1000, 1000);
                        }

                        break;

                    case Key.Right:
                        // Ctrl+Right mirrors Ctrl+Left and stops at the last pivot.
                        if (Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftCtrl))
                        {
                            if (index < LINEPIVOT.ChartValuesLine.Count - 1)
                            {
                                index++;
                                Aggiorna();
                            }
                        }
                        else
                        {
                            double posx = 0;
                            if (Keyboard.IsKeyDown(Key.RightShift) || Keyboard.IsKeyDown(Key.LeftShift) || (bool)RadioStep10.IsChecked)
                                posx = LINEPIVOT.ChartValuesLine.ElementAt(index).X * 1000 / 128 + 5;
                            else
                                posx = LINEPIVOT.ChartValuesLine.ElementAt(index).X * 1000 / 128 + 1;

                            CheckMoveRight(posx);
                            
                            Aggiorna();
                            TTPointMove.Change(1000, 1000);
                        }

                        break;

                    // Key.Next (Page Down) selects the previous pivot and Key.Prior (Page Up) the
                    // next one. Only the marker and labels change; nothing is sent.
                    case Key.Next:
                        if (index != 0)
                        {
                            index--;
                            double x = LINEPIVOT.ChartValuesLine.ElementAt(index).X;
                            double y = LINEPIVOT.ChartValuesLine.ElementAt(index).Y;
                            TimeV.Content = x.ToString("N");
                            PercV.Content = y.ToString("N");
                            SELECTPIVOT.ChartValuesLine.Clear();
                            SELECTPIVOT.ChartValuesLine.Add(new ValueChartLine(x, y));
                        }
                        break;

                    case Key.Prior:
                        if (index < LINEPIVOT.ChartValuesLine.Count - 1)
                        {
                            index++;
                            double x = LINEPIVOT.ChartValuesLine.ElementAt(index).X;
                            double y = LINEPIVOT.ChartValuesLine.ElementAt(index).Y;
                            TimeV.Content = x.ToString("N");
                            PercV.Content = y.ToString("N");
                            SELECTPIVOT.ChartValuesLine.Clear();
                            SELECTPIVOT.ChartValuesLine.Add(new ValueChartLine(x, y));
                        }
                        break;

                    case Key.Delete:
                        // Only inner pivots can be deleted: index must be above 0 and below
                        // LastPivotIndex. The command carries the unscaled chart X. The marker and
                        // labels are cleared, but index is left as it was.
                        if (index > 0 && index < Dispaccio.Instance.ViewModelOneInstance.PivotList.LastPivotIndex)
                        {
                            Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=LineDelPivot#" + LINEPIVOT.ChartValuesLine.ElementAt(index).X.ToString());
                            TimeV.Content = "---";
                            PercV.Content = "---";
                            SELECTPIVOT.ChartValuesLine.Clear();
                        }

                        break;
                }
            }


            if (e.Key == Key.Space)// Qui simulo il click del bottone         
            {
                // The command runs on a separate STA background thread, so the key handler returns
                // at once.
                Thread T = new Thread(new ThreadStart(() =>
                {
                    Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=SWITCHGAS");
                }));
                T.SetApartmentState(ApartmentState.STA);
                T.IsBackground = true;
                T.Start();
            }
        }

        /// <summary>
        /// nPos is the target in scaled units. The selected pivot is located in PivotList.Pivot by
        /// exact match with selectedPointPivot. A pivot at 195 or above is never moved left, and
        /// the target must stay more than 2 units above the previous pivot. With the previous pivot
        /// at 20, a target of 22 is refused (20 &gt;= 20), while 23 is written back as 23*128/1000
        /// = 2.944.
        /// </summary>
        protected void CheckMoveLeft(double nPos)
        {
            int[] pivots = Dispaccio.Instance.ViewModelOneInstance.PivotList.Pivot;

            // The target must stay above 0 units.
            if (nPos > 0)
            {
                for (int i = 0; i < pivots.Length; i++)
                {
                    if (pivots[i] == selectedPointPivot)
                    {
                        if (pivots[i] >= 195)
                            break;
                        if (pivots[i - 1] >= nPos - 2)
                            break;

                        LINEPIVOT.ChartValuesLine.ElementAt(index).X = nPos * 128 / 1000;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of CheckMoveLeft. The target must stay below 196 units, the first entry (i = 0)
        /// is never moved right, and the target must stay more than 2 units below the next pivot.
        /// With the next pivot at 30, a target of 28 is refused (30 &lt;= 30).
        /// </summary>
        protected void CheckMoveRight(double nPos)
        {
            int[] pivots = Dispaccio.Instance.ViewModelOneInstance.PivotList.Pivot;

            if (nPos < 196)
            {
                for (int i = 0; i < pivots.Length; i++)
                {
                    if (pivots[i] == selectedPointPivot)
                    {
                        if (i <= 0)
                            break;
                        if (pivots[i + 1] <= nPos + 2)
                            break;

                        LINEPIVOT.ChartValuesLine.ElementAt(index).X = nPos * 128 / 1000;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Redraws the labels and selection marker for the current index.
        /// </summary>
        private void Aggiorna()
        {
            double x = LINEPIVOT.ChartValuesLine.ElementAt(index).X;
            double y = LINEPIVOT.ChartValuesLine.ElementAt(index).Y;
            TimeV.Content = x.ToString("N");
            PercV.Content = y.ToString("N");
            SELECTPIVOT.ChartValuesLine.Clear();
            SELECTPIVOT.ChartValuesLine.Add(new ValueChartLine(x, y));

            // The margin is briefly changed and DoEvents pumps pending messages, forcing a layout
            // and render pass while key-repeat or timer edits are still arriving. Restoring the
            // old margin leaves the layout as it was.
            Thickness oldMargin = this.Margin;
            this.Margin = new Thickness(1, 0, 0, 0);
            System.Windows.Forms.Application.DoEvents();
            this.Margin = oldMargin;
        }

        /// <summary>
        /// Toggles the side panel between 0 and .2 star width and swaps the arrow icon. The icon is
        /// loaded through a pack URI built from the executing assembly's name.
        /// </summary>
        private void Image_MouseUp(object sender, MouseButtonEventArgs e)
        {
            string imgfile = "arrowsControl.png";
            if (col2Visible)
            {
                this.PanelColumn.Width = new System.Windows.GridLength(0, GridUnitType.Star);
            }
            else
            {
                this.PanelColumn.Width = new System.Windows.GridLength(.2, GridUnitType.Star);
                imgfile = "arrowExit.png";
            }

            string curAssemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            var url = new Uri("pack://application:,,,/" + curAssemblyName + ";component/Img/" + imgfile);
            BitmapImage bmap = null;
            // If the image fails to load, the old icon stays, but col2Visible still flips so the
            // width keeps alternating.
            try
            {
                bmap = new BitmapImage(url);
                this.imgPnlCtrl.Source = bmap;
            }
            catch { }

            col2Visible = !col2Visible;
        }

        /// <summary>
        /// Shared mouse-up for all panel buttons. It stops the repeat and clears simulaCTRL, which
        /// only the "all" buttons set.
        /// </summary>
        private void Btn_OnBtnPreviewMouseUp(object sender, EventArgs e)
        {
            btnPress = Key.None;
            simulaCTRL = false;
            TTPressBtn.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// A due time of 0 fires the first step immediately, and a 200 ms period repeats it while
        /// the button stays down.
        /// </summary>
        private void BtnUp_OnBtnPreviewMouseDown(object sender, EventArgs e)
        {
            btnPress = Key.Up;
            TTPressBtn.Change(0, 200);
        }

        private void BtnDown_OnBtnPreviewMouseDown(object sender, EventArgs e)
        {
            btnPress = Key.Down;
            TTPressBtn.Change(0, 200);
        }

        private void BtnLeft_OnBtnPreviewMouseDown(object sender, EventArgs e)
        {
            btnPress = Key.Left;
            TTPressBtn.Change(0, 200);
        }

        private void BtnRight_OnBtnPreviewMouseDown(object sender, EventArgs e)
        {
            btnPress = Key.Right;
            TTPressBtn.Change(0, 200);
        }

        private void BtnSelLeft_OnBtnPreviewMouseDown(object sender, EventArgs e)
        {
            btnPress = Key.Next;
            TTPressBtn.Change(0, 200);
        }

        private void BtnSelRight_OnBtnPreviewMouseDown(object sender, EventArgs e)
        {
            btnPress = Key.Prior;
            TTPressBtn.Change(0, 200);
        }

        /// <summary>
        /// Same Up key, but with simulaCTRL set, so the whole line shifts.
        /// </summary>
        private void BtnAllUp_OnBtnPreviewMouseDown(object sender, EventArgs e)
        {
            btnPress = Key.Up;
            simulaCTRL = true;
            TTPressBtn.Change(0, 200);
        }

        private void BtnAllDown_OnBtnPreviewMouseDown(object sender, EventArgs e)
        {
            btnPress = Key.Down;
            simulaCTRL = true;
            TTPressBtn.Change(0, 200);
        }

        /// <summary>
        /// An infinite period fires Delete once, even if the button is held.
        /// </summary>
        private void BtnDelete_OnBtnPreviewMouseDown(object sender, EventArgs e)
        {
            btnPress = Key.Delete;
            TTPressBtn.Change(0, Timeout.Infinite);
        }

        /// <summary>
        /// Converts the pixel position to chart coordinates for the live cursor readout.
        /// </summary>
        private void MyChart_MouseMove(object sender, MouseEventArgs e)
        {
            var pos = Extentions.ConvertToChartValues(MyChart, e.GetPosition(MyChart));

            Perc.Content = pos.Y.ToString("N");
            Time.Content = pos.X.ToString("N");
        }

        /// <summary>
        /// Only clicks on the LINEPIVOT series select a pivot; points of other series are ignored.
        /// The index is found by matching the clicked X and Y exactly, and selectedPointPivot
        /// stores that X in scaled units.
        /// </summary>
        private void MyChart_DataClick(object sender, ChartPoint chartPoint)
        {
            if (chartPoint != null)
            {
                if (chartPoint.SeriesView.GetType().ToString().Contains("ucLineaB")
                && ((ucLineaB)chartPoint.SeriesView).Name == "LINEPIVOT")
                {
                    PercV.Content = chartPoint.Y.ToString("N");
                    TimeV.Content = chartPoint.X.ToString("N");
                    SELECTPIVOT.ChartValuesLine.Clear();
                    SELECTPIVOT.ChartValuesLine.Add(new ValueChartLine(chartPoint.X, chartPoint.Y));
                    index = LINEPIVOT.ChartValuesLine.IndexOf(LINEPIVOT.ChartValuesLine.FirstOrDefault(x => x.X == chartPoint.X && x.Y == chartPoint.Y));
                    selectedPointPivot = LINEPIVOT.ChartValuesLine.ElementAt(index).X * 1000 / 128;
                }
            }


        }

        /// <summary>
        /// Adds a pivot at a right click. The click X is clamped to the range from 0 to the first X
        /// axis maximum. The click Y must lie within 0.5 scaled units (0.064 in Y) of the range
        /// spanned by the pivots' Y values.
        /// </summary>
        private void MyChart_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            var pos = Extentions.ConvertToChartValues((CartesianChart)sender, e.GetPosition((CartesianChart)sender));

            if (pos.X < 0)
                pos.X = 0;
            else if (pos.X > MyChart.AxisX.FirstOrDefault().MaxValue)
                pos.X = MyChart.AxisX.FirstOrDefault().MaxValue;

            if (pos.Y * 1000 / 128 < LINEPIVOT.ChartValuesLine.OrderBy(x => x.Y).FirstOrDefault().Y * 1000 / 128 - 0.5)
                return;

            if (pos.Y * 1000 / 128 > LINEPIVOT.ChartValuesLine.OrderBy(x => x.Y).LastOrDefault().Y * 1000 / 128 + 0.5)
                return;
            
            double X = pos.X;
            ChartValues<ValueChartLine> currValues = LINEPIVOT.ChartValuesLine;
            // Only clicks to the right of the first pivot are handled. The loop finds the first
            // pivot at or beyond the click X; the click must be more than 3 scaled units (0.384 in
            // X) away from that pivot and from the previous one.
            if (currValues.FirstOrDefault().X < X)
            {
                foreach (ValueChartLine item in currValues)
                {
                    if (item.X >= X)
                    {
                        int indexX = currValues.IndexOf(item);

                        if (((X * 1000 / 128 < currValues.ElementAt(indexX).X * 1000 / 128 - 3) && (X * 1000 / 128 > currValues.ElementAt(indexX - 1).X * 1000 / 128 + 3)))
                        {
                            // Collects the points of the full line that lie between the two
                            // neighbouring pivots, inclusive. The new pivot is always taken from
                            // these existing points.
                            List<ValueChartLine> tempVal = Dispaccio.Instance.ViewModelOneInstance.ChartLine.DataLineFull.Where(x => x.X <= currValues.ElementAt(indexX).X
                            && x.X >= currValues.ElementAt(indexX - 1).X).ToList();

                            foreach (var item1 in tempVal)
                            {
                                // The first point at or right of the click with Y at or above the
                                // click Y is chosen. That point or its predecessor is used,
                                // depending on which half of the Y gap between them the click
                                // falls in; the pivot is added only when the click Y lies
                                // within 0.5 scaled units of that point's Y.
                                if (item1.Y >= pos.Y && item1.X >= X)
                                {
                                    int indexY1 = tempVal.IndexOf(item1);
                                    double gapY = tempVal.ElementAt(indexY1).Y - tempVal.ElementAt(indexY1 - 1).Y;
                                    if (tempVal.ElementAt(indexY1 - 1).Y + gapY / 2 <= pos.Y) // lower
                                    {
                                        if ((pos.Y * 1000 / 128 >= tempVal.ElementAt(indexY1).Y * 1000 / 128 - 0.5)
                                        && (pos.Y * 1000 / 128 <= tempVal.ElementAt(indexY1).Y * 1000 / 128 + 0.5))
                                        {
                                            List<ValueChartLine> tempF = LINEPIVOT.ChartValuesLine.ToList();
                                            tempF.Add(tempVal.ElementAt(indexY1));
                                            // The add command is sent before the count check. The
                                            // local list is rebuilt in X order only while there
                                            // are fewer than 16 pivots.
                                            Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=LineAddPivot#" + tempVal.ElementAt(indexY1).X);
                                            if (LINEPIVOT.ChartValuesLine.Count >= 16)
                                                break;

                                            LINEPIVOT.ChartValuesLine.Clear();
                                            LINEPIVOT.ChartValuesLine.AddRange(tempF.OrderBy(x => x.X));
                                        }
                                        break;
                                    }
                                    else if (tempVal.ElementAt(indexY1 - 1).Y + gapY / 2 > pos.Y) // greater
                                    {
                                        if ((pos.Y * 1000 / 128 >= tempVal.ElementAt(indexY1 - 1).Y * 1000 / 128 - 0.5)
                                        && (pos.Y * 1000 / 128 <= tempVal.ElementAt(indexY1 - 1).Y * 1000 / 128 + 0.5))
                                        {
                                            List<ValueChartLine> tempF = LINEPIVOT.ChartValuesLine.ToList();
                                            tempF.Add(tempVal.ElementAt(indexY1 - 1));
                                            Dispaccio.Instance.CommonUseIntance.ExecuteCommand("FUNC=#=LineAddPivot#" + tempVal.ElementAt(indexY1 - 1).X);
                                            if (LINEPIVOT.ChartValuesLine.Count >= 16)
                                                break;

                                            LINEPIVOT.ChartValuesLine.Clear();
                                            LINEPIVOT.ChartValuesLine.AddRange(tempF.OrderBy(x => x.X));
                                        }
                                        break;
                                    }
                                }
                            }
                        }

                        // Handling stops at the first pivot at or right of the click, whether or
                        // not a pivot was added.
                        return;
                    }
                }
            }

        }

        /// <summary>
        /// Counts filled cells in map Type 9 ("CampGas") or Type 8 ("CampBenz"), read from a copy
        /// of dataOriginalFromEcu and skipping column 0. Every non-zero cell adds to valzero. A row
        /// with any non-zero cell counts once in its band: rows 2–8 LOW, 9–15 MID and 16 up HIGH;
        /// rows 0 and 1 count only toward the total. The fill percentage is valzero / mapTotalSize
        /// * 100, so 45 of 300 gives 15%; without the map all counts and the percentage are 0. UI
        /// updates go through Dispatcher.Invoke.
        /// </summary>
        private void UpdateSamplePercentageAdat(string type)
        {
            Map selectedMap = null;

            double valzero = 0;
            double countMin = 0, countMid = 0, countMax = 0;
            bool onceforrow = false;

            if (type == "CampGas")
            {
                selectedMap = Dispaccio.Instance.Maps.FirstOrDefault(x => x.Type == 9);
                if (selectedMap != null)
                {
                    DataTable table = selectedMap.dataOriginalFromEcu.Copy();
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        onceforrow = false;
                        for (int j = 1; j < table.Columns.Count; j++)
                        {
                            if (Math.Abs(SELTEFENConvert.ToInt32(table.Rows[i][j])) != 0)
                            {
                                valzero++;

                                if (!onceforrow)
                                {
                                    onceforrow = true;

                                    // [NO][LOW][MID][HIGH]
                                    if (i <= 8 && i >= 2)
                                    { countMin++; }
                                    else if (i <= 15 && i >= 9)
                                    { countMid++; }
                                    else if (i <= table.Rows.Count && i >= 16)
                                    { countMax++; }
                                }
                            }
                        }
                    }
                }


                // singleslo scales a 0–100 band percentage to an opacity. Four LOW rows give
                // 4*100/8 = 50, which becomes 0.2; all seven LOW rows give 87.5, which becomes
                // 0.35; seven MID rows give 100, which becomes 0.4.
                double valperc = selectedMap == null ? 0 : Math.Round(((valzero / SELTEFENConvert.ToDouble(selectedMap.mapTotalSize)) * 100), 1);
                double singleslo = 0.004;
                this.Dispatcher.Invoke(() =>
                {
                    this.LowCampGas.Content = countMin;
                    this.MidCampGas.Content = countMid;
                    this.MaxCampGas.Content = countMax;
                    this.PerCampGas.Content = valperc.ToString("0") + "%";
                    this.AxisYMAP_LOW.Fill = new SolidColorBrush { Color = Colors.Green, Opacity = (Math.Round((countMin * 100) / 8, 1) * singleslo) };
                    this.AxisYMAP_MID.Fill = new SolidColorBrush { Color = Colors.Green, Opacity = (Math.Round((countMid * 100) / 7, 1) * singleslo) };
                    this.AxisYMAP_HIGH.Fill = new SolidColorBrush { Color = Colors.Green, Opacity = (Math.Round((countMax * 100) / 26, 1) * singleslo) };
                });

            }
            else if (type == "CampBenz")
            {

                selectedMap = Dispaccio.Instance.Maps.FirstOrDefault(x => x.Type == 8);

                if (selectedMap != null)
                {
                    DataTable table = selectedMap.dataOriginalFromEcu.Copy();
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        onceforrow = false;
                        for (int j = 1; j < table.Columns.Count; j++)
                        {
                            if (Math.Abs(SELTEFENConvert.ToInt32(table.Rows[i][j])) != 0)
                            {
                                valzero++;

                                if (!onceforrow)
                                {
                                    onceforrow = true;

                                    // [NO][LOW][MID][HIGH]
                                    if (i <= 8 && i >= 2)
                                    { countMin++; }
                                    else if (i <= 15 && i >= 9)
                                    { countMid++; }
                                    else if (i <= table.Rows.Count && i >= 16)
                                    { countMax++; }
                                }
                            }
                        }
                    }
                }
                // The petrol map only updates its labels; the axis shading reflects the gas map
                // alone.
                double valperc = selectedMap == null ? 0 : Math.Round(((valzero / SELTEFENConvert.ToDouble(selectedMap.mapTotalSize)) * 100), 1);
                this.Dispatcher.Invoke(() =>
                {
                    this.LowCampBenz.Content = countMin;
                    this.MidCampBenz.Content = countMid;
                    this.MaxCampBenz.Content = countMax;
                    this.PerCampBenz.Content = valperc.ToString("0") + "%";
                });
            }
        }
    }
}
