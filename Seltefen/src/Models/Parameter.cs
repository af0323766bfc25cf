/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    public class Parameter
    {
        public int Accessibility { get; set; }
        public string CodParameter { get; set; }
        public string CodTranslation { get; set; }
        public string ConversionModel { get; set; }
        public string Default { get; set; }
        public string Description { get; set; }
        public int? MaxValue { get; set; }
        public int? MinValue { get; set; }
        public string Name { get; set; }
        public bool RequestPolling { get; set; }
        public string TAG { get; set; }
        public int Type { get; set; }
    }
}
