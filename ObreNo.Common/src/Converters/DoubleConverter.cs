/*
 * Passes bound values through a binding converter that rounds doubles to whole numbers for display
 * and returns every other value unchanged, in both directions.
 */
using System;
using System.Windows.Data;

namespace ObreNo.Common.Converters
{
	public class DoubleConverter : IValueConverter
	{
		#region IValueConverter Members
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Only an exact boxed double is rounded, so a float or int passes through untouched; a
			// null value fails here on GetType.
			if (value.GetType() == typeof(double))
			{
				// Math.Round with no mode rounds halves to even, so 2.5 shows as 2 and 3.5 as 4.
				return Math.Round((double)value, 0);
			}
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value;
		}
		#endregion
	}
}
