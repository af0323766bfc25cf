/*
 * Enables a bank-2 adaptivity entry only when bit 0 of the OBD_PID00_A byte is set, and keeps it
 * disabled while that value is null. That byte, the ECU count and the OBD mask are its registered
 * inputs.
 */
using Seltefen.Common;
using Seltefen.Priv;

namespace Seltefen
{

    public class ParametroEx_ADAPTIVITYOBDBANK2 : ParametroEx
    {

        public ParametroEx_ADAPTIVITYOBDBANK2()
        {
            ParaNameList.Add(ParametersNameList.OBD_NUM_ECU.ToString());
            ParaNameList.Add(ParametersNameList.OBD_MASK.ToString());

            ParaNameList.Add(ParametersNameList.OBD_PID00_A.ToString());

            Init();
        }

        public override bool Enabled
        {
            get
            {
                if (Dispaccio.Instance.ViewModelOneInstance.OBD_PID00_A.Value != null)
                {
                    System.Collections.BitArray bits = new System.Collections.BitArray(new byte[] { (byte)Dispaccio.Instance.ViewModelOneInstance.OBD_PID00_A.Value });

                    // Index 0 is the least significant bit, so 0x01 or 0x03 enable the entry and
                    // 0x02 does not.
                    return bits[0];
                }

                return false;
            }
        }
    }

}
