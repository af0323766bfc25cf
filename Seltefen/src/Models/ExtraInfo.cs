/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    public class ExtraInfo
    {
        public string CodDistribution { get; set; }
        public DateTime DataExpDate { get; set; }
        public string DataExpSHA { get; set; }
        public string DataExpVersion { get; set; }
    }
}
