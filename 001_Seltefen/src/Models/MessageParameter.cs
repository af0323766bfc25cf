/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    public class MessageParameter
    {
        public string CodMessage { get; set; }
        public string CodParameter { get; set; }
        public Message Message { get; set; }
        public Parameter Parameter { get; set; }
        public int Position { get; set; }
    }
}
