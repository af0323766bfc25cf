/*
 * Shows the second-bank short-term fuel trim as a signed percentage. The constructor registers the
 * ECU count, the OBD mask and the A byte of the PID slot when one exists. Description resolves the
 * slot again, subscribes to it and returns "---" when OBD is off, no ECU is counted or no slot
 * exists.
 */
using Seltefen.Common;
using Seltefen.Priv;

namespace Seltefen
{

    public class ParametroEx_ADAPTIVITYOBDCORRFASTBANK2 : ParametroEx
    {
        int indexPid = -1;
        Shared sh = new Shared();

        public ParametroEx_ADAPTIVITYOBDCORRFASTBANK2()
        {
            ParaNameList.Add(ParametersNameList.OBD_NUM_ECU.ToString());
            ParaNameList.Add(ParametersNameList.OBD_MASK.ToString());

            indexPid = sh.OBDPIDIndex((byte)EnumOBDPIDDecodeType.SHORT_TERM_FUEL_TRIM_BANK2);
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

                indexPid = sh.OBDPIDIndex((byte)EnumOBDPIDDecodeType.SHORT_TERM_FUEL_TRIM_BANK2);
                if (indexPid > -1)
                {
                    Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("OBD_PID" + indexPid.ToString("00") + "_VAL_A").Subscribe(this);
                }

                if (Dispaccio.Instance.ViewModelOneInstance.OBD_MASK.ValueBool && indexPid > -1 && SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.OBD_NUM_ECU.Value) > 0)
                {

                    // Maps the raw byte around 128 as A/128*100-100, rounded to one decimal: 128
                    // gives 0, 64 gives -50, 160 gives 25.
                    temp = System.Math.Round(((SELTEFENConvert.ToDecimal(Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("OBD_PID" + indexPid.ToString("00") + "_VAL_A").Value) / 128) * 100 - 100), 1).ToString();

                }

                return temp;
            }
        }
    }

}
