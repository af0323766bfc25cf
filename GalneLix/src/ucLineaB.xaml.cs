/*
 * Line series that is its own DataContext and holds its points in ChartValuesLine. ReDo makes the
 * Values binding re-read its source, so the chart picks up the changed data.
 */
using LiveCharts;
using LiveCharts.Wpf.Points;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for ucLineaB.xaml
    /// </summary>
    public partial class ucLineaB : LiveCharts.Wpf.LineSeries
    {
        public ChartValues<Seltefen.ValueChartLine> ChartValuesLine { get; set; }

        public ucLineaB()
        {
            InitializeComponent();
            this.ChartValuesLine = new ChartValues<Seltefen.ValueChartLine>();
            // Bindings on this series resolve against its own properties, such as ChartValuesLine.
            this.DataContext = this;
        }
        
        public void ReDo()
        {
            // UpdateTarget copies the bound source into Values again; the second refresh runs only
            // when GetBindingExpression finds a binding.
            BindingOperations.GetBindingExpressionBase(this, ucLineaB.ValuesProperty).UpdateTarget();

            var exp = this.GetBindingExpression(ucLineaB.ValuesProperty);
            if (exp != null)
                exp.UpdateTarget();
        }
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

    }
  }
