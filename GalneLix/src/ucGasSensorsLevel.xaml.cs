/*
 * The gas level sensor: the level it reads now (VAL_LEVEL, raw 0..1023 on the bar) and the four
 * thresholds of the level lamps (LIVELLOLIM..LIVELLOLIM3) that the Min and Max calibration writes,
 * all live. The thresholds are taken from the model in use at each refresh.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Seltefen;
using Seltefen.Priv;

namespace GalneLix
{
    public partial class ucGasSensorsLevel : UserControl, IRefresh
    {
        public ucGasSensorsLevel()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                Refresh();
        }

        public void Refresh()
        {
            TextBlock[] labels = { lblLim0, lblLim1, lblLim2, lblLim3 };
            TextBlock[] values = { txtLim0, txtLim1, txtLim2, txtLim3 };
            ParametersNameList[] limits = { ParametersNameList.LIVELLOLIM, ParametersNameList.LIVELLOLIM1, ParametersNameList.LIVELLOLIM2, ParametersNameList.LIVELLOLIM3 };
            for (int i = 0; i < limits.Length; i++)
            {
                Parametro p = Dispaccio.Instance.ViewModelOneInstance.GetParametroByName(limits[i].ToString());
                labels[i].SetBinding(TextBlock.TextProperty, new Binding(nameof(Parametro.Description)) { Source = p, Mode = BindingMode.OneWay });
                values[i].SetBinding(TextBlock.TextProperty, new Binding(nameof(Parametro.ValueMeasure)) { Source = p, Mode = BindingMode.OneWay });
            }
        }
    }
}
