/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    public class TemperatureSensor
    {
        public string CodSensor { get; set; }
        public string Name { get; set; }
        public int Reference { get; set; }
    }
}
