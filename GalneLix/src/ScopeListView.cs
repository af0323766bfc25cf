/*
 * Base of the scope screens (ScopeList_01..04): the scope's charts (a gcScopeHolder) with the list
 * of the lines the user may show or hide ("series", ChartSeriesDataList entries shown in the list)
 * and, while a recording from a file is shown, the slider that scrolls it ("slider").
 * Whenever a line is shown or hidden (x_PropertyChanged with "Visible") each line follows its entry
 * and each chart shows only while one of its lines is visible; a line shown in a recording from a
 * file is drawn from it. The screen follows the Scope in use: after a new model (each refresh) or a
 * file loaded into a new Scope its charts and its list take the new one. When LoggerMode changes
 * (MainSystem.NotifyPropertyChanged: ScopeLoad, the file manager, recording again) the charts draw
 * the recording or come back to the live samples; SliderSeconds moves the slider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Seltefen;
using Seltefen.Priv;

namespace GalneLix
{
    public class ScopeListView : ViewBase
    {
        /// <summary>The Scope whose lines the list shows.</summary>
        private Seltefen.Scope.Scope followed;

        public ScopeListView()
        {
            Loaded += ScopeListView_Loaded;
            MainSystem.StaticPropertyChanged += MainSystem_StaticPropertyChanged;
        }

        private void ScopeListView_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            bool first = followed == null;
            Follow();
            // A recording loaded before the screen first opened is drawn once the charts have their lines.
            if (first && followed.LoggerMode)
                Dispatcher.BeginInvoke(new Action(() => MainSystem_StaticPropertyChanged(null, new PropertyChangedEventArgs("LoggerMode"))));
        }

        public override void Refresh()
        {
            base.Refresh();
            if (IsLoaded)
                Follow();
        }

        private IEnumerable<gcScopeHolder> Holders => new ChildControls().GetChildren(this, 0).OfType<gcScopeHolder>();

        /// <summary>Another Scope is in use: the charts take it and the list shows its lines.</summary>
        private void Follow()
        {
            if (followed == Dispaccio.Instance.ViewModelOneInstance.Scope)
                return;
            followed = Dispaccio.Instance.ViewModelOneInstance.Scope;
            foreach (gcScopeHolder holder in Holders)
                holder.Follow();
            if (FindName("series") is ItemsControl list)
                list.ItemsSource = Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.Where(x => x.ShowInList).ToList();
            x_PropertyChanged(this, new PropertyChangedEventArgs(nameof(ChartSeriesData.Visible)));
        }

        private void MainSystem_StaticPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "LoggerMode" && e.PropertyName != "SliderSeconds")
                return;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!IsLoaded)
                    return;
                Follow();
                if (e.PropertyName == "LoggerMode")
                {
                    foreach (gcScopeHolder holder in Holders)
                        holder.ShowLoggerMode();
                }
                if (FindName("slider") is Slider slider)
                {
                    ChartData cd = Dispaccio.Instance.ViewModelOneInstance.ChartData;
                    slider.Visibility = followed.LoggerMode ? Visibility.Visible : Visibility.Collapsed;
                    slider.Value = followed.SliderSeconds;
                    slider.Minimum = cd.Minimum;
                    slider.Maximum = cd.Maximum;
                    slider.TickFrequency = cd.TickFrequency;
                }
            }));
        }

        /// <summary>The user moved the slider over the recording shown: the charts draw that part of it.</summary>
        protected void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int seconds = (int)e.NewValue;
            if (followed?.LoggerMode != true || seconds == followed.SliderSeconds)
                return;
            followed.SliderSeconds = seconds;
            foreach (gcScopeHolder holder in Holders)
                holder.DrowSegmentAt(seconds);
        }

        /// <summary>A line's entry has changed: the lines and charts on screen follow the entries.</summary>
        public void x_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ChartSeriesData.Visible))
                return;
            List<ChartSeriesData> entries = Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList;
            ChildControls cc = new ChildControls();
            foreach (ucScopeControl chart in cc.GetChildren(this, int.MaxValue).OfType<ucScopeControl>())
            {
                foreach (ucLinea line in chart.Chart.Series.OfType<ucLinea>())
                {
                    ChartSeriesData entry = entries.FirstOrDefault(x => Equals(x.ParameterName, line.Tag));
                    if (entry != null)
                        line.MChartValues.Visible = entry.Visible ? Visibility.Visible : Visibility.Collapsed;
                }
                // The chart's lines are the listed entries whose TAG holds its group, as the chart finds them.
                bool anyVisible = entries.Any(x => x.Visible && x.ShowInList && x.TAG.Contains(chart.Campioni));
                chart.Visibility = anyVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The user ticked or cleared a line of the list (its entry's Visible is bound). A line shown
        /// in a recording from a file that was not drawn yet is drawn from it.
        /// </summary>
        protected void Series_Click(object sender, RoutedEventArgs e)
        {
            ChartSeriesData entry = (ChartSeriesData)((FrameworkElement)sender).DataContext;
            x_PropertyChanged(entry, new PropertyChangedEventArgs(nameof(ChartSeriesData.Visible)));
            if (!followed.LoggerMode || !entry.Visible || entry.Loaded)
                return;
            foreach (gcScopeHolder holder in Holders)
            {
                ucScopeControl chart = new ChildControls().GetChildren(holder, 1).OfType<ucScopeControl>().FirstOrDefault(x => entry.TAG.Contains(x.Campioni));
                if (chart != null)
                {
                    holder.RemoveEvents();
                    holder.DrowLine(chart.Campioni, entry.ParameterName);
                }
            }
            entry.Loaded = true;
        }
    }
}
