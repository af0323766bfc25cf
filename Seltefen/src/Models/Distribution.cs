/*
 * Model of the configuration database, filled by DataRepositoryFile from its table of the same name.
 */
using System;
using System.Collections.Generic;

namespace Seltefen.Models
{
    /// <summary>
    /// Holds one row per distribution. CodDistribution is the code that IDataRepository's
    /// distribution-scoped queries take, and EnumReadDataFile.ERR_DISTRIBUTION reports a
    /// configuration file written for another distribution.
    /// </summary>
    public class Distribution
    {
        public bool AllowLineResetWithBrandNewEcu { get; set; }
        public bool AllowResetSensPressSelection { get; set; }
        public string BrandName { get; set; }
        public string BTKeyCode { get; set; }
        public int CockpitPosition { get; set; }
        /// <summary>
        /// Rows shared by every distribution carry AdministratorEnum.Distribution ("ADMIN") in
        /// place of a distribution's own code.
        /// </summary>
        public string CodDistribution { get; set; }
        public string CodTuneConfigCNG { get; set; }
        public string CodTuneConfigGPL { get; set; }
        public string Description { get; set; }
        public bool ECUConnectNoCheck { get; set; }
        public bool EnableEmail { get; set; }
        public bool EnableExpireWarning { get; set; }
        public bool EnableLicense { get; set; }
        public bool EnableSentry { get; set; }
        public bool EnableSwitchSelection { get; set; }
        /// <summary>
        /// A DateTime, so it cannot be null. EnumExpireCheckResult names the checks made against
        /// it: this PC's clock, and the last date confirmed online.
        /// </summary>
        public DateTime ExpireDate { get; set; }
        public string FolderData { get; set; }
        /// <summary>
        /// Both sensor lists, gas and water, have no initializer, so they stay null until something
        /// assigns them.
        /// </summary>
        public List<TemperatureSensor> GasTemperatureSensors { get; set; }
        public bool HasAllMaskings { get; set; }
        public bool HasLicenselessLevel { get; set; }
        public string HKSerial { get; set; }
        public string HKTables { get; set; }
        public byte[] LicenseIvBase { get; set; }
        public byte[] LicenseKeyBase { get; set; }
        public byte[] Logo { get; set; }
        public string MasterPassword { get; set; }
        public string Name { get; set; }
        public bool NoPasswordLevel { get; set; }
        public int OfflineHardwareId { get; set; }
        public bool OnlyOffline { get; set; }
        public bool ShowDemoSelection { get; set; }
        public bool ShowUpcaseDictionary { get; set; }
        public bool SuperExpertPerm { get; set; }
        public string ThemeName { get; set; }
        /// <summary>
        /// The expert and super-expert unlock codes are each one string here, while
        /// DistributionUnlockCode keeps codes per distribution with a numeric UnlockLevel.
        /// </summary>
        public string UnlockCodesExpert { get; set; }
        public string UnlockCodesSuperExpert { get; set; }
        public string URLReleaseList { get; set; }
        public List<TemperatureSensor> WaterTemperatureSensors { get; set; }
    }
}
