/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    public class EnumParameterType
    {
        public string EnumDescription1 { get; set; }
        public string EnumDescription2 { get; set; }
        public string EnumDescription3 { get; set; }
        public int IDEnumParaType { get; set; }
    }
}
