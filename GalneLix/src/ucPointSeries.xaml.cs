/*
 * Scatter series that is its own DataContext and holds its points in ChartValuesPoints. An Icon
 * setter picks the point geometry. Erase removes each point's view and optionally the series; ReDo
 * makes the Values binding re-read its source.
 */
using LiveCharts;
using LiveCharts.Wpf.Points;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace GalneLix
{
    /// <summary>
    /// Interaction logic for ucPointSeries.xaml
    /// </summary>
    public partial class ucPointSeries : LiveCharts.Wpf.ScatterSeries
    {
        public ChartValues<Seltefen.ValueChartLine> ChartValuesPoints { get; set; }
        /// <summary>
        /// Only the value "Star" changes PointGeometry, to a fixed parsed path; any other value
        /// keeps the current geometry.
        /// </summary>
        public string Icon { set { if (value == "Star") PointGeometry = Geometry.Parse("M 20,0 L 24.49027977,13.81966011 39.02113033,13.81966011 27.26542528,22.36067977 31.75570505,36.18033989 20,27.63932023 8.24429495,36.18033989 12.73457472,22.36067977 0.97886967,13.81966011 15.50972023,13.81966011 Z"); } }
        public override void Erase(bool removeFromView = true)
        {
            // With no Values, Erase returns at once and leaves the chart untouched, even when
            // removeFromView is true.
            if (Values == null) return;
            var valuesPoints = Values.GetPoints(this);
            if (valuesPoints != null)
                foreach (var intern in valuesPoints)
                {
                    if (intern.View != null) intern.View.RemoveFromView(Model.Chart);
                }
            // Point views are removed first; the series itself is removed only when removeFromView
            // is true.
            if (removeFromView) Model.Chart.View.RemoveFromView(this);
        }

        public ucPointSeries()
        {
            InitializeComponent();
            this.ChartValuesPoints = new ChartValues<Seltefen.ValueChartLine>();
            this.Icon = "";
            // With the series as its own DataContext, bindings on it resolve against its own
            // properties, such as ChartValuesPoints.
            this.DataContext = this;
        }

        public void ReDo()
        {
            // UpdateTarget re-reads the bound source into Values; the second refresh runs only
            // when GetBindingExpression finds a binding.
            BindingOperations.GetBindingExpressionBase(this, ucPointSeries.ValuesProperty).UpdateTarget();

            var exp = this.GetBindingExpression(ucPointSeries.ValuesProperty);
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
