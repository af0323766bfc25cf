/*
 * A line of the scope: it shows the samples held in MChartValues and is visible as MChartValues
 * says.
 */
using System.Windows.Data;

namespace GalneLix
{
    public class ucLinea : LiveCharts.Wpf.LineSeries
    {
        public ucLinea()
        {
            SetBinding(ValuesProperty, new Binding("MChartValues.ChartValues") { Source = this });
            SetBinding(VisibilityProperty, new Binding("MChartValues.Visible") { Source = this });
        }

        public MChartValues MChartValues { get; } = new MChartValues();
    }
}
