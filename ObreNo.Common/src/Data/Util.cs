/*
 * Turns settings text into numbers, booleans and wave types with fixed fallbacks instead of
 * exceptions.
 */
using System;

namespace ObreNo.Common.Data
{
	public class Util
	{
		#region Parse Helper Methods

		public static int IntParse(string s)
		{
			// TryParse leaves res at 0 on failure, so both null and text like "abc" give 0.
			if (string.IsNullOrEmpty(s)) return 0;
			int res;
			int.TryParse(s, out res);
			return res;
		}
		public static int IntParse(string s, int value)
		{
			// Only null or empty text returns the given default; text that fails to parse still
			// gives 0.
			if (string.IsNullOrEmpty(s)) return value;
			int res;
			int.TryParse(s, out res);
			return res;
		}
		public static float FloatParse(string s)
		{
			// Empty text gives -1, while unparseable text gives 0 from TryParse; DoubleParse
			// behaves the same way.
			if (string.IsNullOrEmpty(s)) return -1f;
			float res;
			float.TryParse(s, out res);
			return res;
		}
		public static double DoubleParse(string s)
		{
			if (string.IsNullOrEmpty(s)) return -1d;
			double res;
			double.TryParse(s, out res);
			return res;
		}
		public static bool BooleanParse(string s)
		{
			if (string.IsNullOrEmpty(s)) return false;
			bool res;
			bool.TryParse(s, out res);
			return res;
		}
		/// <summary>
		/// Matching ignores case, so "sine" gives Sine; null or unknown text falls back to
		/// Triangle.
		/// </summary>
		public static WaveType WaveTypeParse(string value)
		{
			try
			{
				return (WaveType)
				   Enum.Parse(typeof(WaveType), value, true);
			}
			catch (Exception)
			{
				return WaveType.Triangle;
			}
		}
		#endregion
	}

	public enum WaveType { Triangle, Pulse, Square, Sine, Sawtooth };
}
