/*
 * Holds the oscillator wave choices and the stored selection. Load builds a new dictionary that
 * maps each configured key to a WaveType name. The selected oscillator is saved and read as a
 * single item in the OscillatorSelectedItem storage folder under the OscillatorSelectedKey id.
 */
using System;
using System.IO.IsolatedStorage;
using ObreNo.Common.Controls;
using System.Collections.Generic;
using System.Windows;

namespace ObreNo.Common.Data
{
    public class SettingsManager
    {
        private const string EMPTY_XML = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><data></data>";

        /// <summary>
        /// Nothing is read from storage; the five entries come from app settings and the enum. If
        /// two of these settings hold the same key, Add throws ArgumentException.
        /// </summary>
        public static Dictionary<string, object> Load()
        {
            Dictionary<string, object> settings = new Dictionary<string, object>();
            settings.Add(ApplicationContext.AppSettings.ToString("OscillatorTriangleKey"), Enum.GetName(typeof(WaveType), WaveType.Triangle));
            settings.Add(ApplicationContext.AppSettings.ToString("OscillatorPulseKey"), Enum.GetName(typeof(WaveType), WaveType.Pulse));
            settings.Add(ApplicationContext.AppSettings.ToString("OscillatorSquareKey"), Enum.GetName(typeof(WaveType), WaveType.Square));
            settings.Add(ApplicationContext.AppSettings.ToString("OscillatorSineKey"), Enum.GetName(typeof(WaveType), WaveType.Sine));
            settings.Add(ApplicationContext.AppSettings.ToString("OscillatorSawtoothKey"), Enum.GetName(typeof(WaveType), WaveType.Sawtooth));
            return settings;
        }

        public static void SaveSelectedOscillator(KeyValuePair<string, object> item)
        {
            // OscillatorSelectedKey must parse as a Guid. Each call overwrites the single stored
            // selection.
            var key = new Guid(ApplicationContext.AppSettings.ToString("OscillatorSelectedKey"));
            string xml = XmlHelper.CreateItemXml(item);
            FileManager.Save(typeof(OscillatorSelectedItem), key, xml);
        }

        public static KeyValuePair<string, object> GetSelectedOscillator()
        {
            var key = new Guid(ApplicationContext.AppSettings.ToString("OscillatorSelectedKey"));
            string xml = FileManager.GetFile<OscillatorSelectedItem>(key);

            // An empty string means the storage folder does not exist yet, and the caller gets a
            // default pair with a null key. A null from a file with no lines takes the same path.
            if (string.IsNullOrEmpty(xml))
            {
                return new KeyValuePair<string, object>();
            }

            var item = XmlHelper.XmlToKeyValuePair(xml);
            return item;
        }
    }
}
