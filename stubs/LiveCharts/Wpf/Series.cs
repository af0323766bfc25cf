/*
 * Stands in for the chart renderer (LiveCharts.Wpf): a series of a chart, holding its values and
 * the look the program gives it; nothing is drawn.
 */
using System.Windows;
using System.Windows.Media;
using LiveCharts.Definitions.Series;
using LiveCharts.SeriesAlgorithms;

namespace LiveCharts.Wpf
{
    public abstract class Series : FrameworkElement, ISeriesView
    {
        public static readonly DependencyProperty ValuesProperty =
            DependencyProperty.Register("Values", typeof(IChartValues), typeof(Series));

        public IChartValues Values
        {
            get { return (IChartValues)GetValue(ValuesProperty); }
            set { SetValue(ValuesProperty, value); }
        }

        public string Title { get; set; }
        public Brush Stroke { get; set; }
        public Brush Fill { get; set; }
        public double StrokeThickness { get; set; }
        public Geometry PointGeometry { get; set; }

        /// <summary>Index of the Y axis the series is scaled on.</summary>
        public int ScalesYAt { get; set; }

        /// <summary>Links the series to the chart holding it; null while on no chart.</summary>
        public SeriesAlgorithm Model { get; set; }

        /// <summary>Takes the series off its chart when removeFromView is set.</summary>
        public virtual void Erase(bool removeFromView = true)
        {
            if (removeFromView)
                Model?.Chart.View.RemoveFromView(this);
        }
    }

    public class LineSeries : Series
    {
        public double LineSmoothness { get; set; }
        public double AreaLimit { get; set; }
    }

    public class ScatterSeries : Series
    {
    }
}
