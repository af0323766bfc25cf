/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    public class KitMap
    {
        public string AxisXData { get; set; }
        public string AxisYData { get; set; }
        public string CodKit { get; set; }
        public string CodMap { get; set; }
        public string CodTuneProfile { get; set; }
        public string MapData { get; set; }
    }
}
