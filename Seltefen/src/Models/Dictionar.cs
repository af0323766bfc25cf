/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    public class Dictionar
    {
        public string CodDictionar { get; set; }
        public string Description { get; set; }
        public string DistributionsCodList { get; set; }
        public string ImgName { get; set; }
        public int LanguageCodePage { get; set; }
        public string LanguageIsoCode { get; set; }
        public string Name { get; set; }
    }
}
