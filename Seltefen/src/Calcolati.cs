/*
 * Derives calibrated current readings and current-limit choice lists from raw unit parameters read
 * through the shared view model. MKVALCURR_EX turns the raw slope into a scale factor M, and
 * QKVALCURR_EX cleans up the raw offset Q. The remaining classes read those two calculated values
 * and apply value = raw * M + Q, either to show readings or to label combobox Options keyed by raw
 * code 0–1023. The limit classes build their Options in the constructor right after Init, using
 * whatever M and Q hold at that moment. Some classes also expose a Brush resource key that turns
 * red when the raw scale values are in their unset state.
 */
using System ;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Controls;

using Seltefen.Common;


namespace Seltefen
{
    /// <summary>
    /// Checkbox-style parameter that keeps its state only in chkValue and adds no name to
    /// ParaNameList, so nothing here reads it from or writes it to the unit; it is always visible
    /// and enabled.
    /// </summary>
    public class ParametroEx_AUTOTUNE_CENTER_MAP_EX : ParametroEx
    {

        /// <summary>
        /// Starts as true, so the box shows checked until ValueBool is assigned.
        /// </summary>
        private bool chkValue = true;
        public ParametroEx_AUTOTUNE_CENTER_MAP_EX()
        {
            Init();
        }
        public override string Description
        {
            get
            {
                return Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_680");
            }
            // Assignments are discarded, so the translated text returned by the getter always
            // wins.
            set
            {
            }
        }

        public override bool ValueBool
        {
            get
            {
                return chkValue;
            }
            set
            {
                chkValue = value;
                // Listeners are notified after the new state is stored, so a bound control reads
                // the updated value.
                ForceUPropertyChangedEvent();
            }
        }
        public override bool Visible
        {
            get
            {
                return true;
            }
        }
        public override bool Enabled
        {
            get
            {
                return true;

            }
        }

    }




    /// <summary>
    /// Supplies the slope M that every converted current in this file multiplies by.
    /// </summary>
    public class ParametroEx_MKVALCURR_EX : ParametroEx
    {
        public ParametroEx_MKVALCURR_EX() { ParaNameList.Add(ParametersNameList.MKVALCURR.ToString()); Description = "M Val Curr"; Init(); }
        /// <summary>
        /// Divides raw MKVALCURR by 128 and rounds to two decimals, e.g. raw 1536 gives 12.00 and
        /// raw 1400 gives 10.94; raw 0 or 0xffff is treated as unset and replaced by 11.05.
        /// </summary>
        protected override void Calculate()
        {
  

            double val = (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.MKVALCURR.ValueDouble);

            if (val == 0xffff || val == 0)
                val = 11.05;
            else
                val = System.Math.Round(val / 128d, 2);

            ValueInternal =val;
        }

