/*
 * Stands in for the chart renderer (LiveCharts): the mapper that reads a point's X and Y from a
 * value of the series.
 */
using System;

namespace LiveCharts.Configurations
{
    public class CartesianMapper<T>
    {
        private Func<T, double> x;
        private Func<T, double> y;

        public CartesianMapper<T> X(Func<T, double> predicate)
        {
            x = predicate;
            return this;
        }

        public CartesianMapper<T> Y(Func<T, double> predicate)
        {
            y = predicate;
            return this;
        }

        internal double XOf(T value)
        {
            return x(value);
        }

        internal double YOf(T value)
        {
            return y(value);
        }
    }

    public static class Mappers
    {
        public static CartesianMapper<T> Xy<T>()
        {
            return new CartesianMapper<T>();
        }
    }
}
