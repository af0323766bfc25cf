/*
 * The samples of the correction line shown by the line charts. The unit samples, in each condition
 * of the two sample maps (LineCampBenz on petrol, LineCampGas on gas: rows on the manifold
 * pressure, columns on the rpm), the petrol injection time asked by the car, in the line's axis
 * units (0 = no sample). Where both fuels have a sample, the gas run should have asked the petrol
 * time, so the correction there is (time on gas * line factor at it) / time on petrol - 1, of which
 * ApplicationStatus.K_Corr_Line percent moves the line.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Seltefen.Common;

namespace Seltefen.Priv
{
    public class LineSampleData : INotifyPropertyChanged
    {
        private static readonly IEnumerable<ValueChartLine> None = new List<ValueChartLine>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>While set, the changes of the sample maps do not recalculate.</summary>
        public bool SkipRecal { get; set; }

        /// <summary>The samples on petrol and on gas: injection time (ms) against the manifold pressure of their row.</summary>
        public IEnumerable<ValueChartLine> DataCampBenz { get; private set; } = None;
        public IEnumerable<ValueChartLine> DataCampGas { get; private set; } = None;

        /// <summary>The samples of the conditions sampled on both fuels, which the correction comes from.</summary>
        public IEnumerable<ValueChartLine> DataCampBenzCalc { get; private set; } = None;
        public IEnumerable<ValueChartLine> DataCampGasCalc { get; private set; } = None;

        /// <summary>The correction each of those conditions asks for, as a factor at its petrol time.</summary>
        public IEnumerable<ValueChartLine> DataCampCorrCalc { get; private set; } = None;

        /// <summary>
        /// The line corrected by the samples, one row per point of its axis: the point (axis units)
        /// and its correction in percent, the mean of the samples between the points beside it (the
        /// line as it is where there are none).
        /// </summary>
        public DataTable DataCampCorrCalc2 { get; private set; } = new DataTable();

        /// <summary>The pivots for the corrected line: those in use.</summary>
        public int[] NewPivot => Dispaccio.Instance.ViewModelOneInstance.PivotList.Pivot;

        public void RecalcAll()
        {
            if (!SkipRecal)
                ForceUPropertyChangedEvent();
        }

        /// <summary>Recalculates and announces every series ("CampBenz", "CampGas", "CampBenzCalc", "CampGasCalc", "CampCorrCalc").</summary>
        public void ForceUPropertyChangedEvent()
        {
            ViewModelOne vm = Dispaccio.Instance.ViewModelOneInstance;
            Line line = vm.Line;
            DataTable benz = vm.LineCampBenz?.Map.dataOriginalFromEcu, gas = vm.LineCampGas?.Map.dataOriginalFromEcu;
            int[] pressure = vm.LineCampBenz?.Map.GetAxis(false);
            DataCampBenz = Samples(benz, pressure);
            DataCampGas = Samples(gas, pressure);
            List<ValueChartLine> benzCalc = new List<ValueChartLine>(), gasCalc = new List<ValueChartLine>(), corr = new List<ValueChartLine>();
            List<KeyValuePair<double, double>> asked = new List<KeyValuePair<double, double>>();
            double k = vm.ApplicationStatus.K_Corr_Line / 100.0;
            for (int r = 0; benz != null && gas != null && line != null && r < benz.Rows.Count; r++)
                for (int c = 1; c < benz.Columns.Count; c++)
                {
                    double tb = SELTEFENConvert.ToDouble(benz.Rows[r][c]), tg = SELTEFENConvert.ToDouble(gas.Rows[r][c]);
                    if (tb == 0 || tg == 0)
                        continue;
                    double now = line.ValueAt(tb);
                    double wanted = (tg * (1 + line.ValueAt(tg) / 100) / tb - 1) * 100;
                    asked.Add(new KeyValuePair<double, double>(tb, now + k * (wanted - now)));
                    benzCalc.Add(new ValueChartLine(tb * Line.MsPerUnit, pressure[r]));
                    gasCalc.Add(new ValueChartLine(tg * Line.MsPerUnit, pressure[r]));
                    corr.Add(ChartLine.Point(tb, asked[asked.Count - 1].Value));
                }
            DataCampBenzCalc = benzCalc;
            DataCampGasCalc = gasCalc;
            DataCampCorrCalc = corr;
            DataCampCorrCalc2 = Corrected(line, asked);
            foreach (string name in new[] { "CampBenz", "CampGas", "CampBenzCalc", "CampGasCalc", "CampCorrCalc" })
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private static IEnumerable<ValueChartLine> Samples(DataTable t, int[] pressure)
        {
            List<ValueChartLine> l = new List<ValueChartLine>();
            for (int r = 0; t != null && r < t.Rows.Count; r++)
                for (int c = 1; c < t.Columns.Count; c++)
                    if (SELTEFENConvert.ToDouble(t.Rows[r][c]) != 0)
                        l.Add(new ValueChartLine(SELTEFENConvert.ToDouble(t.Rows[r][c]) * Line.MsPerUnit, pressure[r]));
            return l;
        }

        private static DataTable Corrected(Line line, List<KeyValuePair<double, double>> asked)
        {
            DataTable t = new DataTable();
            t.Columns.Add("X", typeof(int));
            t.Columns.Add("Value", typeof(double));
            int[] axis = line?.Map.GetAxis(true) ?? new int[0];
            for (int i = 0; i < axis.Length; i++)
            {
                double from = i > 0 ? axis[i - 1] : axis[i], to = i < axis.Length - 1 ? axis[i + 1] : axis[i];
                List<double> near = asked.Where(x => x.Key >= from && x.Key <= to).Select(x => x.Value).ToList();
                t.Rows.Add(axis[i], near.Count > 0 ? near.Average() : line.ValueAt(axis[i]));
            }
            return t;
        }
    }

    public partial class ViewModelOne
    {
        public LineSampleData LineSampleData { get; } = new LineSampleData();
    }
}
