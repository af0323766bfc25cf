/*
 * Helpers of the program: an enum as a table of its values and names, and the change notice of
 * shared (static) state that screens bind to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GalneLix
{
    public static class MainSystem
    {
        /// <summary>Raised by NotifyPropertyChanged; WPF refreshes bindings to static properties on it.</summary>
        public static event EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;

        /// <summary>The values of enum T with their names, in value order; a value with two names appears once.</summary>
        public static Dictionary<int, string> GetEnumAsDictionary<T>()
        {
            Dictionary<int, string> d = new Dictionary<int, string>();
            foreach (object v in Enum.GetValues(typeof(T)))
            {
                int key = Convert.ToInt32(v);
                if (!d.ContainsKey(key))
                    d.Add(key, Enum.GetName(typeof(T), v));
            }
            return d;
        }

        public static void NotifyPropertyChanged(string propertyName)
        {
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
        }
    }
}
