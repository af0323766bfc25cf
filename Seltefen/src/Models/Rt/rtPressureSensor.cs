/*
 * Calibration of a pressure sensor from two readings: the ADC counts read with the sensor at its
 * low and at its high reference pressure (those of the sensor selected by TIPO_SENS_MAP:
 * LIM_MAP_LOW / LIM_MAP_HIG for the manifold sensor, LIM_PRESS_LOW / LIM_PRESS_HIG for the gas one)
 * give the line pressure = M / 1000 * counts + Q that the unit keeps (PRESMAPM/Q, PRESPRESM/Q).
 */
using System;
using System.Linq;
using Seltefen.Common;
using Seltefen.Priv;

namespace Seltefen.Models.Rt
{
    public class rtPressureSensor
    {
        private readonly bool gas;

        /// <param name="gas">the gas pressure sensor, else the manifold one</param>
        public rtPressureSensor(bool gas)
        {
            this.gas = gas;
        }

        public int ADCLow { get; set; }
        public int ADCHigh { get; set; }

        /// <summary>The slope, in thousandths of a pressure unit per count.</summary>
        public int M { get; private set; }

        /// <summary>The pressure at 0 counts.</summary>
        public int Q { get; private set; }

        public void CalculateMQ()
        {
            Dispaccio d = Dispaccio.Instance;
            PressureSensor s = d.PressureSensorList.First(x => x.CodPressureSensor == SELTEFENConvert.ToString(d.ViewModelOneInstance.TIPO_SENS_MAP.Value));
            double low = gas ? s.LIM_PRESS_LOW : s.LIM_MAP_LOW, high = gas ? s.LIM_PRESS_HIG : s.LIM_MAP_HIG;
            double slope = (high - low) / (ADCHigh - ADCLow);
            M = (int)Math.Round(slope * 1000);
            Q = (int)Math.Round(low - slope * ADCLow);
        }
    }
}
