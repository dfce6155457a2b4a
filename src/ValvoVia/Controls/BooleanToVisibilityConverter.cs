using System;
using System.Windows;
using System.Windows.Data;

namespace ValvoVia.Controls
{
    /// <summary>
    /// IValueConverter which converts a bool value to Visibility and vice versa.
    /// </summary>
    /// <remarks>
    /// If value is a bool -> true_Visible; false_Collapsed, otherwise Collapsed.
    /// Visibility ConvertBack returns false if not Visible (from source).
    /// </remarks>
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool bVal)
            {
                return bVal ? Visibility.Visible : Visibility.Collapsed;
            }
            // Not a bool,
            else
            {
                // Null or any non-bool value hides the element.
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility? visibilityValue = value as Visibility?;
            // Hidden, Collapsed, null and non-Visibility values all give false, so only Visible
            // maps back to true.
            return visibilityValue == Visibility.Visible;
        }
    }
}
