/*
 * A computed parameter: its value is calculated from the parameters named in ParaNameList, and it
 * is recalculated whenever one of them changes. With no inputs it keeps the value it is given.
 * Writes go to the first input parameter.
 */
using System.Collections.Generic;
using System.Linq;
using Seltefen.Common;
using Seltefen.Priv;

namespace Seltefen
{
    public abstract class ParametroEx : Parametro, IObserver
    {
        private object valueInternal;

        public List<string> ParaNameList { get; set; } = new List<string>();

        /// <summary>The computed value; a change is notified.</summary>
        protected object ValueInternal
        {
            get { return valueInternal; }
            set
            {
                if (!Equals(valueInternal, value))
                {
                    valueInternal = value;
                    RaiseChanged();
                }
            }
        }

        private static Parametro Input(string name)
        {
            ViewModelOne vm = Dispaccio.Instance.ViewModelOneInstance;
            return vm?.GetParametroByName(name) ?? vm?.GetParametroEXByName(name);
        }

        /// <summary>
        /// To be called once ParaNameList is filled: subscribes to the inputs and calculates. With no
        /// translation code of its own, the caption is the first input's.
        /// </summary>
        protected void Init()
        {
            foreach (string name in ParaNameList)
                Input(name)?.Subscribe(this);
            if (CodTranslation == null && ParaNameList.Count > 0)
                CodTranslation = Input(ParaNameList[0])?.CodTranslation;
            SetOptions();
            Calculate();
        }

        /// <summary>The base calculation takes the value of the first input.</summary>
        protected virtual void Calculate()
        {
            if (ParaNameList.Count > 0)
                ValueInternal = Input(ParaNameList[0])?.Value;
        }

        /// <summary>The base options are those of the first input, built again.</summary>
        public override void SetOptions()
        {
            if (ParaNameList.Count > 0)
            {
                Parametro input = Input(ParaNameList[0]);
                input?.SetOptions();
                Options = input?.Options;
            }
        }

        protected void ForceUpdateOptions()
        {
            Notify(nameof(Options));
        }

        public override bool Exist => ParaNameList.Count == 0 || ParaNameList.Any(n => Input(n)?.Exist == true);

        public override object Value
        {
            get { return ValueInternal; }
            set
            {
                if (ParaNameList.Count == 0)
                    ValueInternal = value;
                else
                    SetValore(value);
            }
        }

        public override double ValueDouble
        {
            get { return SELTEFENConvert.ToDouble(ValueInternal); }
            set { Value = value; }
        }

        public override bool ValueBool
        {
            get { return SELTEFENConvert.ToBoolean(ValueInternal); }
            set { Value = value ? 1 : 0; }
        }

        public override string ValueMeasure => SELTEFENConvert.ToString(ValueInternal);

        /// <summary>Writes to the first input, delayed through Plist when DelayWriteIntoECU is set.</summary>
        public override void SetValore(object Key)
        {
            if (ParaNameList.Count == 0)
            {
                ValueInternal = Key;
            }
            else if (DelayWriteIntoECU)
            {
                Dispaccio.Instance.Plist.Add(ParaNameList[0], Key);
                Dispaccio.Instance.Plist.Execute(false, false);
            }
            else
            {
                UpdateValue(Key);
            }
        }

        /// <summary>Writes to the first input; with none, keeps the value.</summary>
        public override void UpdateValue(object value)
        {
            if (ParaNameList.Count == 0)
                ValueInternal = value;
            else
                Input(ParaNameList[0])?.UpdateValue(value);
        }

        /// <summary>An input changed: recalculate and tell the bindings.</summary>
        public void ForceUPropertyChangedEvent()
        {
            object before = valueInternal;
            Calculate();
            if (Equals(before, valueInternal))
                RaiseChanged();
            Notify(nameof(Options));
        }
    }
}
