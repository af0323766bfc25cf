/*
 * The parameters the screens of the settings, sensors, injectors, lambda, errors, OBD, installer
 * data, advanced settings and calibration wizard bind by name: a unit parameter, a computed one, or
 * a placeholder whose Exist is false when the firmware in use does not carry it.
 */
namespace Seltefen.Priv
{
    public partial class ViewModelOne
    {
        /// <summary>
        /// Each read looks the name up in the unit parameters. A missing one gets a placeholder,
        /// made once and then returned on every later read, so bindings keep the same object.
        /// </summary>
        public Parametro BANCATE_CIL_0 => Parameter("BANCATE_CIL_0");
        public Parametro BANCATE_CIL_1 => Parameter("BANCATE_CIL_1");
        public Parametro BANCATE_CIL_2 => Parameter("BANCATE_CIL_2");
        public Parametro BANCATE_CIL_3 => Parameter("BANCATE_CIL_3");
        /// <summary>
        /// The four per-bank values share one pattern: suffix 0 to 3, each looked up by its own
        /// name.
        /// </summary>
        public Parametro INJ_OFFSET_N0 => Parameter("INJ_OFFSET_N0");
        public Parametro INJ_OFFSET_N1 => Parameter("INJ_OFFSET_N1");
        public Parametro INJ_OFFSET_N2 => Parameter("INJ_OFFSET_N2");
        public Parametro INJ_OFFSET_N3 => Parameter("INJ_OFFSET_N3");
        public Parametro NUMSEQINJG0 => Parameter("NUMSEQINJG0");
        public Parametro NUMSEQINJG1 => Parameter("NUMSEQINJG1");
        public Parametro NUMSEQINJG2 => Parameter("NUMSEQINJG2");
        public Parametro NUMSEQINJG3 => Parameter("NUMSEQINJG3");
        /// <summary>
        /// With no such parameter in the firmware, Exist is false, which screens can use to hide
        /// the error counters.
        /// </summary>
        public Parametro NUM_ERR => Parameter("NUM_ERR");
        public Parametro NUM_ERR_MEM => Parameter("NUM_ERR_MEM");
        public Parametro PWDBLOCCOECU_ABIL => Parameter("PWDBLOCCOECU_ABIL");
        public Parametro RESETINF => Parameter("RESETINF");
        /// <summary>
        /// TEMPOINIETTATA_0 is not listed here; the Maps part uses its change event.
        /// </summary>
        public Parametro TEMPOINIETTATAGAS => Parameter("TEMPOINIETTATAGAS");
        public Parametro TEMPOINIETTATA_1 => Parameter("TEMPOINIETTATA_1");
        public Parametro TEMPOINIETTATA_2 => Parameter("TEMPOINIETTATA_2");
        public Parametro TEMPOINIETTATA_3 => Parameter("TEMPOINIETTATA_3");
        public Parametro TIME_PART_EMER => Parameter("TIME_PART_EMER");

        /// <summary>
        /// Computed parameters exist only after CreateComputed. A read before that, or after a
        /// failed construction, returns a MissingComputed placeholder; a later read returns the
        /// real one once it exists.
        /// </summary>
        public ParametroEx AUTOTUNEBTNCANCEL => Computed("AUTOTUNEBTNCANCEL");
        public ParametroEx AUTOTUNEBTNCUSTOMERMAP => Computed("AUTOTUNEBTNCUSTOMERMAP");
        public ParametroEx AUTOTUNEBTNOBD => Computed("AUTOTUNEBTNOBD");
        public ParametroEx AUTOTUNEBTNOK => Computed("AUTOTUNEBTNOK");
        public ParametroEx AUTOTUNEBTNSKIP => Computed("AUTOTUNEBTNSKIP");
        public ParametroEx AUTOTUNEBTNSTART => Computed("AUTOTUNEBTNSTART");
        public ParametroEx AUTOTUNEBTNWIZMAP => Computed("AUTOTUNEBTNWIZMAP");
        /// <summary>
        /// These names match the classes named ParametroEx_ followed by the name, which
        /// CreateComputed builds and registers by that suffix.
        /// </summary>
        public ParametroEx ForcedIDECUOBD => Computed("ForcedIDECUOBD");
        public ParametroEx IDECUOBD_1 => Computed("IDECUOBD_1");
        public ParametroEx IDECUOBD_2 => Computed("IDECUOBD_2");
        public ParametroEx IDECUOBD_3 => Computed("IDECUOBD_3");
        /// <summary>
        /// The _EX names are looked up exactly as written; a spelling that differs from the class
        /// suffix always yields the placeholder.
        /// </summary>
        public ParametroEx OBDCORTARGET_EX => Computed("OBDCORTARGET_EX");
        public ParametroEx OBDTESTER => Computed("OBDTESTER");
        public ParametroEx PEAKMAXCURR_EX => Computed("PEAKMAXCURR_EX");
        public ParametroEx TIMECURRLIMIT_CALC_EX => Computed("TIMECURRLIMIT_CALC_EX");
        public ParametroEx VALCURRHIGHLIMIT_CONV_EX => Computed("VALCURRHIGHLIMIT_CONV_EX");
        public ParametroEx VALCURRKEY_EX => Computed("VALCURRKEY_EX");
        public ParametroEx VALCURRLIMIT_AMB_EX => Computed("VALCURRLIMIT_AMB_EX");
        /// <summary>
        /// Reads are dictionary lookups, so a name absent from both tables costs one placeholder
        /// per distinct name.
        /// </summary>
        public ParametroEx VALCURRLOWLIMIT_CONV_EX => Computed("VALCURRLOWLIMIT_CONV_EX");
    }
}
