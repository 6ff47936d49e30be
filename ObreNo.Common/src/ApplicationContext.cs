/*
 * Loads Config.xml once, when the class is first used, and keeps the parsed key/value pairs in
 * AppSettings for the rest of the program to read through typed getters.
 */
using System.Xml.Linq;
using System.Windows;

namespace ObreNo.Common
{
    public static class ApplicationContext
    {
        #region Constructor(s)
        static ApplicationContext()
        {
           AppSettings = ReadAppSettings();
        }
        #endregion

        #region Property Members
        public static ConfigurationDictionary AppSettings { get; private set; }
        #endregion

        #region Function Members
        /// <summary>
        /// Reads the application settings config file and parses it into a dictionary.
        /// </summary>
        public static ConfigurationDictionary ReadAppSettings()
        {
            // Each call builds a new dictionary and leaves AppSettings unchanged; if loading
            // throws during the static constructor, the type fails to initialize.
            var xmlDoc = XDocument.Load("Config.xml");
            var configDictionary = new ConfigurationDictionary(Data.XmlHelper.XmlToDictionary(xmlDoc));
            return configDictionary;
        }        
        #endregion
    }
}
