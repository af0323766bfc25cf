/*
 * Presents PID catalogue entries as UI parameters. ParametroEx_VAL_PID__EX shows one byte of a
 * PID, scaled with the catalogue's conversion values and format. ParametroEx_VAL_PID_MASK__EX
 * shows and edits a PID value as uppercase hex text. Both locate their unit parameter by VAL_PID_
 * followed by the PID number as two uppercase hex digits.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;

using Seltefen.Common;
using Seltefen.Models;


namespace Seltefen
{ 
    public class ParametroEx_VAL_PID__EX : ParametroEx
    {
        //TypeByte è necessario per trovare la corrispondenza delle label
        public ParametroEx_VAL_PID__EX(Int32 n, Char TypeByte)
        {
            Np = n;
            // E.g. n 12 with TypeByte 'A' gives "VAL_PID_0C_A".
            ParaNameList.Add("VAL_PID_" + Convert.ToString(Np, 16).PadLeft(2, '0').ToUpper() + "_" + TypeByte);

            Pid = Pids.ListaDeiPid.FirstOrDefault(x => x.Name == Convert.ToString(Np, 16).PadLeft(2, '0').ToUpper());
            // Field initializers run before this body, so Pids is already loaded here. The entry
            // named by the letter alone comes first; without one, matching uses Contains, so 'A'
            // can also select a multi-byte entry such as "AB".
            PidByte = Pid.ListaDeiByte.FirstOrDefault(x => x.ValueByteName == TypeByte.ToString()) ?? Pid.ListaDeiByte.FirstOrDefault(x => x.ValueByteName.Contains(TypeByte));

            // The first field of the byte supplies Q, M and Format for the whole byte.
            Q = PidByte.Bit.FirstOrDefault().ConversionPram1;
            M = PidByte.Bit.FirstOrDefault().ConversionPram2;
            Format = PidByte.Bit.FirstOrDefault().Format;
            Init();
        }

        private readonly Int32 Np;
        private readonly Double Q;
        private readonly Double M;
        private readonly String Format;

        private readonly PIDs Pids = new PIDs();
        private readonly PID Pid = new PID();
        private readonly PIDByte PidByte = new PIDByte();


        /// <summary>
        /// Reads return the scaled text from ValueMeasure, not the raw value.
        /// </summary>
        public override Object Value
        {
            get
            {
                return this.ValueMeasure;
            }
            set
            {
                base.Value = value;
            }
        }


        /// <summary>
        /// Converts only when the raw text is non-empty and not "---", the byte Size is positive
        /// (so multi-byte fields stay raw), and Q or M is non-zero; a raw value containing a space
        /// counts as 0. E.g. raw 100 with M 0.5, Q -40 and Format "0.0" gives "10.0".
        /// </summary>
        public override String ValueMeasure
        {
            get
            {
                var valInt = ValueInternal;
                var val = SELTEFENConvert.ToString(valInt);
                if (val != String.Empty && PidByte.Size > 0 && val!= "---")
                {
                    if (Q != 0 || M != 0)
                    {
                        Double t = 0;
                        if (!valInt.ToString().Contains(" "))
                        {
                            t = SELTEFENConvert.ToDouble(valInt);
                        }
                        t = M * t + Q;

                        if (Format != null && Format != String.Empty)
                        {
                            val = t.ToString(Format);
                        }
                        else
                        {
                            val = t.ToString();
                        }
                    }
                }
                return val;

            }
        }
    }



    public class ParametroEx_VAL_PID_MASK__EX : ParametroEx
    {
        private Int32 Np;

        public ParametroEx_VAL_PID_MASK__EX(Int32 n) { Np = n;ParaNameList.Add("VAL_PID_" + Convert.ToString(Np, 16).PadLeft(2, '0').ToUpper()); Init(); }
        public override string Description
        {
            get
            {
                return Priv.Dispaccio.Instance.GetTranslation("sim_090");
            }
            set
            {
            }
        }
        public override bool Visible
        {
            get
            {
                return true;

            }
        }

        public override Object Value
        {
            get
            {
                Calculate();
                // Recalculates before every read and shows uppercase hex, e.g. 3197 becomes "C7D".
                return Convert.ToString((long)(Convert.ToUInt32(ValueInternal)),16).ToUpper();
            }
            set
            {
                // Parses the text as hex, e.g. "1F" becomes 31, before writing.
                SetValore( Convert.ToUInt32(value.ToString(), 16));
            }
        }

        protected override void Calculate()
        {
            // Reads the view-model parameter named VAL_PID_ plus the two-digit hex.
            ValueInternal = Convert.ToUInt32( Priv.Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("VAL_PID_" + Convert.ToString(Np, 16).PadLeft(2, '0').ToUpper()).Value);
        }

        /// <summary>
        /// Only the first name in ParaNameList is written, and nothing happens when the list is
        /// empty. A delayed write queues the value in Plist and executes it; otherwise the named
        /// parameter is updated at once.
        /// </summary>
        public override void SetValore(Object Key)
        {

            if (DelayWriteIntoECU)
            {
                //write delayed
                if (ParaNameList.Count > 0)
                {
                    Seltefen.Priv.Dispaccio.Instance.Plist.Add(ParaNameList[0], Key);
                    Seltefen.Priv.Dispaccio.Instance.Plist.Execute(false, false);
                }

            }
            else
            {
                //write immediate
                if (ParaNameList.Count > 0)
                {
                    Priv.Dispaccio.Instance.ViewModelOneInstance.GetParametroByName(ParaNameList[0]).UpdateValue(Key);
                }

            }

        }


    }


   

}
