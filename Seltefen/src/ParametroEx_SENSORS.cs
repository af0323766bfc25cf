/*
 * Computed parameters of the sensor and information pages: the gas level sensor type with the
 * flag that shows its level settings, the gas pressure compensation (the running mean of the gas
 * pressure and the table centre it may be set to, FUNC CompRecalcPressEasy) and the hours to the
 * service of the solenoid valve.
 */
using System.Collections.Generic;
using System.Linq;
using Seltefen.Common;
using Seltefen.Priv;

namespace Seltefen
{
    /// <summary>
    /// Gas level sensor type (TIPO_SENS_LEVEL) with its options. Writing it again, as FUNC
    /// GasLevelSensorReset does with SetValore(Value), makes the unit reload that sensor's levels
    /// (UpdateValue always writes). LevelsVisibility is the level panel's "show" flag for users
    /// below super-expert; it starts hidden.
    /// </summary>
    public class ParametroEx_TIPOSENSLEVEL_EX : ParametroEx
    {
        private bool levelsVisibility;

        public ParametroEx_TIPOSENSLEVEL_EX()
        {
            ParaNameList.Add("TIPO_SENS_LEVEL");
            Init();
        }

        public bool LevelsVisibility
        {
            get { return levelsVisibility; }
            set
            {
                levelsVisibility = value;
                Notify(nameof(LevelsVisibility));
            }
        }
    }

    /// <summary>
    /// Running mean of the gas pressure PRES_GAS over its last readings, each reading counting
    /// whether the pressure changed or not; FUNC CompRecalcPressEasy copies it into
    /// RTTabCompGasCentra_EX.
    /// </summary>
    public class ParametroEx_RTTabCompGas_Mean_EX : ParametroEx
    {
        // The mean is taken over the last 10 readings.
        private const int Readings = 10;
        private readonly Queue<double> last = new Queue<double>();

        public ParametroEx_RTTabCompGas_Mean_EX()
        {
            ParaNameList.Add("PRES_GAS");
            Init();
            Models.MessageParameter pressure = Dispaccio.Instance.GetMessageParameter("PRES_GAS");
            if (pressure != null)
                pressure.Read += (s, e) => Take(SELTEFENConvert.ToDouble(pressure.Value));
        }

        private void Take(double reading)
        {
            lock (last)
            {
                last.Enqueue(reading);
                while (last.Count > Readings)
                    last.Dequeue();
            }
            ForceUPropertyChangedEvent();
        }

        protected override void Calculate()
        {
            lock (last)
                ValueInternal = last.Count == 0 ? 0d : System.Math.Round(last.Average(), 2);
        }
    }

    /// <summary>
    /// Centre of the gas pressure compensation table, in the unit of the pressures: the value the
    /// program last gave it (FUNC CompRecalcPressEasy gives it the mean pressure), which
    /// Shared.RecalcPressure uses.
    /// </summary>
    public class ParametroEx_RTTabCompGasCentra_EX : ParametroEx
    {
    }

    /// <summary>
    /// Hours left to the service of the gas solenoid valve (SOL_ORESERVICE). FUNC
    /// InfoResetManutenzione calls UpdateSameValue, which writes the value to SOL_ORESERVICE again
    /// and restarts the count.
    /// </summary>
    public class ParametroEx_SOL_ORESERVICE_EX : ParametroEx
    {
        public ParametroEx_SOL_ORESERVICE_EX()
        {
            ParaNameList.Add("SOL_ORESERVICE");
            Init();
        }
    }
}
