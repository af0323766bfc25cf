/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    public class MessageArgument
    {
        public Argument Argument { get; set; }
        public string CodArgument { get; set; }
        public string CodMessage { get; set; }
        public Message Message { get; set; }
        public int Position { get; set; }
    }
}
