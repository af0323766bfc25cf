/*
 * A sample of a scope line: when it was taken (the X of the chart) and its value.
 */
namespace GalneLix
{
    public class MeasureModel
    {
        public double ElapsedMilliseconds { get; set; }
        public double Value { get; set; }
    }
}
