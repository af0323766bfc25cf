/*
 * Enumerations and constants of the library, named as the program uses them. Where the program
 * spells one state in several ways, every spelling is a member of the same value.
 */
namespace Seltefen
{
    public static class AdministratorEnum
    {
        /// <summary>Distribution code of the rows that apply to every distribution.</summary>
        public const string Distribution = "ADMIN";
    }

    public enum EnumUserLevel
    {
        NOLEV = 0,
        NoPassword = 1, NO_PASSWORD = 1,
        Lite = 5,
        Standard = 10, IMPOSTATORE = 10,
        Expert = 20, USER_LEVEL_EXPERT = 20, LevelExpert = 20,
        SuperExpert = 30, USER_LEVEL_SUPER_EXPERT = 30, LevelSuper = 30,
        USER_LEVEL_ADMIN = 40,
        Factory = 100,
        Debugger = 110,
        Developer = 120,
        Fentalia = 200
    }

    public enum EnumWorkingMode
    {
        NotWorking = 0, On_Disconnect = 0,
        InConnection = 1, On_Connecting = 1,
        ReadingData = 2,
        Online = 3, ONLINE = 3, On_Connected = 3, Windows = 3,
        ReqUpdFirmware = 4, FLASH_MEMORY = 4,
        ReqUpdSoftware = 5,
        Offline = 6, OFFLINE = 6, OFF_LINE = 6,
        On_FlashErrors = 7,
        /// <summary>Connected to the simulated unit.</summary>
        WEBRESPONSE = 8,
        DEMO = 9
    }

    public enum EnumFirmwareUpdateType
    {
        None = 0,
        Optional = 1, FWUPDATE_SW_RECCOM = 1,
        Mandatory = 2, FWUPDATE_SW_NEEDED = 2
    }

    public enum EnumMapType
    {
        // The values are Map.Type numbers: NA is the fuel map (0).
        NA = 0,
        _1_Adapt_Cond = 1,
        _2_Min_Adapt_Cond = 2,
        _3_Cond_Cost = 3,
        _4_Adapt_Retta = 4,
        _5_Adapt_Cond_OBD = 5, ADAPTIVITA_OBD_MAP = 5,
        _6_Min_Adapt_Cond_OBD = 6,
        // 7 line, 8 and 9 the line's petrol and gas samples, 11 its pivots.
        LINE_2 = 10,
        fuelsContribution = 12
    }

    /// <summary>Which rule of Shared.CheckExpire decided.</summary>
    public enum EnumExpireCheckResult
    {
        NotExpired = 0,
        /// <summary>The distribution has no expiry date.</summary>
        NoExpireDate = 1,
        /// <summary>This PC's clock is past the expiry date.</summary>
        OfflineDate = 2,
        /// <summary>The last date confirmed online is past the expiry date.</summary>
        OnlineDate = 3
    }

