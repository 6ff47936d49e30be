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
		/// Maps the slider's value to its natural log, rounded to a whole number, for display; e.g.
		/// 100 gives 4.6, shown as 5. Value must be a boxed double.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			double res = Math.Log((double)value);
			return Math.Round(res, 0);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return Math.Exp((double)value); ;
		}
		#endregion
	}
}
