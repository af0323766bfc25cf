/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    public class Command
    {
        public string CodCommand { get; set; }
        public string CommandCode { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
    }
}
