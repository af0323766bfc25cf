/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    public class TuneProfile
    {
        public string CodInjector { get; set; }
        public string CodTuneProfile { get; set; }
        public string Description { get; set; }
        public int DivFact { get; set; }
        public int GasType { get; set; }
        public bool IsSpecific { get; set; }
        public int KmaxMap { get; set; }
        public int KminMap { get; set; }
        public string MMap { get; set; }
        public string QMap { get; set; }
    }
}
