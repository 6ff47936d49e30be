using System;
using System.Windows.Data;

namespace ObreNo.Common.Converters
{
	/// <summary>
	/// useful for sliders for setting range where the slider needs logs for
	/// consistent movement, but the textbox or label needs a friendlier displayed value.
	/// </summary>
	public class LogDisplayConverter : IValueConverter
	{
		#region IValueConverter Members
		/// <summary>
		/// Maps the slider's log value back to the friendly value, rounded to a whole number, for
		/// display; e.g. 4.605, the log of 100, is shown as 100. Value must be a boxed double.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			double res = Math.Exp((double)value);
			return Math.Round(res, 0);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return Math.Log((double)value);
		}
		#endregion
	}
}
