/*
 * Draws the adaptation cursor panel: a bar centred on the OBD_OBIETTIVO target, a tolerance band
 * around the centre, five scale labels and a cursor at the ADATOBDMEDIA value. Disegna does all
 * layout on the Dispatcher, using the four parameters and the bar's actual size. The parameters'
 * change events are subscribed only while the panel is visible, so a hidden panel does not redraw
 * on parameter changes. Resizing the panel or making it visible also triggers a redraw.
 */
using Seltefen;
using Seltefen.Common;
using Seltefen.Priv;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class AdatTuneGroup : gcBase
    {
        public AdatTuneGroup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The first draw happens only once, and the panel then starts hidden.
        /// </summary>
        public override void gcBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (loaded == false)
            {
                loaded = true;
                if (DesignerProperties.GetIsInDesignMode(this))
                    return;
                Disegna();
                this.Visibility = Visibility.Hidden;
                Refresh();
            }
        }

        private void p_OnChange(object sender, EventArgs e)
        {
            Disegna();
        }

        private void Disegna()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (DesignerProperties.GetIsInDesignMode(this))
                    return;

                int obiettivo = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.OBD_OBIETTIVO.Value);
                int maxVal = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.OBD_MAXVALCOR.Value);
                // Pixels per unit, rounded to an integer, for a bar that spans maxVal on either
                // side of the target. Example: width 200 and maxVal 20 give unit 5.
                int unit = SELTEFENConvert.ToInt32((barra.rec.ActualWidth) / ((maxVal) *  2));
                int tolleranza = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.OBD_TOLLERANZ.Value);
  
                // Labels run left to right from high to low: with obiettivo 10, maxVal 20 and
                // tolleranza 5 they show 30, 15, 10, 5 and -10.
                min.lblTitle.Text = (maxVal + obiettivo).ToString(  );
                minTol.lblTitle.Text = (tolleranza + obiettivo).ToString();
                cent.lblTitle.Text = obiettivo.ToString();
                maxTol.lblTitle.Text = ((tolleranza - obiettivo) * -1).ToString();
                max.lblTitle.Text = ((maxVal - obiettivo) * -1).ToString();

                // The tolerance band is capped at the full half-range. With tolleranza 5 and unit
                // 5 it is 50 px wide, giving margins of (200-50)/2 = 75 on each side.
                int scelta = tolleranza;
                if (tolleranza > maxVal)
                    scelta = maxVal;


                scelta = scelta * 2 * unit;

                Thickness newMargin = barra.recTol.Margin;
                newMargin.Left = (barra.rec.ActualWidth - scelta) / 2;
                newMargin.Right = (barra.rec.ActualWidth - scelta) / 2;
                barra.recTol.Margin = newMargin;

                newMargin = barra.line.Margin;
                newMargin.Left = barra.rec.ActualWidth / 2 - 1;
                barra.line.Margin = newMargin;

                // The offset from the target is mapped so that larger values move the cursor left
                // of centre. A value of 14 gives offset 4 and incrocio 100 - 5*4 = 80; this uses
                // the unrounded scale rather than unit.
                double valore = SELTEFENConvert.ToDouble(Dispaccio.Instance.ViewModelOneInstance.ADATOBDMEDIA.Value);
                valore = valore - SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.OBD_OBIETTIVO.Value);
                double incrocio = (barra.rec.ActualWidth / 2) - ((barra.rec.ActualWidth / ((maxVal) * 2)) * valore);
                // A NaN position, such as 0/0 when the bar has no width and maxVal is zero, falls
                // back to 0 before clamping.
                if (Double.IsNaN(incrocio))
                    incrocio = 0;
                // The cursor is a square of side 2*size, clamped inside the bar. Height 26 gives
                // size 10, so the margins are Left 70 and Right 200-70-20=110.
                int size = SELTEFENConvert.ToInt32(barra.rec.ActualHeight - 6) / 2;
                if (incrocio - size < 0)
                    incrocio = size;
                if (incrocio + size > barra.rec.ActualWidth)
                    incrocio = barra.rec.ActualWidth - size;

                newMargin.Top = 3;
                newMargin.Bottom = 3;
                newMargin.Left = incrocio - size;
                newMargin.Right = barra.rec.ActualWidth - newMargin.Left - size - size;
                barra.circle.Margin = newMargin;

            }), new object[0]);
        }
        private void gcBase_SizeChanged(object sender, SizeChangedEventArgs e)
        {

            Disegna();
        }

        private void gcBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // Each subscription made on becoming visible is matched by an unsubscription when the
            // panel is hidden, so handlers do not pile up across repeated shows.
            if ((bool)e.NewValue)
            {
                Disegna();
                Dispaccio.Instance.ViewModelOneInstance.OBD_OBIETTIVO.OnChange += p_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.OBD_MAXVALCOR.OnChange += p_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.OBD_TOLLERANZ.OnChange += p_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.ADATOBDMEDIA.OnChange += p_OnChange;
            }
            else
            {
                Dispaccio.Instance.ViewModelOneInstance.OBD_OBIETTIVO.OnChange -= p_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.OBD_MAXVALCOR.OnChange -= p_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.OBD_TOLLERANZ.OnChange -= p_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.ADATOBDMEDIA.OnChange -= p_OnChange;
            }
        }
    }
}
