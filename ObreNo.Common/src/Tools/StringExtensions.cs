/*
 * Lets a string be turned into a WaveType with extension-method syntax, passing it unchanged to
 * Util.WaveTypeParse.
 */
using ObreNo.Common.Data;

namespace ObreNo.Common.Tools
{
    public static class StringExtensions
    {
        /// <summary>
        /// Same rules as Util.WaveTypeParse.
        /// </summary>
        public static WaveType WaveTypeParse(this string value)
        {
            return Util.WaveTypeParse(value);
        }
    }
}