        /// <summary>
        /// Returns a resource key name rather than a brush object: "RossoAcceso" exactly when
        /// Calculate substituted 11.05, otherwise "DefaultGroupBG".
        /// </summary>
        public String Brush
        {
            get
            { 
                String brush = "DefaultGroupBG";
                if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.MKVALCURR.ValueDouble == 0xffff || Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.MKVALCURR.ValueDouble == 0)
                    brush = "RossoAcceso";
                
                return brush;
            }
        }
    }





    /// <summary>
    /// Supplies the offset Q added after the slope in every converted current.
    /// </summary>
    public class ParametroEx_QKVALCURR_EX : ParametroEx
    {

       public ParametroEx_QKVALCURR_EX() { ParaNameList.Add(ParametersNameList.QKVALCURR.ToString()); Description = "Q Val Curr"; Init(); }
        /// <summary>
        /// Passes raw QKVALCURR through unchanged, except that when the raw slope is unset an
        /// offset of 0xffff or -1 becomes 0, so the substituted slope is paired with a zero offset.
        /// </summary>
        protected override void Calculate()
        {
            
            double val = (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.QKVALCURR.ValueDouble);

            // Tests raw MKVALCURR rather than MKVALCURR_EX, because the calculated value is
            // already 11.05 in this case and would never match 0 or 0xffff.
            if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.MKVALCURR.ValueDouble == 0 ||
                Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.MKVALCURR.ValueDouble == 0xffff)
            {
                if (val == 0xffff || val == -1)
                {
                    val = 0;
                }
            }
                
            ValueInternal = val;
        }

        /// <summary>
        /// Uses the same two-level condition as Calculate, so the red key appears exactly when the
        /// offset was zeroed.
        /// </summary>
        public String Brush
        {
            get
            {
                String brush = "DefaultGroupBG";
                double ValQKVALCURR = Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.QKVALCURR.ValueDouble;

                if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.MKVALCURR.ValueDouble == 0 ||
                    Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.MKVALCURR.ValueDouble == 0xffff)
                {
                    if (ValQKVALCURR == 0xffff || ValQKVALCURR == -1)
                    {
                        brush = "RossoAcceso";
                    }
                }

                return brush;
            }
        }

    }


    public class ParametroEx_VALCURRKEY_EX : ParametroEx
    {
        public ParametroEx_VALCURRKEY_EX() { ParaNameList.Add(ParametersNameList.VALCURRKEY.ToString()); Description = "txt_533"; Init(); }
        /// <summary>
        /// Converts raw VALCURRKEY with the calculated M and Q, rounds to two decimals and clamps
        /// negatives to 0; e.g. raw 200 with M 12 and Q -300 gives 2100, while raw 20 gives -60,
        /// which becomes 0.
        /// </summary>
        protected override void Calculate()
        {

            double val = (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.VALCURRKEY.ValueDouble);
            val = val * (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.MKVALCURR_EX.ValueDouble) + (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.QKVALCURR_EX.ValueDouble);
            val = System.Math.Round(val, 2);

            // A negative offset can push small raw counts below zero; those are shown as 0.
            if (val < 0)
                val = 0;


            ValueInternal = val;
        }
    }
    




    public class ParametroEx_PEAKMAXCURR_EX : ParametroEx
    {
        public ParametroEx_PEAKMAXCURR_EX() { ParaNameList.Add(ParametersNameList.PEAKMAXCURR.ToString()); Description = "PEAKMAXCURR (mA)"; Init(); }
        /// <summary>
        /// Same conversion and clamp as VALCURRKEY_EX, applied to PEAKMAXCURR; the two formulas
        /// must stay in step if either changes.
        /// </summary>
        protected override void Calculate()
        {

            double val = (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.PEAKMAXCURR.ValueDouble);
            val = val * (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.MKVALCURR_EX.ValueDouble) + (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.QKVALCURR_EX.ValueDouble);
            val = System.Math.Round(val, 2);

            if (val < 0)
                val = 0;

            ValueInternal = val;
        }
    }




    /// <summary>
    /// Combobox over VALCURRHIGHLIMIT that lists raw codes as plain numbers, with no conversion.
    /// </summary>
    public class ParametroEx_VALCURRHIGHLIMIT_EX : ParametroEx 
    { 
        public ParametroEx_VALCURRHIGHLIMIT_EX() 
        { 
            ParaNameList.Add(ParametersNameList.VALCURRHIGHLIMIT.ToString()); 
            Description = "Curr High Limit"; 
            Init();


            SetOptions();
        }

        public override void SetOptions()
        {
            // The list is built only while Options is still null, so a later SetOptions call keeps
            // the existing entries.
            if (Options == null)
            {
                Options = new Dictionary<Object, ComboboxItemDefinition>();
                Options.Clear();

                // One entry per code 0–1023, with the key as an int and the label as the same
                // number in text.
                for (int i = 0; i < 1024; i++)
                {
                    Options.Add(i, new ComboboxItemDefinition(i.ToString()));
                }
            }
        }

    }


    /// <summary>
    /// Second view of VALCURRHIGHLIMIT that keeps raw codes as keys but labels them with converted
    /// currents.
    /// </summary>
    public class ParametroEx_VALCURRHIGHLIMIT_CONV_EX : ParametroEx
    {
        public ParametroEx_VALCURRHIGHLIMIT_CONV_EX()
        {
            ParaNameList.Add(ParametersNameList.VALCURRHIGHLIMIT.ToString());
            Description = "txt_534";
            Init();


            SetOptions();
        }

        /// <summary>
        /// Rebuilds the list on every call from the current M and Q. Only codes whose converted
        /// value is at least 5000 are kept, labelled with two decimals; e.g. with M 12 and Q 0 the
        /// first entry is key 417, shown as 5004.00.
        /// </summary>
        public override void SetOptions()
        {
            var mkvalcurr = Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.MKVALCURR_EX.ValueDouble;
            var qkvalcurr = Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.QKVALCURR_EX.ValueDouble;
            if (Options == null)
                Options = new Dictionary<Object, ComboboxItemDefinition>();
            // Clearing first matters because Dictionary.Add throws on a key that is already
            // present, and entries based on an old M and Q would otherwise remain.
            Options.Clear();
            for (int i = 0; i < 1024; i++)
            {
                var value = i * mkvalcurr + qkvalcurr;
                if (value >= 5000)
                    Options.Add(i, new ComboboxItemDefinition(value.ToString("0.00")));
            }
        }

        /// <summary>
        /// Clamps the chosen code and writes it without waiting for the write to finish.
        /// </summary>
        public override void SetValore(Object Key)
        {
            int value = SELTEFENConvert.ToInt32(Key);
            // Codes above 1020 are stored as 1020, e.g. choosing 1023 writes 1020.
            if (value > 1020) value = 1020;
            // The lambda captures the clamped local value, and the base write runs on a new
            // thread, so this call returns at once.
            new System.Threading.Thread(() => { base.SetValore(value); }).Start();
        }
    }

    


    /// <summary>
    /// Combobox over VALCURRLOWLIMIT that lists raw codes as numbers, restricted by their converted
    /// current.
    /// </summary>
    public class ParametroEx_VALCURRLOWLIMIT_EX : ParametroEx
    {
        public ParametroEx_VALCURRLOWLIMIT_EX() { ParaNameList.Add(ParametersNameList.VALCURRLOWLIMIT.ToString()); Description = "Curr Low Limit"; Init(); SetOptions(); }
        public override void SetOptions()
        {
            var mkvalcurr = Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.MKVALCURR_EX.ValueDouble;
            var qkvalcurr = Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.QKVALCURR_EX.ValueDouble;
            if (Options == null)
                Options = new Dictionary<Object, ComboboxItemDefinition>();
            Options.Clear();
            for (int i = 0; i < 1024; i++)
            {
                // Keeps codes whose converted value is at most 2000; e.g. with M 12 and Q 0 that
                // is codes 0–166, since 167 gives 2004.
                if (i * mkvalcurr + qkvalcurr <= 2000)
                    Options.Add(i, new ComboboxItemDefinition(i.ToString()));
            }
        }

    }


    /// <summary>
    /// Same code selection as VALCURRLOWLIMIT_EX, labelled with the converted current instead of
    /// the code.
    /// </summary>
    public class ParametroEx_VALCURRLOWLIMIT_CONV_EX : ParametroEx
    {
        public ParametroEx_VALCURRLOWLIMIT_CONV_EX() { ParaNameList.Add(ParametersNameList.VALCURRLOWLIMIT.ToString()); Description = "Curr Low Limit mA"; Init(); SetOptions(); }
        public override void SetOptions()
        {
            var mkvalcurr = Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.MKVALCURR_EX.ValueDouble;
            var qkvalcurr = Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.QKVALCURR_EX.ValueDouble;
            if (Options == null)
                Options = new Dictionary<Object, ComboboxItemDefinition>();
            Options.Clear();
            for (int i = 0; i < 1024; i++)
            {
                var value = i * mkvalcurr + qkvalcurr;
                if (value <= 2000)
                {
                    // Only the label is clamped. The key stays i, so a code whose converted value
                    // is negative still writes its own raw code, and several entries can read
                    // 0.00.
                    if (value < 0) value = 0;
                    Options.Add(i, new ComboboxItemDefinition(value.ToString("0.00")));
                }
            }
        }
    }



    

    /// <summary>
    /// Combobox over TIMECURRLIMIT whose upper bound follows MIN_TIME_PPG.
    /// </summary>
    public class ParametroEx_TIMECURRLIMIT_CALC_EX : ParametroEx
    {
        public ParametroEx_TIMECURRLIMIT_CALC_EX() { ParaNameList.Add(ParametersNameList.TIMECURRLIMIT.ToString()); Description = "txt_593"; Init(); SetOptions(); }

        /// <summary>
        /// The list is regenerated on every recalculation because its bound depends on another
        /// parameter, and ForceUpdateOptions pushes the new list out after it is built.
        /// </summary>
        protected override void Calculate()
        {
            base.Calculate();
            SetOptions();
            ForceUpdateOptions();
        }

        public override void SetOptions()
        {
            // A fresh dictionary replaces the old reference, so there is no stale entry to clear.
            Options = new Dictionary<Object, ComboboxItemDefinition>();
            // Integer division truncates, e.g. 4500 gives choices 1–4; a value below 1000 leaves
            // the list empty.
            int maxValue = SELTEFENConvert.ToInt32(Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.MIN_TIME_PPG.ValueDouble) / 1000;
            for(int i = 1; i <= maxValue; i++)
            {
                Options.Add(i, new ComboboxItemDefinition(i.ToString()));
            }
        }

    }



    /// <summary>
    /// Named presets written to VALCURRHIGHLIMIT, each shown by a translated label instead of a
    /// number.
    /// </summary>
    public class ParametroEx_VALCURRLIMIT_AMB_EX : ParametroEx
    {
        public ParametroEx_VALCURRLIMIT_AMB_EX() { ParaNameList.Add(ParametersNameList.VALCURRHIGHLIMIT.ToString()); Description = "txt_596"; Init(); SetOptions(); }

        /// <summary>
        /// With M below 18 the list has only the fixed codes 1020 and 1023. Otherwise it holds
        /// three codes, each found by solving i * M + Q for a target current; e.g. M 20 and Q 0
        /// give 750, 900 and 1100.
        /// </summary>
        public override void SetOptions()
        {

            if (Options == null)
                Options = new Dictionary<Object, ComboboxItemDefinition>();
            Options.Clear();

            var mkvalcurr = Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.MKVALCURR_EX.ValueDouble;
            var qkvalcurr = Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.QKVALCURR_EX.ValueDouble;
            //Se MKVALCURR è < 18, aggiungo solo AUTOMATIC e DISABLED

            if (mkvalcurr < 18)
            {
                Options.Add(1020, new ComboboxItemDefinition(Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_163")));
                // Code 1023 is the choice that SetValore treats as disabled and asks to confirm.
                Options.Add(1023, new ComboboxItemDefinition(Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_266")));

            }
            else
            {
                // Inverting the conversion turns a target current into the raw code the unit
                // stores.
                var mpValue = SELTEFENConvert.ToInt32((15000 - qkvalcurr) / mkvalcurr);

                Options.Add(mpValue, new ComboboxItemDefinition(Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_061")));

                mpValue = SELTEFENConvert.ToInt32((18000 - qkvalcurr) / mkvalcurr);
                Options.Add(mpValue, new ComboboxItemDefinition(Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_121")));

                mpValue = SELTEFENConvert.ToInt32((22000 - qkvalcurr) / mkvalcurr);
                Options.Add(mpValue, new ComboboxItemDefinition(Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_062")));
            }

        }



        /// <summary>
        /// Maps the stored raw code back to one of the presets, since a code written elsewhere may
        /// match none of them exactly.
        /// </summary>
        public override KeyValuePair<Object, ComboboxItemDefinition> SelectedValue
        {
            get
            {
                var key = SELTEFENConvert.ToInt32(Value);
                KeyValuePair<Object, ComboboxItemDefinition> selectedKV = new KeyValuePair<Object, ComboboxItemDefinition>();

                // With no Options, the default pair with a null key is returned.
                if (Options != null)
                {

                    //AUTOMATIC and DISABLED
                    selectedKV = Options.FirstOrDefault(x => x.Key.ToString() == key.ToString());

                    //Se il parametro non è AUTOMATIC o DISABLED, faccio dei controlli sul range
                    if (selectedKV.Key == null)
                    {
                        // Keys are boxed ints, so the exact match above compares them as strings.
                        // Without an exact match, M below 18 falls back to the first entry,
                        // otherwise to the nearest key, e.g. stored 880 against 750, 900 and 1100
                        // selects 900.
                        if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.MKVALCURR_EX.ValueDouble < 18) //Valore di default in quel range
                            selectedKV = Options.ElementAt(0);
                        else
                        {
                            // The starting distance is larger than any gap between codes, so the
                            // first entry always becomes the first candidate; the strict
                            // comparison keeps the earlier entry on ties.
                            var differenzaTripla = 50000;
                            int indexToSelect = 0;
                            for (int i = 0; i < Options.Count; i++)
                            {
                                int current = Math.Abs(SELTEFENConvert.ToInt32(Options.ElementAt(i).Key) - key);
                                if (current < differenzaTripla)
                                {
                                    differenzaTripla = current;
                                    indexToSelect = i;
                                }
                            }
                            selectedKV = Options.ElementAt(indexToSelect);
                        }

                    }
                        
                }

                return selectedKV;
            }

            set
            {
                // Pairs with a null key, such as the default pair, are ignored.
                if (value.Key != null)
                {
                    SetValore(value.Key);
                }
            }

        }


        /// <summary>
        /// Code 1023 needs confirmation: if confirmed it is written like any other key; if refused
        /// nothing is written, and ResetValue runs so the display returns to the stored value.
        /// </summary>
        public override void SetValore(Object Key)
        {
            if (SELTEFENConvert.ToInt32(Key) == 1023) //Disabled
            {
                if (Priv.Dispaccio.Instance.CommonUseIntance.RequestConfirmMSGShow(Priv.Dispaccio.Instance.GetTranslation("txt_594")))
                    Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.VALCURRHIGHLIMIT.UpdateValue(Key);
                else
                { 
                    var resetParm = new System.Threading.Thread( ResetValue);
                    resetParm.SetApartmentState(System.Threading.ApartmentState.STA);
                    // As a background thread it does not keep the process alive at exit.
                    resetParm.IsBackground = true;
                    resetParm.Start();
                  }

            }
            else
                Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.VALCURRHIGHLIMIT.UpdateValue(Key);
        }

        /// <summary>
        /// After a 300 ms wait, forces a change event on the VALCURRHIGHLIMIT message parameter
        /// even though its value did not change, so listeners re-read the stored value.
        /// </summary>
        private void ResetValue()
        {
            System.Threading.Thread.Sleep(300);
            Seltefen.Models.MessageParameter messParm = Priv.Dispaccio.Instance.GetMessageParameter(ParametersNameList.VALCURRHIGHLIMIT.ToString());
            if (messParm.Exist())
                messParm.DoChangeEvent(force: true);
        }

    }

    

}
