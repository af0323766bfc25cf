/*
 * Turns one byte reported for the OBD fuel-system-status PID into a translated status text. The
 * constructor registers the ECU count, the OBD mask and, when the PID has a slot, that slot's B
 * byte as inputs, then calls Init. Description resolves the slot again on every read and
 * subscribes to it. It returns "---" unless OBD is enabled, at least one ECU is counted and a slot
 * exists.
 */
using Seltefen.Common;
using Seltefen.Priv;
using System.Collections;

namespace Seltefen
{

    public class ParametroEx_ADAPTIVITYOBDSTATUSBANK2 : ParametroEx
    {
        /// <summary>
        /// Slot number of the PID, or -1 when it has none; names use two digits, so slot 3 gives
        /// "OBD_PID03_VAL_B".
        /// </summary>
        int indexPid = -1;
        Shared sh = new Shared();

        public ParametroEx_ADAPTIVITYOBDSTATUSBANK2()
        {
            ParaNameList.Add(ParametersNameList.OBD_NUM_ECU.ToString());
            ParaNameList.Add(ParametersNameList.OBD_MASK.ToString());

            indexPid = sh.OBDPIDIndex((byte)EnumOBDPIDDecodeType.FUEL_SYSTEM_STATUS);
            if (indexPid > -1)
            {
                ParaNameList.Add("OBD_PID" + indexPid.ToString("00") + "_VAL_B");
            }

            Init();
        }

        public override string Description
        {
            get
            {
                string temp = "---";

                indexPid = sh.OBDPIDIndex((byte)EnumOBDPIDDecodeType.FUEL_SYSTEM_STATUS);
                if (indexPid > -1)
                {
                    Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("OBD_PID" + indexPid.ToString("00") + "_VAL_B").Subscribe(this);
                }


                if (Dispaccio.Instance.ViewModelOneInstance.OBD_MASK.ValueBool && indexPid > -1 && SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.OBD_NUM_ECU.Value) > 0)
                {

                    // The value is cast to byte, and BitArray index 0 is its least significant
                    // bit.
                    BitArray bits = new BitArray(new byte[] { (byte)Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("OBD_PID" + indexPid.ToString("00") + "_VAL_B").Value });

                    // Only the lowest set bit among bits 0 to 4 counts: 0x06 has bits 1 and 2 set
                    // and yields txt_376.
                    if (bits[0])
                    {
                        temp = Dispaccio.Instance.GetTranslation("txt_375");
                    }
                    else if (bits[1])
                    {
                        temp = Dispaccio.Instance.GetTranslation("txt_376");
                    }
                    else if (bits[2])
                    {
                        temp = Dispaccio.Instance.GetTranslation("txt_377");
                    }
                    else if (bits[3])
                    {
                        temp = Dispaccio.Instance.GetTranslation("txt_378");
                    }
                    else if (bits[4])
                    {
                        temp = Dispaccio.Instance.GetTranslation("txt_379");
                    }
                    else
                    {
                        // Reached when bits 0 to 4 are all clear, for value 0 or when only bits 5
                        // to 7 are set.
                        temp = Dispaccio.Instance.GetTranslation("txt_380");
                    }
                }

                return temp;
            }
        }
    }

}
