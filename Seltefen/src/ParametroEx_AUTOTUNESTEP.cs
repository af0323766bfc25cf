/*
 * Computed parameters of the automatic calibration wizard. AUTOTUNESTEP holds the wizard's step
 * (a MasterSlave.AutotuneStepEnum value) that the program sets and reads. The selections shown by
 * the wizard (cylinders, rpm signal, injector, engine type, level sensor) are the values that FUNC
 * AutotuneSetAllSelections copies from the unit into ApplicationStatus.TUNEMEMO* before refreshing
 * them; a choice made on them is kept there too, not written to the unit. AUTOTUNEINJECTORSIZE
 * draws the measured injector size against the limits of the injector selected, and Injector_EX
 * tells whether an injector keeps the calibration from starting.
 */
using System.Collections.Generic;
using System.Linq;
using Seltefen.Common;
using Seltefen.Models;
using Seltefen.Models.Rt;
using Seltefen.Priv;

namespace Seltefen
{
    /// <summary>
    /// Step of the calibration wizard, set and read by the program; it starts at
    /// AUTOTUNE_FASE0_INZIO_PROCEDURA. It is always kept as an int, so callers may unbox it with
    /// (int).
    /// </summary>
    public class ParametroEx_AUTOTUNESTEP : ParametroEx
    {
        public ParametroEx_AUTOTUNESTEP()
        {
            ValueInternal = (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE0_INZIO_PROCEDURA;
            Description = "par_autotunestep";
            Init();
        }

        public override object Value
        {
            get { return ValueInternal; }
            set { ValueInternal = SELTEFENConvert.ToInt32(value); }
        }

        public override void SetValore(object Key)
        {
            Value = Key;
        }
    }

    /// <summary>
    /// A wizard selection: it shows the ApplicationStatus field it stands for, offers the options of
    /// the unit parameter it selects, and keeps a choice in that field.
    /// </summary>
    public abstract class AutotuneSelection : ParametroEx
    {
        protected static rtApplicationStatus Status => Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus;

        /// <summary>The ApplicationStatus field holding the selection.</summary>
        protected abstract int Memo { get; set; }

        protected override void Calculate()
        {
            ValueInternal = Memo;
        }

        public override void SetValore(object Key)
        {
            Memo = SELTEFENConvert.ToInt32(Key);
            Calculate();
        }
    }

    /// <summary>Number of cylinders for the calibration (TUNEMEMOCIL), with the options of N_CIL.</summary>
    public class ParametroEx_AUTOTUNECIL : AutotuneSelection
    {
        public ParametroEx_AUTOTUNECIL()
        {
            ParaNameList.Add("N_CIL");
            Init();
        }

        protected override int Memo
        {
            get { return Status.TUNEMEMOCIL; }
            set { Status.TUNEMEMOCIL = value; }
        }
    }

    /// <summary>Source of the rpm signal (TUNEMEMORPM), with the options of FILO_RPM_MASK.</summary>
    public class ParametroEx_AUTOTUNESEGNALERPMDA : AutotuneSelection
    {
        public ParametroEx_AUTOTUNESEGNALERPMDA()
        {
            ParaNameList.Add("FILO_RPM_MASK");
            Init();
        }

        protected override int Memo
        {
            get { return Status.TUNEMEMORPM; }
            set { Status.TUNEMEMORPM = value; }
        }
    }

    /// <summary>Injector type (TUNEMEMOINJ), with the options of ID_TIPO_INJ.</summary>
    public class ParametroEx_AUTOTUNEINJECTOR : AutotuneSelection
    {
        public ParametroEx_AUTOTUNEINJECTOR()
        {
            ParaNameList.Add("ID_TIPO_INJ");
            Init();
        }

        protected override int Memo
        {
            get { return Status.TUNEMEMOINJ; }
            set { Status.TUNEMEMOINJ = value; }
        }
    }

    /// <summary>Gas level sensor type (TUNEMEMOLEVEL), with the options of TIPO_SENS_LEVEL.</summary>
    public class ParametroEx_AUTOTUNETIPOSENSLEVEL : AutotuneSelection
    {
        public ParametroEx_AUTOTUNETIPOSENSLEVEL()
        {
            ParaNameList.Add("TIPO_SENS_LEVEL");
            Init();
        }

        protected override int Memo
        {
            get { return Status.TUNEMEMOLEVEL; }
            set { Status.TUNEMEMOLEVEL = value; }
        }
    }

