/*
 * The unit's errors, one row for each error the firmware has (ERRTIPODIAG01..32): its name, lamps
 * for the error present now (ERRSTATUSnn) and kept in memory (ERRMEMnn), and two switches sent to
 * the program: the error enabled or not (FUNC=#=ErrorAct#n) and going back to petrol on the error
 * (FUNC=#=ErrorPassBenz#n, type 3). The lamps follow the unit live; the rows are made again when
 * the model in use is a new one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Seltefen;
using Seltefen.Common;
using Seltefen.Priv;

namespace GalneLix
{
    public partial class ErrorMap : UcMapBase
    {
        /// <summary>Errors the unit can keep (ERRSTATUS01..ERRSTATUS32, as ErrClearAll clears them).</summary>
        private const int MaxErrors = 32;

        /// <summary>Error type of an error that sends the engine back to petrol.</summary>
        private const int TypePassBenz = 3;

        /// <summary>The model the rows show.</summary>
        private ViewModelOne shownModel;

        public ErrorMap()
        {
            InitializeComponent();
        }

        private void UcMapBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (!loaded && !System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                loaded = true;
                Refresh();
            }
        }

        public override void Refresh()
        {
            ViewModelOne vm = Dispaccio.Instance.ViewModelOneInstance;
            if (vm != shownModel)
            {
                shownModel = vm;
                rows.Children.Clear();
                for (int n = 1; n <= MaxErrors; n++)
                {
                    Parametro type = vm.GetParametroByName("ERRTIPODIAG" + n.ToString("00"));
                    if (type != null)
                        rows.Children.Add(ErrorRow(n - 1, type, vm.GetParametroByName("ERRSTATUS" + n.ToString("00")), vm.GetParametroByName("ERRMEM" + n.ToString("00"))));
                }
            }
            base.Refresh();
        }

        /// <summary>The row of the error of index i (its parameters are numbered from i + 1).</summary>
        private Grid ErrorRow(int i, Parametro type, Parametro status, Parametro memory)
        {
            Grid g = new Grid { Margin = new Thickness(2) };
            foreach (double w in new[] { double.NaN, 60, 60, 100, 100 })
                g.ColumnDefinitions.Add(new ColumnDefinition { Width = double.IsNaN(w) ? new GridLength(1, GridUnitType.Star) : new GridLength(w) });

            TextBlock name = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
            name.SetBinding(TextBlock.TextProperty, new Binding(nameof(Parametro.Description)) { Source = type, Mode = BindingMode.OneWay });
            AddAt(g, name, 0);
            AddAt(g, Lamp(status, nameof(Parametro.ValueDouble)), 1);
            AddAt(g, Lamp(memory, nameof(Parametro.ValueDouble)), 2);

            ucLed enabled = Lamp(type, nameof(Parametro.ValueDouble));
            ucLed passBenz = new ucLed { Width = 20, Height = 20 };
            EventHandler showPassBenz = (s, a) => Dispatcher.BeginInvoke(new Action(() => passBenz.LEDvalue = SELTEFENConvert.ToInt32(type.Value) == TypePassBenz ? 1 : 0));
            type.OnChange += showPassBenz;
            showPassBenz(type, EventArgs.Empty);
            AddAt(g, Switch(enabled, "FUNC=#=ErrorAct#" + i), 3);
            AddAt(g, Switch(passBenz, "FUNC=#=ErrorPassBenz#" + i), 4);
            return g;
        }

        private static ucLed Lamp(Parametro p, string path)
        {
            ucLed led = new ucLed { Width = 20, Height = 20 };
            led.SetBinding(ucLed.LEDvalueProperty, new Binding(path) { Source = p, Mode = BindingMode.OneWay });
            return led;
        }

        /// <summary>A button showing the lamp of a setting; pressing it sends command, which toggles the setting.</summary>
        private static Button Switch(ucLed lamp, string command)
        {
            Button b = new Button { Content = lamp, Margin = new Thickness(2), CommandParameter = command };
            b.SetBinding(Button.CommandProperty, new Binding(nameof(ViewModelOne.btnCommand)));
            return b;
        }

        private static void AddAt(Grid g, UIElement element, int column)
        {
            Grid.SetColumn(element, column);
            g.Children.Add(element);
        }
    }
}
