// Stand-in, desktop build only: Silverlight's System.IO.IsolatedStorage.IsolatedStorageSettings.
// ApplicationSettings is kept in the application's isolated store, one element a value with its
// type, so that the values, with their types, come back in the next run.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace System.IO.IsolatedStorage
{
    /// <summary>
    /// Values come back only through Enum.Parse or Convert.ChangeType from invariant text, whereas
    /// Silverlight's own class stores them with DataContractSerializer.
    /// </summary>
    public class IsolatedStorageSettings : Dictionary<string, object>
    {
        private const string FileName = "__ApplicationSettings";

        private static IsolatedStorageSettings m_applicationSettings;

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (m_applicationSettings == null)
                    m_applicationSettings = Load();
                return m_applicationSettings;
            }
        }

        public bool Contains(string key)
        {
            return ContainsKey(key);
        }

        public void Save()
        {
            var data = new XElement("settings",
                from kv in this
                select new XElement("setting",
                    new XAttribute("key", kv.Key),
                    new XAttribute("type", kv.Value.GetType().AssemblyQualifiedName),
                    new XAttribute("value", Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));

            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var stream = new IsolatedStorageFileStream(FileName, FileMode.Create, store))
            {
                data.Save(stream);
            }
        }

        private static IsolatedStorageSettings Load()
        {
            var settings = new IsolatedStorageSettings();
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName))
                    return settings;

                using (var stream = new IsolatedStorageFileStream(FileName, FileMode.Open, store))
                {
                    foreach (var setting in XElement.Load(stream).Elements("setting"))
                    {
                        Type type = Type.GetType((string)setting.Attribute("type"));
                        string value = (string)setting.Attribute("value");
                        settings[(string)setting.Attribute("key")] = type.IsEnum
                            ? Enum.Parse(type, value)
                            : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                    }
                }
            }
            return settings;
        }
    }
}
