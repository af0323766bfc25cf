/*
 * Stands in for the chart renderer (LiveCharts.Wpf): an axis with its limits, labels, separator
 * and sections. It draws nothing; it holds the values the program binds and sets, and keeps its
 * separator and sections as logical children so they share its DataContext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Media;

namespace LiveCharts.Wpf
{
    /// <summary>
    /// Keeps the axis settings the program sets or binds but draws nothing, unlike LiveCharts.Wpf,
    /// whose axes, separators and sections render lines, labels and bands on the chart.
    /// </summary>
    public class AxesCollection : ObservableCollection<Axis>
    {
    }

    public class SectionsCollection : ObservableCollection<AxisSection>
    {
    }

    public class Axis : FrameworkElement
    {
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty UnitProperty =
            DependencyProperty.Register("Unit", typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty LabelFormatterProperty =
            DependencyProperty.Register("LabelFormatter", typeof(Func<double, string>), typeof(Axis));

        private Separator separator;
        private SectionsCollection sections;

        public Axis()
        {
            Sections = new SectionsCollection();
        }

        /// <summary>Lowest value shown; NaN lets the values of the series decide.</summary>
        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        /// <summary>Highest value shown; NaN lets the values of the series decide.</summary>
        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public double Unit
        {
            get { return (double)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        public Func<double, string> LabelFormatter
        {
            get { return (Func<double, string>)GetValue(LabelFormatterProperty); }
            set { SetValue(LabelFormatterProperty, value); }
        }

        /// <summary>
        /// Title and Position are plain properties in this stub, unlike LiveCharts.Wpf, where they
        /// are dependency properties, so a XAML binding or style setter on them fails here.
        /// </summary>
        public string Title { get; set; }

        public AxisPosition Position { get; set; }

        public Separator Separator
        {
            get { return separator; }
            set
            {
                if (separator != null)
                    RemoveLogicalChild(separator);
                separator = value;
                if (value != null)
                    AddLogicalChild(value);
            }
        }

        public SectionsCollection Sections
        {
            get { return sections; }
            set
            {
                if (sections != null)
                {
                    sections.CollectionChanged -= Sections_CollectionChanged;
                    foreach (AxisSection s in sections)
                        RemoveLogicalChild(s);
                }
                sections = value;
                sections.CollectionChanged += Sections_CollectionChanged;
                foreach (AxisSection s in sections)
                    AddLogicalChild(s);
            }
        }

        protected override IEnumerator LogicalChildren
        {
            get
            {
                List<object> children = new List<object>(sections);
                if (separator != null)
                    children.Add(separator);
                return children.GetEnumerator();
            }
        }

        private void Sections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (object s in e.OldItems ?? new object[0])
                RemoveLogicalChild(s);
            foreach (object s in e.NewItems ?? new object[0])
                AddLogicalChild(s);
        }
    }

    /// <summary>The step between an axis' separator lines.</summary>
    public class Separator : FrameworkElement
    {
        public static readonly DependencyProperty StepProperty =
            DependencyProperty.Register("Step", typeof(double), typeof(Separator), new PropertyMetadata(double.NaN));

        public double Step
        {
            get { return (double)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }
    }

    /// <summary>A line or band marked on an axis at Value.</summary>
    public class AxisSection : FrameworkElement
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(AxisSection), new PropertyMetadata(0d));

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// These four look settings are plain properties in this stub, unlike LiveCharts.Wpf, where
        /// they are dependency properties that can be bound or styled.
        /// </summary>
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public DoubleCollection StrokeDashArray { get; set; }
        public double StrokeThickness { get; set; }
    }
}
