/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    public class LambdaSensor
    {
        public string CodSensor { get; set; }
        public string DistributionsCodList { get; set; }
        public int HighAnt { get; set; }
        public int HighPost { get; set; }
        public int LowAnt { get; set; }
        public int LowPost { get; set; }
        public int Maxmv { get; set; }
        public int Minmv { get; set; }
        public string Name { get; set; }
    }
}
