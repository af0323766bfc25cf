/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    public class CompInfoBase
    {
        public string AxisStartWith { get; set; }
        public string CodComp { get; set; }
        public string Description { get; set; }
        public int Length { get; set; }
        public string ParaNameCurrValue { get; set; }
        public string TradCol0 { get; set; }
        public string TradCol1 { get; set; }
        public string TradTitle { get; set; }
        public int Type { get; set; }
        public string ValueStartWith { get; set; }
        public string VisibilityMask { get; set; }
    }
}
