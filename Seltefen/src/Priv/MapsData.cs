/*
 * The map-data objects of the view model. Each wraps one map of the firmware in use and carries its
 * editing (cells raised or lowered in the modification mode chosen, undo, linearisation, the check
 * of the cells against the unit, the adaptivity lock of cells) and its exchanges with the unit: the
 * communication engine runs them from its queue while a unit is connected; without one they act on
 * the model at once. Cells are given as (row, column of dataToUse), cells counting from column 1.
 * Carburation adds what the fuel maps do, Line reads the correction line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Seltefen.Common;
using Seltefen.Models;
using Seltefen.Models.Rt;

namespace Seltefen.Priv
{
    public class MapsData : INotifyPropertyChanged
    {
        private readonly object sync = new object();
        private readonly Stack<DataTable> undo = new Stack<DataTable>();

        /// <summary>Until the unit is read the map holds its default data and axes (zeros without them).</summary>
        public MapsData(Map map, string name)
        {
            Map = map;
            Name = name;
            map.mapTotalSize = map.xAxisLength * map.yAxisLength;
            map.AxisFromBytes(true, SELTEFENConvert.StringHexToArrByte(map.DefaultAxisX));
            map.AxisFromBytes(false, SELTEFENConvert.StringHexToArrByte(map.DefaultAxisY));
            DataTable t = map.NewTable();
            map.CellsFromBytes(t, SELTEFENConvert.StringHexToArrByte(map.DefaultData));
            map.dataOriginalFromEcu = t;
            map.dataToUse = t.Copy();
        }

        /// <summary>Raised with "Data" when the data in use or the unit's data change.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public Map Map { get; }

        /// <summary>The view model property that holds it.</summary>
        public string Name { get; }

        /// <summary>Polled by the engine while a screen showing it asks for it (maps of LoopType 2).</summary>
        internal bool Active { get; private set; }

        public void ActivateByRequest(bool active)
        {
            Active = active;
        }

        #region editing

        public void IncreaseValue(IEnumerable<(int Row, int Column)> cellIndexes)
        {
            Modify(cellIndexes, 1);
        }

        public void DecreaseValue(IEnumerable<(int Row, int Column)> cellIndexes)
        {
            Modify(cellIndexes, -1);
        }

        /// <summary>
        /// The modification mode of ApplicationStatus with its value: 1 one unit, 2 the value, 3 the
        /// value in percent of the cell, 4 the value replaces the cell, 5 and 6 the lowest and the
        /// highest of the cells chosen.
        /// </summary>
        private void Modify(IEnumerable<(int Row, int Column)> cellIndexes, int sign)
        {
            rtApplicationStatus st = Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus;
            double v = SELTEFENConvert.ToDouble(st.CurrentMapModificationValue);
            List<(int Row, int Column)> cells = cellIndexes.ToList();
            Edit(t =>
            {
                List<double> chosen = cells.Select(c => SELTEFENConvert.ToDouble(t.Rows[c.Row][c.Column])).ToList();
                foreach ((int Row, int Column) c in cells)
                {
                    double cell = SELTEFENConvert.ToDouble(t.Rows[c.Row][c.Column]);
                    switch (st.CurrentMapModificationMode)
                    {
                        case 2:
                            cell += sign * v;
                            break;
                        case 3:
                            cell += sign * cell * v / 100;
                            break;
                        case 4:
                            cell = v;
                            break;
                        case 5:
                            cell = chosen.Min();
                            break;
                        case 6:
                            cell = chosen.Max();
                            break;
                        default:
                            cell += sign;
                            break;
                    }
                    Map.SetValue(c.Row, c.Column, cell);
                }
            });
        }

        /// <summary>Changes the data in use, keeping the one before for Undo, and writes it to the unit.</summary>
        internal void Edit(Action<DataTable> change)
        {
            lock (sync)
            {
                undo.Push(Map.dataToUse.Copy());
                change(Map.dataToUse);
                Queue(Operation.OpTypeEnum.WriteMap);
            }
            Changed();
        }

        /// <summary>Puts back the data in use before the last edit and writes it.</summary>
        public void Undo()
        {
            lock (sync)
            {
                if (undo.Count == 0)
                    return;
                Map.UseData(undo.Pop());
                Queue(Operation.OpTypeEnum.WriteMap);
            }
            Changed();
        }

        /// <summary>The data in use becomes the unit's again and the edits before are forgotten.</summary>
        protected void ShowUnitData()
        {
            lock (sync)
            {
                undo.Clear();
                Map.UseData(Map.dataOriginalFromEcu);
            }
            Changed();
        }

        /// <summary>Per cell, true when the value in use is the one the unit holds; column 0 keeps the row axis.</summary>
        public DataTable dtCellsOKorNot
        {
            get
            {
                DataTable use = Map.dataToUse, ecu = Map.dataOriginalFromEcu;
                DataTable t = new DataTable(Map.CodMap);
                t.Columns.Add("0", typeof(int));
                for (int c = 1; c < use.Columns.Count; c++)
                    t.Columns.Add(c.ToString(), typeof(bool));
                for (int r = 0; r < use.Rows.Count; r++)
                    t.Rows.Add(Enumerable.Range(0, use.Columns.Count).Select(c => c == 0 ? use.Rows[r][0] : (object)Equals(use.Rows[r][c], ecu.Rows[r][c])).ToArray());
                return t;
            }
        }

        public void LinearizeTinjVisible()
        {
            Linearize(true, true);
        }

        public void LinearizeRPMAll()
        {
            Linearize(false, false);
        }

        /// <summary>
        /// Along the column axis (injection time) in every row, or along the row axis (rpm) in every
        /// column, the cells become the straight line, over the axis values, between the first and
        /// the last one; visibleOnly leaves the hidden axis points out.
        /// </summary>
        protected void Linearize(bool alongColumns, bool visibleOnly)
        {
            int[] axis = Map.GetAxis(alongColumns);
            List<int> points = Enumerable.Range(0, axis.Length).Where(i => !visibleOnly || (alongColumns ? Map.ColVisible(i + 1) : Map.RowVisible(i))).ToList();
            if (points.Count < 2 || axis[points[0]] == axis[points[points.Count - 1]])
                return;
            int first = points[0], last = points[points.Count - 1];
            Edit(t =>
            {
                for (int k = 0; k < (alongColumns ? Map.yAxisLength : Map.xAxisLength); k++)
                {
                    double[] ends = { Cell(t, alongColumns, k, first), Cell(t, alongColumns, k, last) };
                    foreach (int p in points)
                    {
                        double v = Line.Interpolate(new double[] { axis[first], axis[last] }, ends, axis[p]);
                        if (alongColumns)
                            Map.SetValue(k, p + 1, v);
                        else
                            Map.SetValue(p, k + 1, v);
                    }
                }
            });
        }

        private static double Cell(DataTable t, bool alongColumns, int line, int point)
        {
            return SELTEFENConvert.ToDouble(alongColumns ? t.Rows[line][point + 1] : t.Rows[point][line + 1]);
        }

        #endregion

        #region adaptivity lock

        /// <summary>
        /// The unit's mask of the cells an adaptivity may learn: MRISMAPENrr_cc for the map
        /// adaptivity (maps 1 to 4), MRISOBDENrr_cc for the OBD one (5 and 6); null for other maps.
        /// </summary>
        internal string MaskPrefix
        {
            get
            {
                if (Map.Type >= (int)EnumMapType._1_Adapt_Cond && Map.Type <= (int)EnumMapType._4_Adapt_Retta)
                    return "MRISMAPEN";
                if (Map.Type == (int)EnumMapType._5_Adapt_Cond_OBD || Map.Type == (int)EnumMapType._6_Min_Adapt_Cond_OBD)
                    return "MRISOBDEN";
                return null;
            }
        }

        internal string MaskName(int row, int column)
        {
            return MaskPrefix + row.ToString("00") + "_" + (column - 1).ToString("00");
        }

        /// <summary>The adaptivity stops learning in these cells.</summary>
        public void LockAdatMapCells(IEnumerable<(int Row, int Column)> cellIndexes)
        {
            SetMask(cellIndexes, false);
        }

        /// <summary>The adaptivity learns in these cells again.</summary>
        public void UnLockAdatMapCells(IEnumerable<(int Row, int Column)> cellIndexes)
        {
            SetMask(cellIndexes, true);
        }

        private void SetMask(IEnumerable<(int Row, int Column)> cellIndexes, bool enabled)
        {
            if (MaskPrefix == null)
                return;
            foreach ((int Row, int Column) c in cellIndexes)
                Dispaccio.Instance.Plist.Add(MaskName(c.Row, c.Column), enabled);
            Dispaccio.Instance.Plist.Execute();
        }

        #endregion

        #region exchanges with the unit

        public void WriteMap()
        {
            Queue(Operation.OpTypeEnum.WriteMap);
        }

        public void ReadMap()
        {
            Queue(Operation.OpTypeEnum.ReadMap);
        }

        public void EraseMap()
        {
            Queue(Operation.OpTypeEnum.EraseMap);
        }

        public void WriteAxis()
        {
            Queue(Operation.OpTypeEnum.WriteAxis);
        }

        public void RestoreAxis()
        {
            Queue(Operation.OpTypeEnum.RestoreAxis);
        }

        /// <summary>Writes the map and its axes as they are now, for instance just loaded from the defaults.</summary>
        public void RestoreMapAndAxis()
        {
            Queue(Operation.OpTypeEnum.RestoreMapAndAxis);
        }

        private void Queue(Operation.OpTypeEnum type)
        {
            MotoreComunicazione engine = Dispaccio.Instance.MotoreComunicazione;
            if (engine != null && engine.IsConnected)
            {
                engine.QueueMapOperation(new Operation(type, this));
                return;
            }
            // Without a unit a write makes the data in use the map's data, and an erase clears it.
            if (type == Operation.OpTypeEnum.EraseMap)
                Map.UseData(Map.NewTable());
            if (type == Operation.OpTypeEnum.WriteMap || type == Operation.OpTypeEnum.RestoreMapAndAxis || type == Operation.OpTypeEnum.EraseMap)
                Map.dataOriginalFromEcu = Map.dataToUse.Copy();
            Changed();
        }

        /// <summary>The cells the unit holds; they become the data in use too, unless an edit waits to be written.</summary>
        internal void FromUnit(byte[] cells)
        {
            DataTable t = Map.NewTable();
            Map.CellsFromBytes(t, cells);
            lock (sync)
            {
                Map.dataOriginalFromEcu = t;
                if (!Dispaccio.Instance.MotoreComunicazione.IsQueued(this, Operation.OpTypeEnum.WriteMap))
                    Map.UseData(t);
            }
            Changed();
        }

        /// <summary>The unit took these cells.</summary>
        internal void Written(byte[] cells)
        {
            DataTable t = Map.NewTable();
            Map.CellsFromBytes(t, cells);
            Map.dataOriginalFromEcu = t;
            Changed();
        }

        internal void AxisFromUnit(bool x, byte[] data)
        {
            Map.AxisFromBytes(x, data);
            Changed();
        }

        protected void Changed()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Data"));
        }

        #endregion
    }

    /// <summary>The fuel maps: the main map, the line map and the contribution map.</summary>
    public class Carburation : MapsData
    {
        public Carburation(Map map, string name) : base(map, name)
        {
        }

        /// <summary>
        /// Shows the map as the unit holds it; updateSideMap does the same for the contribution map
        /// shown beside it.
        /// </summary>
        public void UpdateMapsToUseAndShow(bool updateSideMap)
        {
            ShowUnitData();
            Carburation side = Dispaccio.Instance.ViewModelOneInstance.Contribution;
            if (updateSideMap && side != null && side != this)
                side.UpdateMapsToUseAndShow(false);
        }

        public void LinearizeTinjAll()
        {
            Linearize(true, false);
        }

        /// <summary>
        /// Adds to the cells the corrections the adaptive maps were calculated into (AdaptMapIsto,
        /// of the same shape) and erases those, which the map now holds.
        /// </summary>
        public void UseCalculatedValues()
        {
            MapsData calculated = Dispaccio.Instance.ViewModelOneInstance.AdaptMapIsto;
            if (calculated == null)
                return;
            DataTable add = calculated.Map.dataToUse;
            Edit(t =>
            {
                for (int r = 0; r < Map.yAxisLength; r++)
                    for (int c = 1; c <= Map.xAxisLength; c++)
                        Map.SetValue(r, c, SELTEFENConvert.ToDouble(t.Rows[r][c]) + SELTEFENConvert.ToDouble(add.Rows[r][c]));
            });
            calculated.EraseMap();
        }
    }

    /// <summary>
    /// The correction line (one row): its column axis holds the injection times in the units of the
    /// pivots (ms * 1000 / 128), its cells the correction in percent.
    /// </summary>
    public class Line : MapsData
    {
        /// <summary>Milliseconds of one unit of the line's axis and of the pivots.</summary>
        public const double MsPerUnit = 0.128;

        public Line(Map map, string name) : base(map, name)
        {
        }

        public DataView DataXGrid => new DataView(Map.dataToUse);

        /// <summary>The correction in percent at x (axis units) of a line table.</summary>
        public double ValueAt(DataTable line, double x)
        {
            return Interpolate(Map.GetAxis(true).Select(v => (double)v).ToList(), Enumerable.Range(1, Map.xAxisLength).Select(c => SELTEFENConvert.ToDouble(line.Rows[0][c])).ToList(), x);
        }

        public double ValueAt(double x)
        {
            return ValueAt(Map.dataToUse, x);
        }

        /// <summary>Makes the data in use of a line map the straight segments through the pivots and their values.</summary>
        internal static void Through(Map line, int[] pivots, double[] values)
        {
            int[] axis = line.GetAxis(true);
            for (int c = 0; c < axis.Length; c++)
                line.SetValue(0, c + 1, Interpolate(pivots.Select(p => (double)p).ToList(), values, axis[c]));
        }

        /// <summary>The value at x of the straight segments through the points (xs ascending), held beyond the first and the last.</summary>
        internal static double Interpolate(IList<double> xs, IList<double> ys, double x)
        {
            if (x <= xs[0])
                return ys[0];
            for (int i = 1; i < xs.Count; i++)
                if (x <= xs[i])
                    return ys[i - 1] + (ys[i] - ys[i - 1]) * (x - xs[i - 1]) / (xs[i] - xs[i - 1]);
            return ys[xs.Count - 1];
        }
    }
}
