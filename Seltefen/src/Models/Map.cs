/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Seltefen.Models
{
    public partial class Map
    {
        public string CodCommandErase { get; set; }
        public string CodCommandRead { get; set; }
        public string CodCommandReadAxisX { get; set; }
        public string CodCommandReadAxisY { get; set; }
        public string CodCommandWrite { get; set; }
        public string CodCommandWriteAxisX { get; set; }
        public string CodCommandWriteAxisY { get; set; }
        public string CodMap { get; set; }
        public Command CommandErase { get; set; }
        public Command CommandRead { get; set; }
        public Command CommandReadAxisX { get; set; }
        public Command CommandReadAxisY { get; set; }
        public Command CommandWrite { get; set; }
        public Command CommandWriteAxisX { get; set; }
        public Command CommandWriteAxisY { get; set; }
        /// <summary>
        /// May be null; SetAxis then recaptions only dataToUse.
        /// </summary>
        public DataTable dataOriginalFromEcu { get; set; }
        /// <summary>
        /// Must already hold the rows before SetValue or UseData run; UseData fills it in place so
        /// bindings keep it. Null counts as empty in IsEmptyOrZero.
        /// </summary>
        public DataTable dataToUse { get; set; }
        /// <summary>
        /// Length of the array CellBytes builds; it must reach xAxisLength * yAxisLength, e.g. 192
        /// for 16 by 12 axes.
        /// </summary>
        public int mapTotalSize { get; set; }
        public string DefaultAxisX { get; set; }
        public string DefaultAxisY { get; set; }
        public string DefaultBlockName { get; set; }
        public string DefaultBlockXName { get; set; }
        public string DefaultBlockYName { get; set; }
        public string DefaultData { get; set; }
        public string Description { get; set; }
        public decimal KConv { get; set; }
        public int LoopType { get; set; }
        /// <summary>
        /// 1 lays cells column after column: with 12 rows, row 2 column 3 is byte 3*12+2 = 38;
        /// other values go row after row, giving 2*16+3 = 35 with 16 columns.
        /// </summary>
        public int MapDataDirection { get; set; }
        public int OffsetStart { get; set; }
        public string ParaNameCurrValueX { get; set; }
        public string ParaNameCurrValueY { get; set; }
        public int RepeatRate { get; set; }
        /// <summary>
        /// Picks the cell range, -128..127 or 0..255, for ToCell and CellsFromBytes.
        /// </summary>
        public bool SignedValues { get; set; }
        public int SplitMessageMode { get; set; }
        public int Type { get; set; }
        public decimal ValueRound { get; set; }
        /// <summary>
        /// Bytes per x point, 0 or less read as 1; with 2, the point 1000 goes out as bytes 232, 3.
        /// </summary>
        public int xAxisConversionLength { get; set; }
        public int xAxisLength { get; set; }
        /// <summary>
        /// Units of the followed parameter per x axis value in AxisIndexOf; 0 or less counts as 1.
        /// </summary>
        public int xAxisMultiplier { get; set; }
        public int xAxisOffset { get; set; }
        public int xAxisRound { get; set; }
        public string xAxisValues { get; set; }
        public string xAxisVisibility { get; set; }
        public int yAxisConversionLength { get; set; }
        public int yAxisLength { get; set; }
        public int yAxisMultiplier { get; set; }
        public int yAxisOffset { get; set; }
        public decimal yAxisRound { get; set; }
        public string yAxisValues { get; set; }
        public string yAxisVisibility { get; set; }
    }
}
