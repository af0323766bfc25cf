/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    /// <summary>
    /// One injector type with its timing and calibration limits; InjectorKitTuneProfile and
    /// TuneProfile point to it through a matching CodInjector string.
    /// </summary>
    public class Injector
    {
        public int B1 { get; set; }
        public int B3 { get; set; }
        public string CodDistribution { get; set; }
        public string CodInjector { get; set; }
        /// <summary>
        /// An int, unlike the string CodInjector, so the two cannot be compared without a
        /// conversion.
        /// </summary>
        public int CodInjectorAlter { get; set; }
        public int DownTime { get; set; }
        public int FuelType { get; set; }
        public int MaximumCalibrationTime { get; set; }
        public int MinimumCalibrationTime { get; set; }
        public int MinimumOpenTime { get; set; }
        public string Name { get; set; }
        public int PWM_Off { get; set; }
        public int PWM_On { get; set; }
        public int SortOrder { get; set; }
        public int StartCalibrationTime { get; set; }
        public int StartCalibrationTimeLPG { get; set; }
        public int TimePeak { get; set; }
        public int V10 { get; set; }
        public int V16 { get; set; }
    }
}
