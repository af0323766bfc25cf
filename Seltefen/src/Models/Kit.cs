/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    public class Kit
    {
        public string CodKit { get; set; }
        public int ConfigEcu { get; set; }
        public string Description { get; set; }
        public string DistributionsCodList { get; set; }
        public bool IsDefaultOffline { get; set; }
        public string Name { get; set; }
    }
}
