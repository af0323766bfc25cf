/*
 * Base of the scope screens (ScopeList_01..04): the scope's charts (a gcScopeHolder) with the list
 * of the lines the user may show or hide ("series", ChartSeriesDataList entries shown in the list).
 * Whenever a line is shown or hidden (x_PropertyChanged with "Visible") each line follows its entry
 * and each chart shows only while one of its lines is visible.
 */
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
        public ScopeListView()
        {
            Loaded += ScopeListView_Loaded;
        }

        private void ScopeListView_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            if (FindName("series") is ItemsControl list)
                list.ItemsSource = Dispaccio.Instance.ViewModelOneInstance.ChartSeriesDataList.Where(x => x.ShowInList).ToList();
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

        /// <summary>The user ticked or cleared a line of the list (its entry's Visible is bound).</summary>
        protected void Series_Click(object sender, RoutedEventArgs e)
        {
            x_PropertyChanged(((FrameworkElement)sender).DataContext, new PropertyChangedEventArgs(nameof(ChartSeriesData.Visible)));
        }
    }
}
