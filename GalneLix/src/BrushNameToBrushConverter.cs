/*
 * Turns a brush name into the brush: a resource of the theme with that key ("ColorExpert",
 * "RossoLight", ...) or else the named colour of System.Windows.Media.Brushes ("Transparent",
 * "GhostWhite", ...); null when the name is neither.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace GalneLix
{
    public class BrushNameToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string name = value as string;
            if (string.IsNullOrEmpty(name))
                return null;
            if (Application.Current?.TryFindResource(name) is Brush resource)
                return resource;
            return typeof(Brushes).GetProperty(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase)?.GetValue(null);
        }

        /// <summary>The name of a named colour's brush; null for any other brush.</summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            foreach (PropertyInfo p in typeof(Brushes).GetProperties(BindingFlags.Public | BindingFlags.Static))
                if (p.GetValue(null) == value)
                    return p.Name;
            return null;
        }
    }
}
