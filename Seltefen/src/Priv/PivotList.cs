/*
 * The pivots of the correction line, kept in the pivot map (PivotMap): its cells hold the injection
 * times of the pivots in the line's axis units (ms * 1000 / 128), ascending, the unused ones after
 * them. The line is always the straight segments through its pivots: a change of the pivots or of
 * their values recalculates it and writes both maps.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Seltefen.Common;

namespace Seltefen.Priv
{
    public class PivotList
    {
        private static ViewModelOne Vm => Dispaccio.Instance.ViewModelOneInstance;

        /// <summary>The pivots in use: the pivot map's cells as long as each is above the one before.</summary>
        public int[] Pivot
        {
            get
            {
                DataRow row = Vm.PivotMap.Map.dataToUse.Rows[0];
                List<int> p = new List<int>();
                for (int c = 1; c < row.Table.Columns.Count && (p.Count == 0 || SELTEFENConvert.ToInt32(row[c]) > p[p.Count - 1]); c++)
                    p.Add(SELTEFENConvert.ToInt32(row[c]));
                return p.ToArray();
            }
        }

        public int LastPivotIndex => Pivot.Length - 1;

        /// <summary>Adds a pivot at x on the line as it is, while the pivot map has room.</summary>
        public void AddPivot(int x)
        {
            List<int> p = Pivot.ToList();
            if (p.Contains(x) || p.Count >= Vm.PivotMap.Map.xAxisLength)
                return;
            p.Add(x);
            p.Sort();
            SetAllPivot(p.ToArray(), Vm.Line.Map.dataToUse);
        }

        /// <summary>Removes the pivot at x; the line goes straight from the pivot before to the one after.</summary>
        public void DelPivot(int x)
        {
            SetAllPivot(Pivot.Where(p => p != x).ToArray(), Vm.Line.Map.dataToUse);
        }

        /// <summary>The pivots as the line editor sends them: "x|factor - 1" each, x in axis units.</summary>
        public void MovePivot(string[] param)
        {
            List<string[]> items = param.Select(x => x.Split('|')).ToList();
            Apply(items.Select(x => SELTEFENConvert.ToInt32(x[0])).ToArray(), items.Select(x => SELTEFENConvert.ToDouble(x[1]) * 100).ToArray(), true);
        }

        /// <summary>New pivots, each taking the value of the line table at it.</summary>
        public void SetAllPivot(int[] pivots, DataTable line)
        {
            FromLine(pivots, line, true);
        }

        internal void FromLine(int[] pivots, DataTable line, bool write)
        {
            Apply(pivots, pivots.Select(p => Vm.Line.ValueAt(line, p)).ToArray(), write);
        }

        /// <summary>Sets the pivots and the line through them (values in percent); write sends both maps to the unit.</summary>
        private void Apply(int[] pivots, double[] values, bool write)
        {
            MapsData pivotMap = Vm.PivotMap;
            Line line = Vm.Line;
            for (int c = 0; c < pivotMap.Map.xAxisLength; c++)
                pivotMap.Map.SetValue(0, c + 1, c < pivots.Length ? pivots[c] : 0);
            Line.Through(line.Map, pivots, values);
            if (write)
            {
                pivotMap.WriteMap();
                line.WriteMap();
            }
            Vm.ChartLine.RecalcAll();
        }
    }
}
