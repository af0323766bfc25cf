/*
 * A live view of one parameter of the unit. The value is decoded from the last data read of its
 * message (MessageParameter); a write goes to the unit through the communication engine when one
 * is connected, otherwise it is kept in the message's data and notified. A parameter that the
 * firmware in use does not carry is a placeholder whose Exist is false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Seltefen.Common;
using Seltefen.Models;
using Seltefen.Priv;

namespace Seltefen
{
    public class Parametro : INotifyPropertyChanged
    {
        private readonly List<IObserver> observers = new List<IObserver>();
        private readonly List<ParameterValue> values;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler OnChange;

        /// <summary>A placeholder, or the base of a computed parameter.</summary>
        public Parametro()
        {
            ParameterName = string.Empty;
        }

        /// <summary>Placeholder for a name the firmware in use does not carry.</summary>
        public Parametro(string name)
        {
            ParameterName = name;
        }

        public Parametro(MessageParameter mp, Measure measure, List<ParameterValue> parameterValues)
        {
            MessageParameter = mp;
            Measure = measure;
            values = parameterValues;
            ParameterName = mp.Parameter.Name;
            CodParameter = mp.CodParameter;
            CodMessage = mp.CodMessage;
            CodTranslation = mp.Parameter.CodTranslation;
            DefaultValue = mp.Parameter.Default;
            mp.Changed += (s, e) => RaiseChanged();
        }

        public MessageParameter MessageParameter { get; }
        public Measure Measure { get; set; }
        public string ParameterName { get; set; }
        public string CodParameter { get; set; }
        public object CodMessage { get; set; }
        public string CodTranslation { get; set; }
        public object DefaultValue { get; set; }
        /// <summary>Writes go through Plist instead of straight to the unit.</summary>
        public bool DelayWriteIntoECU { get; set; }
        /// <summary>A control on screen is bound to it.</summary>
        public bool OnScreen { get; set; }
        public EnumUserLevel VisibleUserLevel { get; set; }

        public virtual bool Exist => MessageParameter != null;

        /// <summary>The setter takes a translation code; the getter gives its text.</summary>
        public virtual string Description
        {
            get { return Dispaccio.Instance.GetTranslation(CodTranslation); }
            set
            {
                CodTranslation = value;
                Notify(nameof(Description));
            }
        }

        public virtual object Value
        {
            get { return MessageParameter != null ? MessageParameter.Value : (byte)0; }
            set { UpdateValue(value); }
        }

        public virtual bool ValueBool
        {
            get { return SELTEFENConvert.ToDouble(Value) != 0; }
            set { UpdateValue(value ? 1 : 0); }
        }

        /// <summary>The raw value as a number, not scaled.</summary>
        public virtual double ValueDouble
        {
            get { return SELTEFENConvert.ToDouble(Value); }
            set { UpdateValue(value); }
        }

        /// <summary>The value in its measure's unit and format.</summary>
        public virtual string ValueMeasure
        {
            get
            {
                if (Measure == null || Value is string)
                    return SELTEFENConvert.ToString(Value);
                return ((Measure.Conversion == 0 ? 1 : Measure.Conversion) * ValueDouble).ToString(Measure.Format) + " " + Measure.Name;
            }
        }

        private Dictionary<object, ComboboxItemDefinition> options;

        /// <summary>The values it may take with their texts, for the current user level.</summary>
        public Dictionary<object, ComboboxItemDefinition> Options
        {
            get
            {
                if (options == null && values != null)
                {
                    EnumUserLevel level = Dispaccio.Instance.ViewModelOneInstance?.ApplicationStatus.UserLevel ?? EnumUserLevel.Standard;
                    options = new Dictionary<object, ComboboxItemDefinition>();
                    foreach (ParameterValue pv in values.Where(x => x.UserLevel <= (int)level).OrderBy(x => x.SortOrder))
                    {
                        object key = MessageParameter?.Decode(EncodedValue(pv.Value)) ?? pv.Value;
                        if (!options.ContainsKey(key))
                            options.Add(key, new ComboboxItemDefinition(Dispaccio.Instance.GetTranslation(pv.CodTranslation)));
                    }
                }
                return options;
            }
            set
            {
                options = value;
                Notify(nameof(Options), nameof(SelectedValue));
            }
        }

        /// <summary>Builds the values again, in the language and for the user level in use.</summary>
        public virtual void SetOptions()
        {
            Options = null;
        }

        public virtual KeyValuePair<object, ComboboxItemDefinition> SelectedValue
        {
            get { return Options?.FirstOrDefault(x => Equals(x.Key?.ToString(), Value?.ToString())) ?? default(KeyValuePair<object, ComboboxItemDefinition>); }
            set { SetValore(value.Key); }
        }

        public virtual bool Visible
        {
            get
            {
                EnumUserLevel level = Dispaccio.Instance.ViewModelOneInstance?.ApplicationStatus.UserLevel ?? EnumUserLevel.Standard;
                return Exist && level >= VisibleUserLevel && MessageParameter?.Parameter.Accessibility != ParametrerAccesibility.NoVisible;
            }
        }

        /// <summary>Visible, and not in the read-only level of a distribution without passwords.</summary>
        public virtual bool Enabled
        {
            get
            {
                return Visible && !(Dispaccio.Instance.DistributionInUse.NoPasswordLevel
                    && Dispaccio.Instance.ViewModelOneInstance?.ApplicationStatus.UserLevel == EnumUserLevel.NoPassword);
            }
        }

        /// <summary>value in this parameter's encoding, alone in a data block.</summary>
        private byte[] EncodedValue(object value)
        {
            byte[] buf = new byte[MessageParameter.End];
            MessageParameter.Encode(buf, value);
            return buf;
        }

        /// <summary>Writes value to the unit, or keeps it when no unit is connected.</summary>
        public virtual void UpdateValue(object value)
        {
            if (MessageParameter == null)
                return;
            Plist.Write(new[] { new KeyValuePair<MessageParameter, object>(MessageParameter, value) }, true, false);
        }

        /// <summary>Writes the current value again.</summary>
        public void UpdateSameValue()
        {
            UpdateValue(Value);
        }

        /// <summary>The user's choice: immediate, or through Plist when DelayWriteIntoECU is set.</summary>
        public virtual void SetValore(object Key)
        {
            if (DelayWriteIntoECU)
            {
                Dispaccio.Instance.Plist.Add(ParameterName, Key);
                Dispaccio.Instance.Plist.Execute(false, false);
            }
            else
            {
                UpdateValue(Key);
            }
        }

        public void Subscribe(IObserver observer)
        {
            lock (observers)
                if (!observers.Contains(observer))
                    observers.Add(observer);
        }

        /// <summary>Raises every property change again, as after a write.</summary>
        public void ForceVisualUpdate()
        {
            Notify(nameof(Value), nameof(ValueBool), nameof(ValueDouble), nameof(ValueMeasure), nameof(SelectedValue), nameof(Description), nameof(Visible), nameof(Enabled));
        }

        /// <summary>The value changed: tells the bindings, the OnChange handlers and the observers.</summary>
        protected void RaiseChanged()
        {
            ForceVisualUpdate();
            OnChange?.Invoke(this, EventArgs.Empty);
            IObserver[] list;
            lock (observers)
                list = observers.ToArray();
            foreach (IObserver o in list)
                o.ForceUPropertyChangedEvent();
        }

        protected void Notify(params string[] names)
        {
            PropertyChangedEventHandler h = PropertyChanged;
            if (h != null)
                foreach (string n in names)
                    h(this, new PropertyChangedEventArgs(n));
        }
    }
}
