/*
 * Draws a live adaptive-correction bar inside the child control barra. It centres a tolerance
 * rectangle and a middle line, then places a round cursor according to how far the measured
 * adaptive value is from its target. All drawing goes through Disegna, which queues its work on
 * the dispatcher and does nothing until barra.rec has a width. Disegna runs on first load, on
 * every size change and whenever the view becomes visible. While the view is visible, it also runs
 * on every change of MAX_VAL_CORR_H, MIN_DIFF_CORR or ADATMEDIAISTO, because those handlers are
 * added on show and removed on hide.
 */
namespace GalneLix
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using Seltefen;
    using Seltefen.Common;
    using Seltefen.Priv;
    using Seltefen.Models;

    /// <summary>
    /// Logica di interazione per AdatCursorBarView.xaml
    /// </summary>
    public partial class AdatCursorBarView : gcBase
    {
        public AdatCursorBarView()
        {
            InitializeComponent();
        }

        public override void gcBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The loaded flag makes this setup run only once, even if Loaded fires again after the
            // control is re-parented.
            if (!this.loaded)
            {
                this.loaded = true;
                if (!DesignerProperties.GetIsInDesignMode(this)) //dentro il designer non devo contattare il TcpServer
                {
                    Disegna();
                    this.Visibility = Visibility.Visible;
                    this.Refresh();
                }
            }
        }

        void p_OnChange(object sender, EventArgs e)
        {
            Disegna();
        }

        /// <summary>
        /// Converts parameter values to pixels on a scale of width / (2 * maxVal) pixels per unit,
        /// centred on the bar. For example, with width 200 and maxVal 10 the scale is 10 px per
        /// unit and the tolerance band is centred. A difference of +2 puts the cursor centre at 100
        /// - 10*2 = 80.
        /// </summary>
        private void Disegna()
        {
            this.Dispatcher.BeginInvoke(new Action(() => {
                if (DesignerProperties.GetIsInDesignMode(this)) //dentro il designer mi fermo qui
                    return;
                if (barra.rec.ActualWidth > 0)
                {
                    //calcolo recTol e line
                    int maxVal = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.MAX_VAL_CORR_H.Value);
                    int minVal = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.MIN_DIFF_CORR.Value);
                    // Rounded to whole pixels per unit, so the band width can differ slightly from
                    // the exact proportion.
                    int pixelsPerUnit = SELTEFENConvert.ToInt32(barra.rec.ActualWidth / (maxVal * 2));
                    int bar = minVal;
                    // Caps the band at maxVal so that it never exceeds the bar. For example,
                    // minVal 3 gives bar = 3*2*10 = 60 and margins of (200-60)/2 = 70 on each
                    // side.
                    if (minVal > maxVal)
                    {
                        bar = maxVal;
                    }
                    bar = bar * 2 * pixelsPerUnit;
                    Thickness Tk = barra.recTol.Margin;
                    Tk.Left = ((barra.rec.ActualWidth - bar) / 2);
                    Tk.Right = ((barra.rec.ActualWidth - bar) / 2);
                    barra.recTol.Margin = Tk;

                    // Tk is reused from the line's margin. The cursor block below overwrites only
                    // Top, Bottom, Left and Right.
                    Tk = barra.line.Margin;
                    Tk.Left = (barra.rec.ActualWidth / 2) - 1;
                    barra.line.Margin = Tk;

                    //metto il cursore
                    double adat = SELTEFENConvert.ToDouble(Dispaccio.Instance.ViewModelOneInstance.ADATMEDIAISTO.Value) / 0.128;
                    double adatTarget = SELTEFENConvert.ToDouble(Dispaccio.Instance.ViewModelOneInstance.TARGET_ADAT_EX.Value) / 100;
                    adat = adat - adatTarget;
                    double valCorr = (barra.rec.ActualWidth / 2) - (barra.rec.ActualWidth / (maxVal * 2)) * adat;
                    // Cursor radius: half the bar height less the 3-pixel top and bottom margins
                    // set below.
                    int widthc = SELTEFENConvert.ToInt32(barra.rec.ActualHeight - 6) / 2;
                    // Clamps the cursor centre so the whole circle stays inside the bar, for
                    // out-of-range values at either end.
                    if (valCorr - widthc < 0)
                    {
                        valCorr = widthc;
                    }
                    if (valCorr + widthc > barra.rec.ActualWidth)
                    {
                        valCorr = barra.rec.ActualWidth - widthc;
                    }
                    // A NaN position leaves the cursor where it was.
                    if (!double.IsNaN(valCorr))
                    {
                        Tk.Top = 3;
                        Tk.Bottom = 3;
                        Tk.Left = valCorr - widthc;
                        // The right margin leaves exactly 2 * widthc pixels for the circle, so it
                        // stays round.
                        Tk.Right = (barra.rec.ActualWidth - Tk.Left - widthc - widthc);
                        barra.circle.Margin = Tk;
                    }
                }
            }));
        }

        private void gcBase_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.Disegna();
        }

        private void gcBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this)) //dentro il designer mi fermo qui
                return;
            // Handlers are attached only while visible and detached on hide, so a hidden bar is
            // not redrawn on parameter changes.
            if ((bool)e.NewValue)
            {
                this.Disegna();
                Dispaccio.Instance.ViewModelOneInstance.MAX_VAL_CORR_H.OnChange += p_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.MIN_DIFF_CORR.OnChange += p_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.ADATMEDIAISTO.OnChange += p_OnChange;
            }
            else 
            {
                Dispaccio.Instance.ViewModelOneInstance.MAX_VAL_CORR_H.OnChange -= p_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.MIN_DIFF_CORR.OnChange -= p_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.ADATMEDIAISTO.OnChange -= p_OnChange;
            }
        }
    }
}