    /// <summary>
    /// Engine type (TUNEMEMOMOTOR) as AutotuneSetAllSelections codes it: 0 neither, 1 turbo
    /// (ABILTURBO_MASK), 2 Valvetronic (VALVETRONI_MASK); the options are labelled with the two
    /// masks' descriptions and "---" for neither.
    /// </summary>
    public class ParametroEx_AUTOTUNETIPOMOTORE : AutotuneSelection
    {
        public ParametroEx_AUTOTUNETIPOMOTORE()
        {
            ParaNameList.Add("ABILTURBO_MASK");
            ParaNameList.Add("VALVETRONI_MASK");
            Init();
        }

        protected override int Memo
        {
            get { return Status.TUNEMEMOMOTOR; }
            set { Status.TUNEMEMOMOTOR = value; }
        }

        public override void SetOptions()
        {
            ViewModelOne vm = Dispaccio.Instance.ViewModelOneInstance;
            Options = new Dictionary<object, ComboboxItemDefinition>
            {
                { 0, new ComboboxItemDefinition("---") },
                { 1, new ComboboxItemDefinition(vm.ABILTURBO_MASK.Description) },
                { 2, new ComboboxItemDefinition(vm.VALVETRONI_MASK.Description) }
            };
        }
    }

    /// <summary>
    /// First indicator of the adaptivity choice of the wizard: true when the first adaptivity type
    /// (FUNC AutotuneType1) is selected in TUNEADATSELECT.
    /// </summary>
    public class ParametroEx_AUTOTUNEADATBALL1 : ParametroEx
    {
        public ParametroEx_AUTOTUNEADATBALL1()
        {
            Init();
        }

        // Ball 1 is lit by adaptivity type 1, the only ball the program names.
        protected override void Calculate()
        {
            ValueInternal = Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEADATSELECT == 1;
        }
    }

    /// <summary>
    /// Injector size measured by the calibration, drawn on a gauge. The procedure sets Value (the
    /// gas injection time found at calibration, in the injector table's unit); the green band is
    /// the selected injector's calibration range (Injectors row whose CodInjectorAlter is
    /// TUNEMEMOINJ), the yellow bands widen it on each side and the rest of the bar is red.
    /// </summary>
    public class ParametroEx_AUTOTUNEINJECTORSIZE : ParametroEx
    {
        private int injectorId = -1;
        private Injector injector;

        public ParametroEx_AUTOTUNEINJECTORSIZE()
        {
            ValueInternal = 0d;
            Init();
        }

        private Injector Selected
        {
            get
            {
                int id = Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.TUNEMEMOINJ;
                // The injector table is matched on its numeric code, the one ID_TIPO_INJ holds.
                if (id != injectorId)
                {
                    injectorId = id;
                    injector = Dispaccio.Instance.Rep
                        .GetAllInjectorsByDistribution(Dispaccio.Instance.DistributionInUse.CodDistribution)
                        .FirstOrDefault(x => x.CodInjectorAlter == id);
                }
                return injector;
            }
        }

        public double Val => ValueDouble;

        public double LimMin => Selected?.MinimumCalibrationTime ?? 0;

        public double LimMax => System.Math.Max(Selected?.MaximumCalibrationTime ?? 0, LimMin);

        // Each yellow band is half the green band, and as much again is red beyond it.
        public double GialMin => (LimMax - LimMin) / 2;

        public double GialMax => GialMin;

        public double ValMin => System.Math.Max(LimMin - 2 * GialMin, 0);

        /// <summary>Always above ValMin, so the gauge has a scale even without an injector.</summary>
        public double ValMax => LimMax > LimMin ? LimMax + 2 * GialMax : System.Math.Max(2 * Val, ValMin + 1);
    }

    /// <summary>
    /// True when a gas injector of the cylinders in use is switched off (INJ_STATUS_Nx 0) or
    /// faulty (4), the states in which the injectors are refused elsewhere too (FUNC FuelAnticipa);
    /// the calibration does not start then (txt_504).
    /// </summary>
    public class ParametroEx_Injector_EX : ParametroEx
    {
        private const int MaxCylinders = 8;

        public ParametroEx_Injector_EX()
        {
            ParaNameList.Add("N_CIL");
            for (int i = 0; i < MaxCylinders; i++)
                ParaNameList.Add("INJ_STATUS_N" + i);
            Init();
        }

        protected override void Calculate()
        {
            ViewModelOne vm = Dispaccio.Instance.ViewModelOneInstance;
            int cylinders = System.Math.Min(SELTEFENConvert.ToInt32(vm.N_CIL.Value), MaxCylinders);
            bool off = false;
            for (int i = 0; i < cylinders && !off; i++)
            {
                Parametro status = vm.GetParametroByName("INJ_STATUS_N" + i);
                if (status != null)
                {
                    int s = SELTEFENConvert.ToInt32(status.Value);
                    off = s == 0 || s == 4;
                }
            }
            ValueInternal = off;
        }
    }
}
