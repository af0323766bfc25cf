/*
 * The samples of a scope line (ucLinea) and whether the line shows; a change is notified, so the
 * line follows it.
 */
using System.ComponentModel;
using System.Windows;
using LiveCharts;

namespace GalneLix
{
    public class MChartValues : INotifyPropertyChanged
    {
        private ChartValues<MeasureModel> chartValues = new ChartValues<MeasureModel>();
        private Visibility visible = Visibility.Visible;

        public event PropertyChangedEventHandler PropertyChanged;

        public ChartValues<MeasureModel> ChartValues
        {
            get { return chartValues; }
            set
            {
                chartValues = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ChartValues)));
            }
        }

        public Visibility Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Visible)));
            }
        }
    }
}
