/*
 * Visibility of an OBD error icon. It is shown only when the hardware in use has OBD and
 * ABILERASESELECTERROR_MASK or ABILOBDRETBENZ_MASK is set. Both masks are registered as inputs.
 */
using Seltefen.Priv;

namespace Seltefen
{

    public class ParametroEx_OBDERRICON_EX : ParametroEx
    {

        public ParametroEx_OBDERRICON_EX()
        {
            ParaNameList.Add(ParametersNameList.ABILERASESELECTERROR_MASK.ToString());
            ParaNameList.Add(ParametersNameList.ABILOBDRETBENZ_MASK.ToString());
            Init();
        }

        public override bool Visible
        {
            get
            {
                // If Hardware is null, the null-conditional makes the comparison false and the
                // icon stays hidden.
                if (Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareInUse.Hardware?.OBD == true)
                {
                    if(Dispaccio.Instance.ViewModelOneInstance.ABILERASESELECTERROR_MASK.ValueBool || Dispaccio.Instance.ViewModelOneInstance.ABILOBDRETBENZ_MASK.ValueBool)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
