/*
 * Stores named playlists in isolated storage through FileManager. An index document maps each
 * playlist key to its display name; it lives in the PlaylistItems folder under the fixed
 * PlaylistStorageKey id. Each playlist's settings are kept in a separate file in the
 * PlaylistSetting folder, named by that playlist's key. Save and Delete change the in-memory index
 * and then rewrite the whole index file. The selected playlist is kept as a single item under the
 * PlaylistSelectedKey id.
 */
using System;
using System.IO.IsolatedStorage;
using ObreNo.Common.Controls;
using System.Collections.Generic;
using System.Windows;

namespace ObreNo.Common.Data
{
    public class PlaylistManager
    {
        /// <summary>
        /// A document with no entries. It is written in place of a missing or empty index, or used
        /// when the index cannot be read.
        /// </summary>
        private const string EMPTY_XML = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><data></data>";

        /// <summary>
        /// Returns the playlist index, key to display name. The default entry is added and its
        /// settings written before stored items are read. A failed read is swallowed and gives no
        /// stored items, leaving the stored index as it is; a missing or empty index is replaced by
        /// an empty document and written back.
        /// </summary>
        public static Dictionary<string, object> Load(Dictionary<string, object> defaults)
        {
            Dictionary<string, object> playlistItems = new Dictionary<string, object>();
            // The default playlist's settings file is recreated on every load, replacing whatever
            // was stored under the default key.
            SaveDefaults(playlistItems, defaults);

            string playlistKey = ApplicationContext.AppSettings.ToString("PlaylistStorageKey");
            string xml = string.Empty;

            try {
                // PlaylistStorageKey must parse as a Guid. A bad value, or a missing index file,
                // throws here and falls back to the empty document without writing it.
                xml = FileManager.GetFile<PlaylistItems>(new Guid(playlistKey));
            }
            catch(Exception) { xml = EMPTY_XML; }

            // Reached with an empty string when the PlaylistItems folder does not exist yet, or
            // with null when the stored file has no lines.
            if (string.IsNullOrEmpty(xml))
            {
                xml = EMPTY_XML;
                
                try {
                    FileManager.Save(typeof(PlaylistItems), new Guid(playlistKey), xml);
                }
                catch { }
            }
            
            // Entries from the stored index are added to the dictionary that already holds the
            // default entry.
            XmlHelper.XmlToDictionary(xml, playlistItems);

            return playlistItems;
        }

        /// <summary>
        /// Adds the default entry and overwrites the default playlist's settings file with the
        /// supplied defaults. Dictionary.Add throws if the default key is already present, so the
        /// dictionary passed in must not contain it.
        /// </summary>
        public static void SaveDefaults(Dictionary<string, object> playlistItems, Dictionary<string, object> defaultSettings)
        {
            string defaultKey = ApplicationContext.AppSettings.ToString("PlaylistDefaultKey");

            playlistItems.Add(defaultKey, "Default");
            string xml = XmlHelper.DictionaryToXml(defaultSettings);
            FileManager.Save(typeof(PlaylistSetting), new Guid(defaultKey), xml);
        }

        /// <summary>
        /// A null or empty name skips creating a playlist and only rewrites the index. Otherwise a
        /// new Guid becomes both the index key and the settings file name, so each call creates a
        /// new playlist rather than updating an existing one. The caller's dictionary is changed in
        /// place, and a separate copy is returned.
        /// </summary>
        public static Dictionary<string, object> Save(System.IO.IsolatedStorage.IsolatedStorageSettings settings, Dictionary<string, object> playlistItems, string name)
        {
            if(!string.IsNullOrEmpty(name))
            {
                Guid guidKey = Guid.NewGuid();

                playlistItems.Add(guidKey.ToString(), name);
                string settingsXml = XmlHelper.DictionaryToXml(settings);
                FileManager.Save(typeof(PlaylistSetting), guidKey, settingsXml);
            }

            string xml = XmlHelper.DictionaryToXml(playlistItems);
            var key = new Guid(ApplicationContext.AppSettings.ToString("PlaylistStorageKey"));
            FileManager.Save(typeof(PlaylistItems), key, xml);

            return new Dictionary<string, object>(playlistItems);
        }

        /// <summary>
        /// Works on a copy, so the caller's dictionary keeps the key. The index is rewritten before
        /// the settings file is deleted. If key is not a Guid, the index has already been saved
        /// when the parse throws, and FileManager.Delete throws InvalidOperationException when the
        /// storage folders are missing.
        /// </summary>
        public static Dictionary<string, object> Delete(Dictionary<string, object> playlistItems, string key)
        {
            Dictionary<string, object> items = new Dictionary<string, object>(playlistItems);
            items.Remove(key);
            string xml = XmlHelper.DictionaryToXml(items);
            var pkey = new Guid(ApplicationContext.AppSettings.ToString("PlaylistStorageKey"));
            FileManager.Save(typeof(PlaylistItems), pkey, xml);

            FileManager.Delete(typeof(PlaylistSetting), new Guid(key));
            return new Dictionary<string, object>(items);
        }

        public static void SaveSelectedItem(KeyValuePair<string, object> item)
        {
            var key = new Guid(ApplicationContext.AppSettings.ToString("PlaylistSelectedKey"));
            string xml = XmlHelper.CreateItemXml(item);
            FileManager.Save(typeof(PlaylistSelectedItem), key, xml);
        }

        /// <summary>
        /// Returns a default pair with a null key when nothing has been selected yet.
        /// </summary>
        public static KeyValuePair<string, object> GetSelectedItem()
        {
            var key = new Guid(ApplicationContext.AppSettings.ToString("PlaylistSelectedKey"));
            string xml = FileManager.GetFile<PlaylistSelectedItem>(key);

            if (string.IsNullOrEmpty(xml))
            {
                return new KeyValuePair<string, object>();
            }

            var item = XmlHelper.XmlToKeyValuePair(xml);
            return item;
        }

        /// <summary>
        /// Any exception, such as a key that is not a Guid or a missing settings file, is swallowed
        /// and gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, object> GetSettings(string key)
        {
            Dictionary<string, object> playlistSettings = new Dictionary<string, object>();
            string xml = EMPTY_XML;

            try
            {
                xml = FileManager.GetFile<PlaylistSetting>(new Guid(key));
                XmlHelper.XmlToDictionary(xml, playlistSettings);
            }
            catch (Exception)
            {
            }

            return playlistSettings;
        }
    }
}
