/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    public class Measure
    {
        public string CodMeasure { get; set; }
        public string CodTranslation { get; set; }
        public double Conversion { get; set; }
        public string Format { get; set; }
        public string Name { get; set; }
    }
}
