/*
 * Shows an element for true and collapses it for false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GalneLix
{
    /// <summary>
    /// Converts between a bound bool and Visibility in both directions, ignoring the target type,
    /// parameter and culture.
    /// </summary>
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value also collapses the element.
            return value is bool b && b ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden and Collapsed both map back to false, as does any value that is not a
            // Visibility.
            return value is Visibility v && v == Visibility.Visible;
        }
    }
}
