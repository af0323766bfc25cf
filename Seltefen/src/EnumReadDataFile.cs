/*
 * Outcome of reading a configuration file (Shared.ReadConfigurationFromFile).
 */
namespace Seltefen
{
    public enum EnumReadDataFile
    {
        OK = 0,
        FILE_NOT_FOUND = 1,
        /// <summary>Written for another distribution.</summary>
        ERR_DISTRIBUTION = 2,
        /// <summary>Written by a firmware that is not in the lists.</summary>
        ERR_FIRMWARE = 3
    }
}
