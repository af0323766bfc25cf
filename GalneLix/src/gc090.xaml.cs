/*
 * Binds and draws live tuning parameters. The LED panel binds its lamp value, visibility and
 * highlight ring to property paths held on the base class. The injector-tune panel places nested
 * bands and a cursor on its bar from the AUTOTUNEINJECTORSIZE limits and value. Both run their
 * setup once behind the loaded flag, skip it in the designer and queue UI work on the Dispatcher.
 * The injector panel also redraws when the parameter changes, while it is in the tree, and when
 * the panel is resized.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;
using Seltefen;
using Seltefen.Common;
using Seltefen.Priv;

namespace GalneLix
{
    public partial class TimingSettingsGroup : gcBase
    {
        public TimingSettingsGroup()
        {
            InitializeComponent();
        }
    }

    public partial class LedIndicatorGroup : gcBase
    {
        /// <summary>
        /// Ring element taken from the LED template on first load; Refresh binds its visibility
        /// when BorderBrushPropertyName is set.
        /// </summary>
        private Ellipse highlightControl = null;
        public LedIndicatorGroup()
        {
            InitializeComponent();

        }

        public override void gcBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (loaded == false)
            {
                loaded = true;
                // Looked up in Loaded, after the LED's template has been applied, so FindName can
                // resolve it.
                this.highlightControl = (Ellipse)LED.Template.FindName("Bordo1", LED);
                if (DesignerProperties.GetIsInDesignMode(this))
                    return;
                Refresh();
            }
        }
        override public void Refresh()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // When a visibility property path is given, visibility is bound through the
                // converter, but only while initialized is false; otherwise VerifyUserLevel
                // decides visibility.
                if (VisibleBoolPropertyName != null)
                {
                    if (initialized == false)
                    {
                        Binding bd = new Binding(VisibleBoolPropertyName);
                        bd.Converter = new BoolToVisibilityConverter();
                        SetBinding(UIElement.VisibilityProperty, bd);
                    }
                }
                else
                    VerifyUserLevel();
                if (ParamName != null)
                {
                    // A path containing a dot is used as given, while a bare name gets
                    // .ValueDouble appended, so "X" binds to X.ValueDouble.
                    if (ParamName.Contains("."))
                        LED.SetBinding(ucLed.LEDvalueProperty, ParamName);
                    else
                        LED.SetBinding(ucLed.LEDvalueProperty, ParamName + ".ValueDouble");
                }
                if (BorderBrushPropertyName != null)
                {

                    Binding highlightBinding = new Binding(BorderBrushPropertyName);
                    highlightBinding.Converter = new BoolToVisibilityConverter();
                    highlightControl.SetBinding(Ellipse.VisibilityProperty, highlightBinding);
                }
                else
                {
                    // Without a highlight path, the LED's own Bordo element is hidden instead.
                    LED.Bordo.Visibility = Visibility.Hidden;
                }
            }), new object[0]);
        }
    }

    public partial class SpacerGroup : gcBase
    {
        public SpacerGroup()
        {
            InitializeComponent();
        }
    }
    public partial class AdatButtonGroup : gcBase
    {
        public AdatButtonGroup()
        {
            InitializeComponent();
        }
    }

    public partial class InjectorTuneGroup : gcBase
    {
        public InjectorTuneGroup()
        {
            InitializeComponent();
            // The parameter handler is detached when the panel leaves the tree, so a discarded
            // panel is neither kept alive nor redrawn; Loaded attaches it again.
            this.Unloaded += (s, e) =>
            {
                if (!DesignerProperties.GetIsInDesignMode(this))
                    Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.OnChange -= p_OnChange;
            };
        }
        public override void gcBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (loaded == false)
            {
                loaded = true;
                if (DesignerProperties.GetIsInDesignMode(this))
                    return;
                // Every change of the parameter triggers a redraw.
                Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.OnChange += p_OnChange;

                Disegna();
                this.Visibility = Visibility.Hidden;
                Refresh();
            }
            else if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // Back in the tree after Unloaded: attached once again and redrawn.
                Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.OnChange -= p_OnChange;
                Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.OnChange += p_OnChange;
                Disegna();
            }
        }

        private void p_OnChange(object sender, EventArgs e)
        {
            Disegna();
        }

        private void gcBase_SizeChanged(object sender, SizeChangedEventArgs e)
        {

            Disegna();
        }
        private void Disegna()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (DesignerProperties.GetIsInDesignMode(this))
                    return;

                // One value unit in pixels is the red bar's width divided by the ValMax-ValMin
                // span. Example: ValMin 0, ValMax 100 and width 200 give unit 2, and LimMin 40
                // with LimMax 60 give green band margins of 80 and 200-120=80.
                double totaleValori = Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.ValMax - Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.ValMin;
                double unit = barra.recRosso.ActualWidth / totaleValori;
                Thickness newMargin = barra.recGiallo.Margin;
                newMargin.Left = (Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.LimMin * unit) - (Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.ValMin * unit);
                newMargin.Right = barra.recRosso.ActualWidth - ((Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.LimMax * unit) - (Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.ValMin * unit));
                barra.recVerde.Margin = newMargin;

                newMargin = barra.recVerde.Margin;
                // The yellow band is the green band widened outward by GialMin and GialMax units:
                // with 10 on each side and unit 2, its margins become 60 and 60.
                newMargin.Left = barra.recVerde.Margin.Left - (Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.GialMin * unit);
                newMargin.Right = barra.recVerde.Margin.Right - (Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.GialMax * unit);
                barra.recGiallo.Margin = newMargin;

                double incrocio = Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.Val * unit - Dispaccio.Instance.ViewModelOneInstance.AUTOTUNEINJECTORSIZE.ValMin * unit;
                // The cursor is a square of side 2*size, where size is the bar height minus 6,
                // halved with integer division; incrocio is clamped so the cursor stays inside the
                // bar. Val 50 gives incrocio 100, and height 26 gives size 10, so the margins are
                // Left 90 and Right 200-90-20=90.
                int size = SELTEFENConvert.ToInt32(barra.recVerde.ActualHeight - 6) / 2;
                if (incrocio - size < 0)
                    incrocio = size;
                if (incrocio + size > barra.recRosso.ActualWidth)
                    incrocio = barra.recRosso.ActualWidth - size;

                newMargin.Top = 3;
                newMargin.Bottom = 3;
                newMargin.Left = incrocio - size;
                newMargin.Right = barra.recRosso.ActualWidth - newMargin.Left - size - size;
                barra.circle.Margin = newMargin;

            }), new object[0]);
        }
    }

}
