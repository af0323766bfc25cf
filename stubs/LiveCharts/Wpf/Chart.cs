/*
 * Stands in for the chart renderer (LiveCharts.Wpf): a chart holds its series and axes as logical
 * children, so they share its DataContext, and it draws nothing but a transparent area that takes
 * the mouse. A left click raises DataClick with the point of any series nearest to it. Screen
 * positions map onto chart values through the axes' limits, or, where an axis has none, through
 * the range of the values of its series.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using LiveCharts.Charts;
using LiveCharts.Definitions.Charts;
using LiveCharts.Definitions.Series;
using LiveCharts.Events;
using LiveCharts.SeriesAlgorithms;

namespace LiveCharts.Wpf.Charts.Base
{
    public abstract class Chart : Control, IChartView
    {
        private SeriesCollection series;
        private AxesCollection axisX;
        private AxesCollection axisY;
        private readonly ChartCore core;

        protected Chart()
        {
            core = new ChartCore { View = this };
            Series = new SeriesCollection();
            AxisX = new AxesCollection();
            AxisY = new AxesCollection();
        }

        public event DataClickHandler DataClick;

        public bool DisableAnimations { get; set; }

        public SeriesCollection Series
        {
            get { return series; }
            set { series = Adopt(series, value); }
        }

        public AxesCollection AxisX
        {
            get { return axisX; }
            set { axisX = Adopt(axisX, value); }
        }

        public AxesCollection AxisY
        {
            get { return axisY; }
            set { axisY = Adopt(axisY, value); }
        }

        protected override IEnumerator LogicalChildren
        {
            get
            {
                List<object> children = new List<object>();
                children.AddRange(series.OfType<object>());
                children.AddRange(axisX);
                children.AddRange(axisY);
                return children.GetEnumerator();
            }
        }

        /// <summary>Takes a series off the chart.</summary>
        public void RemoveFromView(object element)
        {
            series.Remove(element as ISeriesView);
        }

        /// <summary>Swaps a child collection: the old one's items leave the logical tree, the new one's join it.</summary>
        private T Adopt<T>(T old, T value) where T : INotifyCollectionChanged, IList
        {
            if (old != null)
            {
                old.CollectionChanged -= Children_CollectionChanged;
                foreach (object item in old)
                    Leave(item);
            }
            value.CollectionChanged += Children_CollectionChanged;
            foreach (object item in value)
                Join(item);
            return value;
        }

        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (object item in e.OldItems ?? new object[0])
                Leave(item);
            foreach (object item in e.NewItems ?? new object[0])
                Join(item);
        }

        private void Join(object item)
        {
            AddLogicalChild(item);
            if (item is Series s)
                s.Model = new SeriesAlgorithm { Chart = core };
        }

        private void Leave(object item)
        {
            RemoveLogicalChild(item);
            if (item is Series s)
                s.Model = null;
        }

        /// <summary>The values of the series on an axis: X of every series, or Y of those scaled on axis index.</summary>
        private List<double> ValuesOn(bool x, int index)
        {
            return series.OfType<Series>()
                .Where(s => s.Values != null && (x || s.ScalesYAt == index))
                .SelectMany(s => s.Values.GetPoints(s))
                .Select(p => x ? p.X : p.Y)
                .ToList();
        }

        /// <summary>An axis' limits; a limit it does not set comes from its values (NaN when it has none).</summary>
        private void Limits(AxesCollection axes, bool x, int index, out double min, out double max)
        {
            Axis axis = index < axes.Count ? axes[index] : null;
            List<double> values = ValuesOn(x, index);
            min = axis != null && !double.IsNaN(axis.MinValue) ? axis.MinValue : values.DefaultIfEmpty(double.NaN).Min();
            max = axis != null && !double.IsNaN(axis.MaxValue) ? axis.MaxValue : values.DefaultIfEmpty(double.NaN).Max();
        }

        /// <summary>Chart values of a position on the chart (pixels from its top-left corner).</summary>
        internal Point ToChartValues(Point screenPoint, int axisXIndex, int axisYIndex)
        {
            Limits(axisX, true, axisXIndex, out double minX, out double maxX);
            Limits(axisY, false, axisYIndex, out double minY, out double maxY);
            return new Point(minX + screenPoint.X / ActualWidth * (maxX - minX),
                             maxY - screenPoint.Y / ActualHeight * (maxY - minY));
        }

        /// <summary>The position on the chart of a point of a series.</summary>
        private Point ToScreen(ChartPoint p, int axisYIndex)
        {
            Limits(axisX, true, 0, out double minX, out double maxX);
            Limits(axisY, false, axisYIndex, out double minY, out double maxY);
            return new Point((p.X - minX) / (maxX - minX) * ActualWidth, (maxY - p.Y) / (maxY - minY) * ActualHeight);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Transparent, so the chart takes mouse input where the real renderer would draw.
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            Point click = e.GetPosition(this);
            // No shapes are drawn, so the click goes to the nearest point of any series.
            ChartPoint nearest = series.OfType<Series>()
                .Where(s => s.Values != null)
                .SelectMany(s => s.Values.GetPoints(s).Select(p => new { Point = p, At = ToScreen(p, s.ScalesYAt) }))
                .OrderBy(a => (a.At - click).Length)
                .Select(a => a.Point)
                .FirstOrDefault();
            if (nearest != null)
                DataClick?.Invoke(this, nearest);
        }
    }
}

namespace LiveCharts.Wpf
{
    public class CartesianChart : Charts.Base.Chart
    {
    }

    public static class Extentions
    {
        /// <summary>The chart values (on the given X and Y axes) of a position on the chart.</summary>
        public static Point ConvertToChartValues(this Charts.Base.Chart chart, Point screenPoint, int axisX = 0, int axisY = 0)
        {
            return chart.ToChartValues(screenPoint, axisX, axisY);
        }
    }
}
