/*
 * Enumerations of the procedures that the program's commands run (Shared.Procedures.cs): the kind
 * of configuration operation recorded in the unit's installer data, where a change of user level
 * comes from, and the type of OBD error the unit reports in OBDSELECTERRORBUTTON.
 */
namespace Seltefen
{
    /// <summary>
    /// Kind of operation on the unit's configuration, as kept in an installer data slot
    /// (DATIINST_TYPE_0n).
    /// </summary>
    public enum EnumECUCfgOperationType : byte
    {
        /// <summary>The configuration was written to the unit.</summary>
        WRITE = 1,
        /// <summary>Written in production: below the factory level FUNC InfoInstallerReset leaves it.</summary>
        FACTORY = 3,
        /// <summary>A free slot, as FUNC InfoInstallerReset leaves it.</summary>
        EMPTY = 255
    }

    /// <summary>Where a change of the user level is asked from.</summary>
    public enum EnumChangeUserLevelSWOrigin
    {
        /// <summary>The program's own level button (FUNC UserLevelInc).</summary>
        CORE
    }

    /// <summary>Type of the OBD error the unit reports in OBDSELECTERRORBUTTON (0: none).</summary>
    public enum EnumErrorOBDType
    {
        LATENCYERROR = 1,
        ADVANCEERROR = 2,
        FIRSTCYLINDERERROR = 3,
        DIAGNOSTICERROR = 4,
        OTHERERROR = 5,
        CRITICALOVERHEATINGERROR = 6
    }
}
