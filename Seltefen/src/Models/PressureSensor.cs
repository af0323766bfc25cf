/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    /// <summary>
    /// One pressure sensor type; rtPressureSensor takes the one whose CodPressureSensor matches the
    /// TIPO_SENS_MAP value.
    /// </summary>
    public class PressureSensor
    {
        public string CodPressureSensor { get; set; }
        public string DistributionsCodList { get; set; }
        public TemperatureSensor IntegratedGasTemperatureSensor { get; set; }
        public string IntegratedGasTemperatureSensorId { get; set; }
        /// <summary>
        /// Manifold reference pressures for CalculateMQ, the LIM_PRESS pair being the gas ones: 20
        /// and 250 read at 100 and 900 counts give M 288, Q -9.
        /// </summary>
        public int LIM_MAP_HIG { get; set; }
        public int LIM_MAP_LOW { get; set; }
        public int LIM_PRESS_HIG { get; set; }
        public int LIM_PRESS_LOW { get; set; }
        public int MAP { get; set; }
        public int MAP_M { get; set; }
        public int MAP_Q { get; set; }
        public string Name { get; set; }
        public int PRESS { get; set; }
        public int PRESS_M { get; set; }
        public int PRESS_Q { get; set; }
        public int UserLevelMin { get; set; }
    }
}