    /// <summary>Names of the unit's parameters that the code writes by name (only ToString() is used).</summary>
    public enum ParametersNameList
    {
        ABILERASESELECTERROR_MASK,
        ABILOBDRETBENZ_MASK,
        ABLIATEP,
        ADATMAPABILITAVSRAF,
        ADATMAPPABILITAVSBENZ,
        ADATMAPPABILITAVSGASISTO,
        ADTMAPPREGENERA,
        AVVISOBLOCCOECU,
        ERRTIPODIAG01,
        ERRTIPODIAG02,
        ERRTIPODIAG03,
        ERRTIPODIAG04,
        ERRTIPODIAG05,
        ERRTIPODIAG06,
        ERRTIPODIAG07,
        ERRTIPODIAG08,
        ERRTIPODIAG18,
        ERRTIPODIAG19,
        ERR_PRESENT,
        EXC_MIN_ADAT_RPM,
        EXC_MIN_ADAT_VCM,
        LIVELLOLIM,
        LIVELLOLIM1,
        LIVELLOLIM2,
        LIVELLOLIM3,
        MAT_RETTA_MASK,
        MKVALCURR,
        NUM_ERR,
        NUM_ERR_MEM,
        OBD_ECU00_ADR,
        OBD_ECU01_ADR,
        OBD_ECU02_ADR,
        OBD_MASK,
        OBD_NUM_ECU,
        OBD_OBIETTIVO,
        OBD_PID00_A,
        PEAKMAXCURR,
        PWDBLOCCOECU_ABIL,
        PWDBLOCCOECU_CKS,
        PWDBLOCCOECU_K1,
        PWDBLOCCOECU_K2,
        QKVALCURR,
        RESETINF,
        RST_BADGE,
        SOHAVVISOBLOCCOECU,
        STATO_COM,
        Sampling_request,
        TIMECURRLIMIT,
        TIME_PART_EMER,
        UserLevel01,
        UserLevel02,
        UserLevel03,
        UserLevel04,
        UserLevel05,
        UserLevel06,
        UserLevel07,
        UserLevel08,
        UserLevel09,
        UserLevel10,
        UserLevel11,
        UserLevel12,
        UserLevel13,
        UserLevel14,
        UserLevel15,
        VALCURRHIGHLIMIT,
        VALCURRKEY,
        VALCURRLOWLIMIT,
        VALPIDREQOBD_00_A,
        VERGINE,
        VERGINE_MSG,
    }

    public enum EnumConstByte : byte
    {
        AllZeroTestVal = 0x00,
        CONST_55 = 0x55,
        CONST_AA = 0xAA,
        ALL_PARAMETERS = 0xFF
    }

    /// <summary>Result code of a command, as the unit answers it.</summary>
    public enum EnumErrEsitoCmd
    {
        ESITO_OK = 0, OK = 0,
        ESITO_KO = 1,
        /// <summary>No valid answer from the unit.</summary>
        ERR_COM = 0xFF
    }

    /// <summary>Messages the code sends by name.</summary>
    public enum enumCommandName
    {
        CMD_READ_VERS,
        SET_VERGINE
    }

    /// <summary>OBD-II mode 01 PIDs the computed parameters decode.</summary>
    public enum EnumOBDPIDDecodeType : byte
    {
        FUEL_SYSTEM_STATUS = 0x03,
        SHORT_TERM_FUEL_TRIM_BANK1 = 0x06,
        LONG_TERM_FUEL_TRIM_BANK1 = 0x07,
        SHORT_TERM_FUEL_TRIM_BANK2 = 0x08,
        LONG_TERM_FUEL_TRIM_BANK2 = 0x09
    }

    public class MasterSlave
    {
        /// <summary>Steps of the automatic calibration; the value is the number in the name.</summary>
        public enum AutotuneStepEnum
        {
            AUTOTUNE_FASE0_INZIO_PROCEDURA = 0,
            AUTOTUNE_FASE200_REGIME_RAGGIUNTO = 200,
            AUTOTUNE_FASE300_ATTENERE_CICLI = 300,
            AUTOTUNE_FASE400_RACCOGLIERE_MEDIA = 400,
            AUTOTUNE_FASE500_CALCOLA_MAPPA = 500,
            AUTOTUNE_FASE600_ULTIMO_REGIME_ANNUNCIARE = 600,
            AUTOTUNE_FASE700_FINE_PULSE = 700,
            AUTOTUNE_FASE701_ATTENERE_REGIME_DOPPIO = 701,
            AUTOTUNE_FASE1300_ATTESA_VALORI_SONDA_LAMBDA = 1300,
            AUTOTUNE_FASE1301_ATTESA_VALORI_SONDA_LAMBDA = 1301,
            AUTOTUNE_FASE1500_MATRICI_CALCOLATE = 1500,
            AUTOTUNE_FASE1600_FORZATURA_LAMBDA = 1600,
            AUTOTUNE_FASE1601_NUOVA_MATRICE = 1601,
            AUTOTUNE_FASE1800_FINE_PULSE_ATTENERE_REGIME = 1800,
            AUTOTUNE_FASE1801_ATTESA_VALORI_OBD = 1801
        }
    }
}
