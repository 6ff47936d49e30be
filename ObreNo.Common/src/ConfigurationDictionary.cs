/*
 * Adds typed readers over a string-to-string dictionary of configuration values. Every reader
 * returns a fixed fallback (-1, false, empty string or Triangle) for a null or empty key, and
 * otherwise parses the stored text. Callers therefore get a plain value rather than a parse error.
 */
using System.Collections.Generic;
using ObreNo.Common.Data;

namespace ObreNo.Common
{
    /// <summary>
    /// This class provides a "simple" dictionary of key value pairs. 
    /// From this dictionary the configuration object contains a 
    /// number of strongly typed methods to get the desired resource.
    /// </summary>
    public class ConfigurationDictionary : Dictionary<string, string>
    {
        #region Constructor(s)
        public ConfigurationDictionary()
        {
        }

        /// <summary>
        /// Copies the given pairs, so later changes to the source dictionary are not seen here.
        /// </summary>
        public ConfigurationDictionary(Dictionary<string, string> dict)
            : base(dict)
        {
        }
        #endregion

        #region Function Members
        public int ToInt(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return -1;
            }

            // The indexer throws KeyNotFoundException for an absent key. A present but unparsable
            // value such as "abc" leaves TryParse's out value at 0, so the method returns 0, not
            // -1.
            var value = this[key];
            int newValue;
            int.TryParse(value, out newValue);

            return newValue;
        }

        public double ToDouble(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return -1;
            }

            var value = this[key];
            double newValue;
            // double.TryParse uses the current culture, so "1,5" and "1.5" can read differently
            // depending on device settings.
            double.TryParse(value, out newValue);

            return newValue;
        }

        public bool ToBoolean(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }

            var value = this[key];
            bool newValue;
            // Only "True" or "False", in any letter case, parse; text such as "1" or "yes" gives
            // false.
            bool.TryParse(value, out newValue);

            return newValue;
        }

        public string ToString(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }

            string value;
            // Unlike the other readers, this one uses TryGetValue, so an absent key yields null
            // instead of throwing.
            TryGetValue(key, out value);

            return value;
        }

        public float ToFloat(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return -1f;
            }

            var value = this[key];
            float newValue;
            float.TryParse(value, out newValue);

            return newValue;
        }

        public WaveType ToWaveType(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return WaveType.Triangle;
            }

            var value = this[key];
            // Parsing goes through Util.WaveTypeParse, the same routine
            // AppSettingValues.ChangeSettings uses for the oscillator setting.
            var newValue = Util.WaveTypeParse(value);

            return newValue;
        }
        #endregion
    }
}
