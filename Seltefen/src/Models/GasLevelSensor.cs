/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    /// <summary>
    /// Describes a gas level sensor. DistributionsCodList names distributions in a single string,
    /// like Dictionar's field of the same name.
    /// </summary>
    public class GasLevelSensor
    {
        public string CodSensor { get; set; }
        public int Delay { get; set; }
        public bool DIRDW { get; set; }
        public bool DIRUP { get; set; }
        public string DistributionsCodList { get; set; }
        public bool Extended { get; set; }
        public bool GEN_CTR { get; set; }
        public bool INV { get; set; }
        /// <summary>
        /// There are six numbered int levels, Level1 to Level6, and the model sets no range or
        /// order on them.
        /// </summary>
        public int Level1 { get; set; }
        public int Level2 { get; set; }
        public int Level3 { get; set; }
        public int Level4 { get; set; }
        public int Level5 { get; set; }
        public int Level6 { get; set; }
        public string Name { get; set; }
        public bool VALDW { get; set; }
        public bool VALUP { get; set; }
    }
}
