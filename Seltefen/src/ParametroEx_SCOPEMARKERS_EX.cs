/*
 * The markers of the Scope recording as a computed parameter: the scope charts draw one dashed
 * line per key of Options, and protect the first and last key from deletion.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Seltefen
{
    /// <summary>
    /// Markers of the recording. Options maps each marker time (a TimeSpan since the start of the
    /// recording) to its comment, in time order, and is never null; Value is the number of
    /// markers. The recorder hands the markers over with SetValore (or Value =): a collection of
    /// time-comment pairs, or of times alone. Anything else clears them.
    /// </summary>
    public class ParametroEx_SCOPEMARKERS_EX : ParametroEx
    {
        public ParametroEx_SCOPEMARKERS_EX()
        {
            Options = new Dictionary<object, ComboboxItemDefinition>();
            ValueInternal = 0;
            Init();
        }

        public override object Value
        {
            get { return ValueInternal; }
            set { SetValore(value); }
        }

        public override void SetValore(object Key)
        {
            IEnumerable<KeyValuePair<TimeSpan, string>> markers = Key as IEnumerable<KeyValuePair<TimeSpan, string>>
                ?? (Key as IEnumerable<TimeSpan>)?.Select(x => new KeyValuePair<TimeSpan, string>(x, string.Empty))
                ?? Enumerable.Empty<KeyValuePair<TimeSpan, string>>();

            Dictionary<object, ComboboxItemDefinition> options = new Dictionary<object, ComboboxItemDefinition>();
            foreach (KeyValuePair<TimeSpan, string> marker in markers.OrderBy(x => x.Key))
            {
                if (!options.ContainsKey(marker.Key))
                    options.Add(marker.Key, new ComboboxItemDefinition(marker.Value ?? string.Empty));
            }
            Options = options;

            // The same count with other times is still a change for the charts.
            if (Equals(ValueInternal, options.Count))
                RaiseChanged();
            else
                ValueInternal = options.Count;
        }
    }
}
