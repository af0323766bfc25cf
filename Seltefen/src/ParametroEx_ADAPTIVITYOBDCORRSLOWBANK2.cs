/*
 * Shows the second-bank long-term fuel trim as a signed percentage. Inputs are the ECU count, the
 * OBD mask and the A byte of the PID slot. Description resolves the slot again, subscribes to it,
 * and falls back to "---" when OBD is off, no ECU is counted or the PID has no slot.
 */
using Seltefen.Common;
using Seltefen.Priv;

namespace Seltefen
{

    public class ParametroEx_ADAPTIVITYOBDCORRSLOWBANK2 : ParametroEx
    {
        int indexPid = -1;
        Shared sh = new Shared();

        public ParametroEx_ADAPTIVITYOBDCORRSLOWBANK2()
        {
            ParaNameList.Add(ParametersNameList.OBD_NUM_ECU.ToString());
            ParaNameList.Add(ParametersNameList.OBD_MASK.ToString());

            indexPid = sh.OBDPIDIndex((byte)EnumOBDPIDDecodeType.LONG_TERM_FUEL_TRIM_BANK2);
            if (indexPid > -1)
            {
                ParaNameList.Add("OBD_PID" + indexPid.ToString("00") + "_VAL_A");
            }

            Init();
        }

        public override string Description
        {
            get
            {
                string temp = "---";

                indexPid = sh.OBDPIDIndex((byte)EnumOBDPIDDecodeType.LONG_TERM_FUEL_TRIM_BANK2);
                if (indexPid > -1)
                {
                    Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("OBD_PID" + indexPid.ToString("00") + "_VAL_A").Subscribe(this);
                }

                if (Dispaccio.Instance.ViewModelOneInstance.OBD_MASK.ValueBool && indexPid > -1 && SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.OBD_NUM_ECU.Value) > 0)
                {

                    // Same scale as the short-term trim: 0 gives -100, 255 gives 99.21875, which
                    // is shown as 99.2.
                    temp = System.Math.Round(((SELTEFENConvert.ToDecimal(Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("OBD_PID" + indexPid.ToString("00") + "_VAL_A").Value) / 128) * 100 - 100), 1).ToString();

                }

                return temp;
            }
        }
    }

}
