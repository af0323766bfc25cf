/*
 * Stands in for the chart renderer (LiveCharts): the namespace of its ready-made point values,
 * which the program imports without using a type of it.
 */
namespace LiveCharts.Defaults
{
    internal static class Namespace { }
}
