/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seltefen.Priv;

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

        /// <summary>
        /// Decodes the answer bytes A..D of its PID: the bytes named by ValueByteName ("A", "AB"),
        /// the bits of ValueMask, then a result text when PidParameterResults has one for the
        /// number, the number in hex for ConversionMode HEX, else ConversionParam2 * number +
        /// ConversionParam1 in Format with MeasureUnit.
        /// With freeze the text goes to FreezeValue (freeze-frame data) instead of Value.
        /// </summary>
        public void CalcValue(byte[] data, bool freeze)
        {
            long raw = 0;
            foreach (char c in ValueByteName ?? "A")
                raw = (raw << 8) | data[c - 'A'];
            string mask = (ValueMask ?? string.Empty).PadLeft(8 * (ValueByteName ?? "A").Length, '1');
            long m = Convert.ToInt64(mask.Substring(mask.Length - 8 * (ValueByteName ?? "A").Length), 2);
            raw &= m;
            while (m != 0 && (m & 1) == 0)
            {
                m >>= 1;
                raw >>= 1;
            }
            PidParameterResult res = Dispaccio.Instance.Rep.GetPidParameterResultsByCode(CodPidParameter, (int)raw);
            string text = !string.IsNullOrEmpty(res?.CodTranslation) ? Dispaccio.Instance.GetTranslation(res.CodTranslation)
                : ConversionMode == "HEX" ? raw.ToString("X2")
                : ((ConversionParam2 == 0 && ConversionParam1 == 0 ? raw : ConversionParam2 * raw + ConversionParam1).ToString(Format) + " " + MeasureUnit).Trim();
            if (freeze)
                FreezeValue = text;
            else
                Value = text;
        }
    }
}
