/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    /// <summary>
    /// Capabilities of one hardware model; Masking carries it both as a HardwareId and as a
    /// Hardware reference.
    /// </summary>
    public class Hardware
    {
        public bool CanReadRPMFromInjector { get; set; }
        public string CodHardware { get; set; }
        /// <summary>
        /// The firmwares of this hardware; a Superset also holds its own Firmwares list.
        /// </summary>
        public List<Firmware> Firmwares { get; set; }
        public bool GenerateCodeMask { get; set; }
        public int HardwareId { get; set; }
        public string HardwareName { get; set; }
        public bool HasInternalGAPSensor { get; set; }
        public bool HasInternalMAPSensor { get; set; }
        public bool HasObdCan { get; set; }
        public bool HasObdLin { get; set; }
        public bool HasRPM { get; set; }
        public bool HasRPMFastRead { get; set; }
        public bool HasRPMPulseCounter { get; set; }
        public bool HasSecondEvGas { get; set; }
        public bool HasSwitchAndSerialShared { get; set; }
        public int HWType { get; set; }
        public string NameToUI { get; set; }
        public int NCil { get; set; }
        public int NumLambdaInputChannels { get; set; }
        public int NumLambdaOutputChannels { get; set; }
        public int NumPin { get; set; }
        /// <summary>
        /// Computed from the two OBD flags rather than stored, so it is true when either HasObdCan
        /// or HasObdLin is set and follows either setter at once; it has no setter, so no table
        /// value can fill it.
        /// </summary>
        public bool OBD { get { return HasObdCan || HasObdLin; } }
        public int Revision { get; set; }
        public bool SupportCodeMask { get; set; }
        public int TypeHW { get; set; }
        public bool UpdateNeedKeyOff { get; set; }
    }
}
