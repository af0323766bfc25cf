/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    public class FirmwareMessage
    {
        public string CodFirmware { get; set; }
        public string CodMessage { get; set; }
        public Firmware Firmware { get; set; }
        public int? IDSuperset { get; set; }
        public Message Message { get; set; }
        public Superset Superset { get; set; }
    }
}
