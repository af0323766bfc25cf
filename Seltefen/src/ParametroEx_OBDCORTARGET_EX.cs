/*
 * Computes how far the combined bank-1 fuel trims are from the OBD_OBIETTIVO target. The
 * constructor registers the A bytes of whichever short-term and long-term trim slots exist, plus
 * the target, the ECU count and the mask. Calculate resolves both slots again and subscribes to
 * them. It converts each byte to percent, sums them and subtracts the target, giving "---" unless
 * at least one ECU is counted and OBD is enabled.
 */
using Seltefen.Priv;
using Seltefen.Common;
using Seltefen.Models;

namespace Seltefen
{
    public class ParametroEx_OBDCORTARGET_EX : ParametroEx
    {
        /// <summary>
        /// Running sum, reset at the start of each calculation.
        /// </summary>
        double tempCor = 0;
        readonly Shared sh = new Shared();
        int pidIndexFast = -1;
        int pidIndexSlow = -1;
        public ParametroEx_OBDCORTARGET_EX()
        {
            pidIndexFast = sh.OBDPIDIndex((byte)EnumOBDPIDDecodeType.SHORT_TERM_FUEL_TRIM_BANK1);

            if (pidIndexFast != -1)
            {
                ParaNameList.Add(string.Format("OBD_PID{0:00}_VAL_A", pidIndexFast));
            }

            pidIndexSlow = sh.OBDPIDIndex((byte)EnumOBDPIDDecodeType.LONG_TERM_FUEL_TRIM_BANK1);

            if (pidIndexSlow != -1)
            {
                ParaNameList.Add(string.Format("OBD_PID{0:00}_VAL_A", pidIndexSlow));
            }

            ParaNameList.Add(ParametersNameList.OBD_OBIETTIVO.ToString());
            ParaNameList.Add(ParametersNameList.OBD_NUM_ECU.ToString());
            ParaNameList.Add(ParametersNameList.OBD_MASK.ToString());

            // Description is given a text key here rather than a computed text.
            Description = "txt_326";

            Init();
        }

        protected override void Calculate()
        {
            string temp = "---";

            if (SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.OBD_NUM_ECU.Value) >= 1 && Dispaccio.Instance.ViewModelOneInstance.OBD_MASK.ValueBool)
            {
                tempCor = 0;

                pidIndexFast = sh.OBDPIDIndex((byte)EnumOBDPIDDecodeType.SHORT_TERM_FUEL_TRIM_BANK1);
                if (pidIndexFast != -1)
                {
                    Dispaccio.Instance.ViewModelOneInstance.GetParametroByName(string.Format("OBD_PID{0:00}_VAL_A", pidIndexFast)).Subscribe(this);

                    // A/1.28-100 is the same percent scale as A/128*100-100: 128 gives 0 and 96
                    // gives -25.
                    double valFast = (Dispaccio.Instance.ViewModelOneInstance.GetParametroByName(string.Format("OBD_PID{0:00}_VAL_A", pidIndexFast)).ValueDouble / 1.28) - 100;

                    tempCor += valFast;
                }

                // A slot that is absent adds nothing, so the result then rests on one trim only.
                pidIndexSlow = sh.OBDPIDIndex((byte)EnumOBDPIDDecodeType.LONG_TERM_FUEL_TRIM_BANK1);
                if (pidIndexSlow != -1)
                {
                    Dispaccio.Instance.ViewModelOneInstance.GetParametroByName(string.Format("OBD_PID{0:00}_VAL_A", pidIndexSlow)).Subscribe(this);

                    double valSlow = (Dispaccio.Instance.ViewModelOneInstance.GetParametroByName(string.Format("OBD_PID{0:00}_VAL_A", pidIndexSlow)).ValueDouble / 1.28) - 100;

                    tempCor += valSlow;
                }

                // For example fast 160 (25), slow 96 (-25) and target 3 give -3, shown as "-3.0".
                tempCor -= Dispaccio.Instance.ViewModelOneInstance.OBD_OBIETTIVO.ValueDouble;

                temp = tempCor.ToString("0.0");
            }

            ValueInternal = temp;
        }

        public override bool Visible
        {
            get
            {
                // Follows only the hardware OBD flag, not the OBD mask.
                return Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareInUse.Hardware.OBD;
            }
        }


    }
}
