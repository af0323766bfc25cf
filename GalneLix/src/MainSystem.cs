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

        /// <summary>The values of enum T with their names, as the library's Shared gives them.</summary>
        public static Dictionary<int, string> GetEnumAsDictionary<T>()
        {
            return new Seltefen.Common.Shared().GetEnumAsDictionary<T>();
        }

        public static void NotifyPropertyChanged(string propertyName)
        {
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));
        }
    }
}
