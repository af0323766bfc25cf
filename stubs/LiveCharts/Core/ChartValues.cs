/*
 * Stands in for the chart renderer (LiveCharts): the values of a series, the points a series
 * shows and the registry of the mappers that turn a value into a point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LiveCharts.Configurations;
using LiveCharts.Definitions.Points;
using LiveCharts.Definitions.Series;

namespace LiveCharts
{
    public enum AxisOrientation
    {
        X,
        Y
    }

    public enum AxisPosition
    {
        LeftBottom,
        RightTop
    }

    /// <summary>The mapper registered for each value type.</summary>
    public static class Charting
    {
        private static readonly Dictionary<Type, object> configs = new Dictionary<Type, object>();

        /// <summary>Registers config (a CartesianMapper of T) for every series holding T; a later call replaces it.</summary>
        public static void For<T>(object config)
        {
            lock (configs)
                configs[typeof(T)] = config;
        }

        internal static CartesianMapper<T> GetMapper<T>()
        {
            lock (configs)
                return configs.TryGetValue(typeof(T), out object config) ? (CartesianMapper<T>)config : null;
        }
    }

    /// <summary>A value of a series as the chart places it.</summary>
    public class ChartPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        public ISeriesView SeriesView { get; set; }
        /// <summary>The shape drawn for the point; the stand-in draws none, so it stays null.</summary>
        public IChartPointView View { get; set; }
    }

    public interface IChartValues : IList
    {
        /// <summary>The values as points of seriesView, in order.</summary>
        IEnumerable<ChartPoint> GetPoints(ISeriesView seriesView);
    }

    public class ChartValues<T> : ObservableCollection<T>, IChartValues
    {
        public ChartValues()
        {
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
                Add(item);
        }

        /// <summary>Maps each value with the mapper registered for T (Charting.For).</summary>
        public IEnumerable<ChartPoint> GetPoints(ISeriesView seriesView)
        {
            CartesianMapper<T> mapper = Charting.GetMapper<T>();
            return this.ToList().Select(v => new ChartPoint { X = mapper.XOf(v), Y = mapper.YOf(v), SeriesView = seriesView }).ToList();
        }
    }

    public class SeriesCollection : ObservableCollection<ISeriesView>
    {
    }
}
