/*
 * Controls the OBD tester entry and its seven buttons. ParametroEx_OBDTESTER decides whether the
 * tester is shown and usable, based on the hardware, the TABPIDREQOBD_00 parameter, the OBD mask,
 * the firmware update type and the user level. Buttons 2 to 6 are enabled only while OBD is
 * enabled and STATO_COM is 0. Button 7 needs only the mask, and button 1 keeps the base behaviour.
 * Buttons 2 to 6 register STATO_COM and the mask as inputs, so a change of either refreshes them.
 */
using Seltefen.Common;
using Seltefen.Models;
using Seltefen.Priv;

namespace Seltefen
{
    public class ParametroEx_OBDTESTER : ParametroEx
    {

        public ParametroEx_OBDTESTER()
        {
            ParaNameList.Add(ParametersNameList.OBD_MASK.ToString());

            Init();
        }

        public override bool Visible
        {
            get
            {
                // && binds before ||: shown when the hardware has OBD and TABPIDREQOBD_00 exists,
                // or at the Fentalia user level whatever the hardware; a firmware without a
                // hardware record counts as one without OBD.
                return Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareInUse.Hardware?.OBD == true && Dispaccio.Instance.ViewModelOneInstance.TABPIDREQOBD_00.Exist || Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel == EnumUserLevel.Fentalia;
            }
        }

        public override bool Enabled
        {
            get
            {
                bool temp = false;

                // When the distribution has a no-password level and the user is at that level, the
                // tester stays disabled, even for a user who would pass the other test.
                if (Dispaccio.Instance.DistributionInUse.NoPasswordLevel && (short)Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel == (int)EnumUserLevel.NoPassword)
                {
                    temp = false;
                }
                else
                {
                    // Again && before ||: enabled when a firmware update is not mandatory and the
                    // OBD mask is set, or at the Fentalia level regardless of both.
                    temp = Dispaccio.Instance.ViewModelOneInstance.FirmManager.UpdateFirmwareType != EnumFirmwareUpdateType.Mandatory && Dispaccio.Instance.ViewModelOneInstance.OBD_MASK.ValueBool || Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel == EnumUserLevel.Fentalia;
                }


                return temp;
            }
        }
    }

    public class ParametroEx_OBDTesterBtn1 : ParametroEx
    {
        public ParametroEx_OBDTesterBtn1()
        {
            // Description receives a text key, as in the other tester buttons.
            Description = "txt_397";


            Init();
        }
    }

    public class ParametroEx_OBDTesterBtn2 : ParametroEx
    {
        public ParametroEx_OBDTesterBtn2()
        {
            Description = "txt_140";

            ParaNameList.Add(ParametersNameList.STATO_COM.ToString());
            ParaNameList.Add(ParametersNameList.OBD_MASK.ToString());

            Init();
        }

        public override bool Enabled
        {
            get
            {
                // STATO_COM is converted to int; only 0 enables the button, any other state
                // disables it.
                return Dispaccio.Instance.ViewModelOneInstance.OBD_MASK.ValueBool && SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_COM.Value) == 0;
            }
        }
    }

    public class ParametroEx_OBDTesterBtn3 : ParametroEx
    {
        public ParametroEx_OBDTesterBtn3()
        {
            Description = "txt_398";

            ParaNameList.Add(ParametersNameList.STATO_COM.ToString());
            ParaNameList.Add(ParametersNameList.OBD_MASK.ToString());

            Init();
        }

        public override bool Enabled
        {
            get
            {
                return Dispaccio.Instance.ViewModelOneInstance.OBD_MASK.ValueBool && SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_COM.Value) == 0;
            }
        }
    }

    public class ParametroEx_OBDTesterBtn4 : ParametroEx
    {
        public ParametroEx_OBDTesterBtn4()
        {
            Description = "txt_399";

            ParaNameList.Add(ParametersNameList.STATO_COM.ToString());
            ParaNameList.Add(ParametersNameList.OBD_MASK.ToString());

            Init();
        }

        public override bool Enabled
        {
            get
            {
                return Dispaccio.Instance.ViewModelOneInstance.OBD_MASK.ValueBool && SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_COM.Value) == 0;
            }
        }
    }

    public class ParametroEx_OBDTesterBtn5 : ParametroEx
    {
        public ParametroEx_OBDTesterBtn5()
        {
            Description = "txt_400";

            ParaNameList.Add(ParametersNameList.STATO_COM.ToString());
            ParaNameList.Add(ParametersNameList.OBD_MASK.ToString());

            Init();
        }

        public override bool Enabled
        {
            get
            {
                return Dispaccio.Instance.ViewModelOneInstance.OBD_MASK.ValueBool && SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_COM.Value) == 0;
            }
        }
    }

    public class ParametroEx_OBDTesterBtn6 : ParametroEx
    {
        public ParametroEx_OBDTesterBtn6()
        {
            Description = "txt_401";

            ParaNameList.Add(ParametersNameList.STATO_COM.ToString());
            ParaNameList.Add(ParametersNameList.OBD_MASK.ToString());

            Init();
        }

        public override bool Enabled
        {
            get
            {
                return Dispaccio.Instance.ViewModelOneInstance.OBD_MASK.ValueBool && SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.STATO_COM.Value) == 0;
            }
        }
    }

    public class ParametroEx_OBDTesterBtn7 : ParametroEx
    {
        public ParametroEx_OBDTesterBtn7()
        {
            Description = "txt_402";

            Init();
        }

        public override bool Enabled
        {
            get
            {
                // Depends only on the mask, so this button stays enabled while STATO_COM is
                // non-zero.
                return Dispaccio.Instance.ViewModelOneInstance.OBD_MASK.ValueBool;
            }
        }
    }

}
