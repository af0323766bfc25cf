/*
 * Stands in for the chart renderer (LiveCharts): what a chart, a series and a point's shape offer
 * to each other, and the chart and series models that link them.
 */
using LiveCharts.Charts;

namespace LiveCharts.Definitions.Charts
{
    public interface IChartView
    {
        /// <summary>Takes element off the chart.</summary>
        void RemoveFromView(object element);
    }
}

namespace LiveCharts.Definitions.Points
{
    public interface IChartPointView
    {
        void RemoveFromView(ChartCore chart);
    }
}

namespace LiveCharts.Definitions.Series
{
    public interface ISeriesView
    {
        IChartValues Values { get; set; }
    }
}

namespace LiveCharts.Charts
{
    /// <summary>The model of a chart: the view that shows it.</summary>
    public class ChartCore
    {
        public Definitions.Charts.IChartView View { get; set; }
    }
}

namespace LiveCharts.SeriesAlgorithms
{
    /// <summary>The model of a series: the chart that holds it.</summary>
    public class SeriesAlgorithm
    {
        public Charts.ChartCore Chart { get; set; }
    }
}

namespace LiveCharts.Events
{
    public delegate void DataClickHandler(object sender, ChartPoint chartPoint);
}
