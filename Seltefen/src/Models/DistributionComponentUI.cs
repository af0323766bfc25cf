/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    public class DistributionComponentUI
    {
        public string CodComponent { get; set; }
        public string CodDistribution { get; set; }
        public int EnabledUserLevel { get; set; }
        public int VisibleUserLevel { get; set; }
    }
}
