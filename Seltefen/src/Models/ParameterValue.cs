/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    public class ParameterValue
    {
        public string CodDistribution { get; set; }
        public string CodParameter { get; set; }
        public string CodTranslation { get; set; }
        public string ParameterName { get; set; }
        public int SortOrder { get; set; }
        public int UserLevel { get; set; }
        public string Value { get; set; }
    }
}
