/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    public class Superset
    {
        public string Description { get; set; }
        public List<Firmware> Firmwares { get; set; }
        public List<FirmwareMessage> FirmwaresMessages { get; set; }
        public int IDSuperset { get; set; }
        public int? nErrCK { get; set; }
        public int? nErrTout { get; set; }
        public int? tBendTx { get; set; }
        public int? tBGlb { get; set; }
        public int? tBHd { get; set; }
        public int? tiB { get; set; }
        public int? tUendTx { get; set; }
        public int? tUGlb { get; set; }
        public int? tUHd { get; set; }
    }
}
