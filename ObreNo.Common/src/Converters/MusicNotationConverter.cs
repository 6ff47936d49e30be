/*
 * Turns beat numbers 1 to 4 into one-character symbol strings for display, and leaves every other
 * value as it is.
 */
using System;
using System.Windows.Data;

namespace ObreNo.Common.Converters
{
	public class MusicNotationConverter : IValueConverter
	{
		#region IValueConverter Members
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value.GetType() == typeof(int))
			{
				// Starts from the number's own text, so an int outside 1 to 4, such as 7, is shown
				// as "7".
				string symbol = value.ToString();
				switch ((int)value)
				{
					case 1:
						symbol = "q";
						break;
					case 2:
						symbol = "e";
						break;
					case 3:
						symbol = "T";
						break;
					case 4:
						symbol = "s";
						break;
				}
				return symbol;
			}
			// Non-int values, including strings already mapped, are returned unchanged.
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value;
		}
		#endregion
	}
}
