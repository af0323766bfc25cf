/*
 * Stands in for the chart renderer (LiveCharts.Wpf): the namespace of the views of a series'
 * points, which the program imports without using a type of it.
 */
namespace LiveCharts.Wpf.Points
{
    internal static class Namespace { }
}
