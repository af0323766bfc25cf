/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    /// <summary>
    /// One message of the unit, with its read and write commands and the parameters found in its
    /// data block.
    /// </summary>
    public class Message
    {
        public string CodCommandRead { get; set; }
        public string CodCommandWrite { get; set; }
        public string CodMessage { get; set; }
        public Command CommandRead { get; set; }
        public Command CommandWrite { get; set; }
        public string DefaultBlockName { get; set; }
        public string Description { get; set; }
        public List<FirmwareMessage> FirmwaresMessages { get; set; }
        public int? IDSuperset { get; set; }
        public int? Interval { get; set; }
        /// <summary>
        /// Starts as 128 zero bytes, so MessageParameter.Decode gives 0 from it before any reading
        /// rather than null; a parameter reaching past its length still decodes to null.
        /// </summary>
        public byte[] LastRead { get; set; } = new byte[128];
        public int LoopType { get; set; }
        public List<MessageArgument> MessageArguments { get; set; }
        public List<MessageParameter> MessageParameters { get; set; }
        public int RepeatRate { get; set; }
        public Superset Superset { get; set; }
    }
}
