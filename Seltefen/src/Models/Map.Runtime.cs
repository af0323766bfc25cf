/*
 * The run-time side of a map. dataToUse is the data shown and edited, dataOriginalFromEcu the data
 * last read from or written to the unit; both hold the row axis in column 0 and one column per
 * point of the column axis (named by its index from 1, captioned with the axis value). The axis
 * values in use are kept as text in xAxisValues / yAxisValues ("v0;v1;..."). In the unit a cell is
 * one byte (signed when SignedValues), stored row after row (column after column when
 * MapDataDirection is 1); an axis point takes x/yAxisConversionLength bytes, little-endian.
 */
using System;
using System.Data;
using System.Linq;
using Seltefen.Common;

namespace Seltefen.Models
{
    public partial class Map
    {
        public int CellMin => SignedValues ? sbyte.MinValue : byte.MinValue;
        public int CellMax => SignedValues ? sbyte.MaxValue : byte.MaxValue;

        /// <summary>A value rounded and kept inside the range of a cell.</summary>
        public int ToCell(double value)
        {
            return (int)Math.Max(CellMin, Math.Min(CellMax, Math.Round(value)));
        }

        /// <summary>Sets a cell of the data in use; col counts the row axis as 0, so cells start at 1.</summary>
        public void SetValue(int row, int col, object value)
        {
            dataToUse.Rows[row][col] = ToCell(SELTEFENConvert.ToDouble(value));
        }

        /// <summary>True when the data in use is missing or has no cell other than 0.</summary>
        public bool IsEmptyOrZero()
        {
            return dataToUse == null || dataToUse.Rows.Cast<DataRow>().All(r => Enumerable.Range(1, dataToUse.Columns.Count - 1).All(c => SELTEFENConvert.ToInt32(r[c]) == 0));
        }

        /// <summary>Whether a column of dataToUse is shown: xAxisVisibility holds '0' for each hidden axis point.</summary>
        public bool ColVisible(int col)
        {
            return col == 0 || Visible(xAxisVisibility, col - 1);
        }

        /// <summary>Whether a row of dataToUse is shown: yAxisVisibility holds '0' for each hidden axis point.</summary>
        public bool RowVisible(int row)
        {
            return Visible(yAxisVisibility, row);
        }

        private static bool Visible(string mask, int index)
        {
            return mask == null || index >= mask.Length || mask[index] != '0';
        }

        public int[] GetAxis(bool x)
        {
            string[] text = ((x ? xAxisValues : yAxisValues) ?? string.Empty).Split(';');
            return Enumerable.Range(0, x ? xAxisLength : yAxisLength).Select(i => i < text.Length ? SELTEFENConvert.ToInt32(text[i]) : 0).ToArray();
        }

        public void SetAxis(bool x, int[] values)
        {
            if (x)
                xAxisValues = string.Join(";", values);
            else
                yAxisValues = string.Join(";", values);
            foreach (DataTable t in new[] { dataToUse, dataOriginalFromEcu }.Where(t => t != null))
                ShowAxes(t);
        }

        /// <summary>
        /// The point of an axis nearest to a value of the parameter that follows it (ParaNameCurrValueX /
        /// ParaNameCurrValueY), an axis value counting x/yAxisMultiplier units of that parameter; -1 for an
        /// empty axis.
        /// </summary>
        public int AxisIndexOf(bool x, double value)
        {
            int k = Math.Max(1, x ? xAxisMultiplier : yAxisMultiplier);
            int[] axis = GetAxis(x);
            int best = -1;
            for (int i = 0; i < axis.Length; i++)
                if (best < 0 || Math.Abs(axis[i] * k - value) < Math.Abs(axis[best] * k - value))
                    best = i;
            return best;
        }

        /// <summary>The data in use takes the rows of t, a table of this map; it stays the same table, so what shows it follows.</summary>
        public void UseData(DataTable t)
        {
            for (int r = 0; r < t.Rows.Count; r++)
                dataToUse.Rows[r].ItemArray = t.Rows[r].ItemArray;
        }

        private void ShowAxes(DataTable t)
        {
            int[] ax = GetAxis(true), ay = GetAxis(false);
            for (int c = 0; c < ax.Length; c++)
                t.Columns[c + 1].Caption = ax[c].ToString();
            for (int r = 0; r < ay.Length; r++)
                t.Rows[r][0] = ay[r];
        }

        private int AxisPointBytes(bool x)
        {
            return Math.Max(1, x ? xAxisConversionLength : yAxisConversionLength);
        }

        public int AxisByteLength(bool x)
        {
            return (x ? xAxisLength : yAxisLength) * AxisPointBytes(x);
        }

        public byte[] AxisBytes(bool x)
        {
            int n = AxisPointBytes(x);
            return GetAxis(x).SelectMany(v => Enumerable.Range(0, n).Select(i => (byte)(v >> (8 * i)))).ToArray();
        }

        /// <summary>Sets an axis from the unit's bytes; points beyond the data are 0.</summary>
        public void AxisFromBytes(bool x, byte[] data)
        {
            int n = AxisPointBytes(x);
            SetAxis(x, Enumerable.Range(0, x ? xAxisLength : yAxisLength)
                .Select(p => Enumerable.Range(0, n).Sum(i => p * n + i < data.Length ? data[p * n + i] << (8 * i) : 0)).ToArray());
        }

        private int Index(int row, int col)
        {
            return MapDataDirection == 1 ? col * yAxisLength + row : row * xAxisLength + col;
        }

        /// <summary>The cells of a table of this map as the unit holds them.</summary>
        public byte[] CellBytes(DataTable t)
        {
            byte[] b = new byte[mapTotalSize];
            for (int r = 0; r < yAxisLength; r++)
                for (int c = 0; c < xAxisLength; c++)
                    b[Index(r, c)] = (byte)ToCell(SELTEFENConvert.ToDouble(t.Rows[r][c + 1]));
            return b;
        }

        /// <summary>Sets the cells of a table of this map from the unit's bytes; cells beyond the data are 0.</summary>
        public void CellsFromBytes(DataTable t, byte[] data)
        {
            for (int r = 0; r < yAxisLength; r++)
                for (int c = 0; c < xAxisLength; c++)
                {
                    int i = Index(r, c);
                    t.Rows[r][c + 1] = i >= data.Length ? 0 : SignedValues ? (sbyte)data[i] : (int)data[i];
                }
        }

        /// <summary>A table of this map's shape, its axes shown and every cell 0.</summary>
        public DataTable NewTable()
        {
            DataTable t = new DataTable(CodMap);
            for (int c = 0; c <= xAxisLength; c++)
                t.Columns.Add(c.ToString(), typeof(int));
            for (int r = 0; r < yAxisLength; r++)
                t.Rows.Add(Enumerable.Repeat((object)0, xAxisLength + 1).ToArray());
            ShowAxes(t);
            return t;
        }
    }
}
