/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    /// <summary>
    /// Describes a firmware known to the configuration database. EnumReadDataFile.ERR_FIRMWARE
    /// reports a configuration file written by a firmware that is not in these lists.
    /// </summary>
    public class Firmware
    {
        public string CodFirmware { get; set; }
        public DateTime Date { get; set; }
        public string Description { get; set; }
        public string FileData { get; set; }
        public List<FirmwareMessage> FirmwaresMessages { get; set; }
        public Hardware Hardware { get; set; }
        public int HardwareId { get; set; }
        /// <summary>
        /// Nullable, so a firmware can have no superset; Superset is the object that goes with this
        /// key.
        /// </summary>
        public int? IDSuperset { get; set; }
        public string MemoryToWrite { get; set; }
        public string NewFeatures { get; set; }
        public Superset Superset { get; set; }
        public bool UpdateMandatory { get; set; }
        public string Version { get; set; }
    }
}
