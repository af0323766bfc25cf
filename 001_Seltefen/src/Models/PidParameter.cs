/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    public class PidParameter
    {
        public string CodPidParameter { get; set; }
        public string CodTranslation { get; set; }
        public string ConversionMode { get; set; }
        public double ConversionParam1 { get; set; }
        public double ConversionParam2 { get; set; }
        public string Description { get; set; }
        public bool FixedSelection { get; set; }
        public string Format { get; set; }
        public string FreezeValue { get; set; }
        public bool IsSelected { get; set; }
        public string MeasureUnit { get; set; }
        public string PID { get; set; }
        public object Value { get; set; }
        public string ValueByteName { get; set; }
        public string ValueMask { get; set; }
    }
}
