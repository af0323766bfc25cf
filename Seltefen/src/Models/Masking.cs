/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    public class Masking
    {
        public string DistributionsCodList { get; set; }
        public string ECUName { get; set; }
        public Hardware Hardware { get; set; }
        public int HardwareId { get; set; }
        public string MaskTextRead { get; set; }
        public string Name { get; set; }
        public string NameToUI { get; set; }
        public string TextCode { get; set; }
    }
}
