/*
 * The series of the correction line chart: the line through its pivots and in full, the point where
 * the engine injects now and the minimum injection time. A point's X is the injection time in ms,
 * its Y the factor 1 + correction, as the line editor reads and moves them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Seltefen
{
    public class ValueChartLine
    {
        public ValueChartLine(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }
}

namespace Seltefen.Priv
{
    public class ChartLine : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The line at its pivots.</summary>
        public IEnumerable<ValueChartLine> DataLine { get; private set; } = new List<ValueChartLine>();

        /// <summary>The line at every point of its axis.</summary>
        public IEnumerable<ValueChartLine> DataLineFull { get; private set; } = new List<ValueChartLine>();

        /// <summary>Set when the line was restored, until the chart has dropped its selected pivot.</summary>
        public bool RestoredLine { get; set; }

        /// <summary>A point of the chart from a point of the line (axis units, correction in percent).</summary>
        internal static ValueChartLine Point(double x, double percent)
        {
            // x * 128 / 1000, as the line editor writes it back, so that its X * 1000 / 128 gives x again.
            return new ValueChartLine(x * 128 / 1000, 1 + percent / 100);
        }

        /// <summary>Recalculates both series from the line and the pivots in use and announces them ("Line", "LineFull").</summary>
        public void RecalcAll()
        {
            ViewModelOne vm = Dispaccio.Instance.ViewModelOneInstance;
            Line line = vm.Line;
            DataLine = vm.PivotList.Pivot.Select(p => Point(p, line.ValueAt(p))).ToList();
            DataLineFull = line.Map.GetAxis(true).Select(x => Point(x, line.ValueAt(x))).ToList();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Line"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LineFull"));
        }
    }

    /// <summary>Where the engine runs on the line: the petrol injection time now (TEMPOINIETTATA_0, µs) and the line's factor there.</summary>
    public class CrosshairLine : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public IEnumerable<ValueChartLine> DataRealTimeInj
        {
            get
            {
                ViewModelOne vm = Dispaccio.Instance.ViewModelOneInstance;
                double x = vm.TEMPOINIETTATA_0.ValueDouble / 1000 / Line.MsPerUnit;
                return new[] { ChartLine.Point(x, vm.Line.ValueAt(x)) };
            }
        }

        /// <summary>The injection time changed ("RealTimeInj").</summary>
        internal void Moved()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RealTimeInj"));
        }
    }

    /// <summary>
    /// The shortest petrol injection time the gas injectors can follow: their minimum opening time
    /// (MINON_INJ_GAS_EX) less their dead time (TMORTOINJGAS), both in µs, drawn upright over the
    /// range of factors the line editor allows (0.2 to 2).
    /// </summary>
    public class TminLine
    {
        public IEnumerable<ValueChartLine> MinTimInjON
        {
            get
            {
                ViewModelOne vm = Dispaccio.Instance.ViewModelOneInstance;
                double ms = Math.Max(0, vm.MINON_INJ_GAS_EX.ValueDouble - vm.TMORTOINJGAS.ValueDouble) / 1000;
                return new[] { new ValueChartLine(ms, 0.2), new ValueChartLine(ms, 2) };
            }
        }
    }
}
