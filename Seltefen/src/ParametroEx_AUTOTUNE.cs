/*
 * Sets the buttons of the automatic calibration wizard from the current AUTOTUNESTEP value. Every
 * getter reads the step again and compares it with MasterSlave.AutotuneStepEnum members, so the
 * buttons hold no state of their own. Start is enabled only at AUTOTUNE_FASE0_INZIO_PROCEDURA. OK
 * and Skip each have a fixed set of steps. Cancel is enabled everywhere except
 * AUTOTUNE_FASE0_INZIO_PROCEDURA and AUTOTUNE_FASE1600_FORZATURA_LAMBDA. The three map buttons
 * appear only at AUTOTUNE_FASE1500_MATRICI_CALCOLATE, with further conditions on MAT_RETTA_MASK,
 * the distribution code and hardware OBD.
 */
using Seltefen.Common;
using Seltefen.Priv;

namespace Seltefen
{
    public class ParametroEx_AUTOTUNEBTNSTART : ParametroEx
    {
        public ParametroEx_AUTOTUNEBTNSTART()
        {
            Init();
        }

        public override string Description => Dispaccio.Instance.GetTranslation("txt_416");

        public override bool Visible => true;

        /// <summary>
        /// The direct (int) cast unboxes, so it requires Value to hold an int; the map buttons
        /// convert with SELTEFENConvert.ToInt32 instead.
        /// </summary>
        public override bool Enabled => (int)Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value == (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE0_INZIO_PROCEDURA;
    }

    public class ParametroEx_AUTOTUNEBTNOK : ParametroEx
    {
        public ParametroEx_AUTOTUNEBTNOK()
        {
            Init();
        }

        public override string Description => Dispaccio.Instance.GetTranslation("btn_ok");

        public override bool Visible => true;

        public override bool Enabled
        {
            get
            {
                bool temp = false;

                // Only the ten listed steps enable OK; any other value, including one not in the
                // enum, leaves it false.
                switch ((int)Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value)
                {
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE200_REGIME_RAGGIUNTO:
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE300_ATTENERE_CICLI:
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE400_RACCOGLIERE_MEDIA:
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE500_CALCOLA_MAPPA:
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE600_ULTIMO_REGIME_ANNUNCIARE:
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE701_ATTENERE_REGIME_DOPPIO:
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1300_ATTESA_VALORI_SONDA_LAMBDA:
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1301_ATTESA_VALORI_SONDA_LAMBDA:
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1601_NUOVA_MATRICE:
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1801_ATTESA_VALORI_OBD:
                        {
                            temp = true;
                        }
                        break;
                    default:
                        break;
                }
                return temp;
            }
        }
    }

    public class ParametroEx_AUTOTUNEBTNSKIP : ParametroEx
    {
        public ParametroEx_AUTOTUNEBTNSKIP()
        {
            Init();
        }
        public override string Description => Dispaccio.Instance.GetTranslation("txt_417");

        /// <summary>
        /// Lists the same six steps as Enabled, so Skip is never shown disabled.
        /// </summary>
        public override bool Visible
        {
            get
            {
                switch ((int)Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value)
                {
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE700_FINE_PULSE:
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE701_ATTENERE_REGIME_DOPPIO:
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1600_FORZATURA_LAMBDA:
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1601_NUOVA_MATRICE:
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1800_FINE_PULSE_ATTENERE_REGIME:
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1801_ATTESA_VALORI_OBD:
                        return true;
                    default: return false;
                }
            }
        }

        public override bool Enabled
        {
            get
            {
                switch ((int)Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value)
                {
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE700_FINE_PULSE:
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE701_ATTENERE_REGIME_DOPPIO:
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1600_FORZATURA_LAMBDA:
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1601_NUOVA_MATRICE:
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1800_FINE_PULSE_ATTENERE_REGIME:
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1801_ATTESA_VALORI_OBD:
                        return true;
                    default: return false;
                }
            }
        }
    }

    public class ParametroEx_AUTOTUNEBTNCANCEL : ParametroEx
    {
        public ParametroEx_AUTOTUNEBTNCANCEL()
        {
            Init();
        }
        public override string Description => Dispaccio.Instance.GetTranslation("btn_cancel");

        public override bool Visible => true;

        public override bool Enabled
        {
            get
            {
                // Starts true, so every unlisted step, including unknown values, enables Cancel.
                bool temp = true;
                switch ((int)Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value)
                {
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE0_INZIO_PROCEDURA:
                    case (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1600_FORZATURA_LAMBDA:
                        temp = false;
                        break;

                    default:
                        break;
                }
                return temp;
            }
        }
    }

    public class ParametroEx_AUTOTUNEBTNWIZMAP : ParametroEx
    {
        public ParametroEx_AUTOTUNEBTNWIZMAP()
        {
            ParaNameList.Add(ParametersNameList.MAT_RETTA_MASK.ToString());
            Init();
        }

        public override string Description => Dispaccio.Instance.GetTranslation("txt_247") + " " + Dispaccio.Instance.GetTranslation("txt_418");

        public override bool Visible
        {
            get
            {
                bool temp = false;
                // Needs MAT_RETTA_MASK clear as well as the step; the mask is registered as an
                // input, so a change to it reaches this button.
                if (Dispaccio.Instance.ViewModelOneInstance.MAT_RETTA_MASK.ValueBool == false && SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value) == (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1500_MATRICI_CALCOLATE)
                {
                    temp = true;
                }

                // A distribution code containing "50KGMBR" hides the button even when the step
                // condition holds; the match is a case-sensitive substring test.
                if (Dispaccio.Instance.DistributionInUse.CodDistribution.Contains("50KGMBR"))
                {
                    temp = false;
                }

                return temp;
            }
        }
    }

    public class ParametroEx_AUTOTUNEBTNCUSTOMERMAP : ParametroEx
    {
        public ParametroEx_AUTOTUNEBTNCUSTOMERMAP()
        {
            Init();
        }

        public override string Description => Dispaccio.Instance.GetTranslation("txt_249") + " " + Dispaccio.Instance.GetTranslation("txt_418");

        public override bool Visible
        {
            get
            {
                bool temp = false;
                // Same step as the wizard-map button but without the mask test, so at that step
                // with MAT_RETTA_MASK set only this map button shows.
                if (SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value) == (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1500_MATRICI_CALCOLATE)
                {
                    temp = true;
                }

                // The same distribution exclusion as the wizard-map button applies here.
                if (Dispaccio.Instance.DistributionInUse.CodDistribution.Contains("50KGMBR"))
                {
                    temp = false;
                }

                return temp;
            }
        }
    }

    public class ParametroEx_AUTOTUNEBTNOBD : ParametroEx
    {
        public ParametroEx_AUTOTUNEBTNOBD()
        {
            Init();
        }

        public override string Description => Dispaccio.Instance.GetTranslation("txt_322");

        public override bool Visible
        {
            get
            {
                bool temp = false;

                // Converted with SELTEFENConvert.ToInt32 rather than cast, unlike the Start, OK,
                // Skip and Cancel buttons.
                int step = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.AUTOTUNESTEP.Value);

                // Requires the hardware OBD flag; no distribution code is excluded here.
                if (Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareInUse.Hardware.OBD && step == (int)MasterSlave.AutotuneStepEnum.AUTOTUNE_FASE1500_MATRICI_CALCOLATE)
                {
                    temp = true;
                }

                return temp;
            }
        }
    }
}
