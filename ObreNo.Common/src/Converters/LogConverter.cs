/*
 * Turns a bound double into its natural log for display and back again with the exponential.
 */
using System;
using System.Windows.Data;

namespace ObreNo.Common.Converters
{
	public class LogConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Value must be a boxed double, since unboxing an int throws; e.g. 100 becomes about
			// 4.605.
			return Math.Log((double)value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return Math.Exp((double)value);
		}
		#endregion
	}
}
