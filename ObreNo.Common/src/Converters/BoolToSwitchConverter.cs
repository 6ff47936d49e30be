/*
 * Turns a switch state string into a Yes or No label and back. Convert gives "Yes" only for the
 * exact, case-sensitive string "On", and "No" for anything else, including null or a boxed bool.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Data;
using System.Globalization;

namespace ObreNo.Common.Converters
{
    public class BoolToSwitchConverter : IValueConverter
    {
        #region Fields
        private string FalseValue = "No";
        private string TrueValue = "Yes";
        #endregion

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return FalseValue;
            }

            var pressed = "On".Equals(value);

            if (!pressed)
            {
                return FalseValue;
            }

            return TrueValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the exact string "Yes" maps back to true; null and every other value give
            // false.
            return value != null ? value.Equals(TrueValue) : false;
        }
    }
}
