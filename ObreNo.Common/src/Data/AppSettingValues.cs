/*
 * Keeps the program's user settings in the application's isolated storage, falling back to
 * defaults from the Config.xml dictionary. Each typed property reads its storage key through
 * GetValueOrDefault and writes through AddOrUpdateValue, saving the store at once whenever a
 * change is reported. GetDefaults and ChangeSettings use the same key names with values as text,
 * so the dictionary from GetDefaults can be handed to ChangeSettings to restore the defaults. The
 * defaults are read in field initializers, so constructing an instance first triggers the
 * Config.xml load in ApplicationContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.IsolatedStorage;

namespace ObreNo.Common.Data
{
    /// <summary>
    /// Provides a simple wrapper and extension methods for IsolatedSettingsDictionary,
    /// making it easier to save and retrieve application settings from the IsolatedStorage.
    /// Also contains a method that returns the default values of all the application settings.
    /// </summary>
    public class AppSettingValues
    {
        #region Fields
        /// <summary>
        /// These names serve both as isolated storage keys and as the keys of the GetDefaults and
        /// ChangeSettings dictionaries. Being const lets them act as switch case labels.
        /// </summary>
        private const string PlayAccentBeatValueKeyName = "PlayAccentBeatValue";
        private const string VolumeValueKeyName = "VolumeValue";
        private const string IsRunningValueKeyName = "IsRunningValue";
        private const string TempoValueKeyName = "TempoValue";
        private const string IsShakeEnabledKeyName = "IsShakeEnabledValue";
        private const string BeatsPerMeasureKeyName = "BeatsPerMeasureValue";
        private const string BeatNoteKeyName = "BeatNoteValue";
        private const string SubdivisionsKeyName = "SubdivisionsValue";
        private const string IsDisplayAlwaysEnabledKeyName = "IsDisplayAlwaysEnabledValue";
        private const string OscillatorValueKeyName = "OscillatorValue";
        private const string BeatIndicatorValueKeyName = "BeatIndicatorValue";

        /// <summary>
        /// Exposes the underlying store; writing through it skips the save that the typed setters
        /// perform.
        /// </summary>
        public IsolatedStorageSettings CurrentSettings
        {
            get { return this.m_currentSettings; }
        }
        private IsolatedStorageSettings m_currentSettings;
        #endregion

        #region Default Values
        /// <summary>
        /// Config names differ from storage keys, e.g. "TempoDefault" feeds TempoValue.
        /// ConfigurationDictionary's indexer throws for an absent name, so every name here except
        /// BeatIndicator, which is read with TryGetValue, must be present in Config.xml or
        /// construction fails.
        /// </summary>
        private bool PlayAccentBeatValueDefault = Common.ApplicationContext.AppSettings.ToBoolean("PlayAccentBeat");
        private float VolumeValueDefault = Common.ApplicationContext.AppSettings.ToFloat("VolumeLevel");
        private bool IsRunningValueDefault = Common.ApplicationContext.AppSettings.ToBoolean("IsRunning");
        private double TempoValueDefault = Common.ApplicationContext.AppSettings.ToDouble("TempoDefault");
        private bool IsShakeEnabledValueDefault = Common.ApplicationContext.AppSettings.ToBoolean("IsShakeEnabled");
        private int BeatsPerMeasureValueDefault = Common.ApplicationContext.AppSettings.ToInt("BeatsPerMeasure");
        private int BeatNoteValueDefault = Common.ApplicationContext.AppSettings.ToInt("BeatNote");
        private int SubdivisionsValueDefault = Common.ApplicationContext.AppSettings.ToInt("Subdivisions");
        private bool IsDisplayAlwaysEnabledValueDefault = Common.ApplicationContext.AppSettings.ToBoolean("IsDisplayAlwaysEnabled");
        private WaveType OscillatorValueDefault = Common.ApplicationContext.AppSettings.ToWaveType("OscillatorDefault");
        private string BeatIndicatorValueDefault = Common.ApplicationContext.AppSettings.ToString("BeatIndicator");
        #endregion

        #region Constructor
        public AppSettingValues()
        {
            // ApplicationSettings is the single per-application store, so every instance of this
            // class reads and writes the same data.
            m_currentSettings = IsolatedStorageSettings.ApplicationSettings;
        }
        #endregion

        #region Function Members
        public Dictionary<string, object> GetDefaults()
        {
            // Each value is turned into text with the current culture, e.g. a tempo of 120.5
            // becomes "120.5" and the wave type becomes its enum member name. ChangeSettings also
            // works on text, since it calls ToString on each value before parsing.
            var defaults = new Dictionary<string, object>();
            defaults.Add(PlayAccentBeatValueKeyName, PlayAccentBeatValueDefault.ToString());
            defaults.Add(VolumeValueKeyName, VolumeValueDefault.ToString());
            defaults.Add(IsRunningValueKeyName, IsRunningValueDefault.ToString());
            defaults.Add(TempoValueKeyName, TempoValueDefault.ToString());
            defaults.Add(IsShakeEnabledKeyName, IsShakeEnabledValueDefault.ToString());
            defaults.Add(BeatsPerMeasureKeyName, BeatsPerMeasureValueDefault.ToString());
            defaults.Add(BeatNoteKeyName, BeatNoteValueDefault.ToString());
            defaults.Add(SubdivisionsKeyName, SubdivisionsValueDefault.ToString());
            defaults.Add(IsDisplayAlwaysEnabledKeyName, IsDisplayAlwaysEnabledValueDefault.ToString());
            defaults.Add(OscillatorValueKeyName, OscillatorValueDefault.ToString());
            defaults.Add(BeatIndicatorValueKeyName, BeatIndicatorValueDefault.ToString());

            return defaults;
        }

        public void ChangeSettings(Dictionary<string, object> values)
        {
            // Keys outside the switch are ignored. Each matched key goes through its property
            // setter, so every reported change saves the store separately. Values must be non-null
            // because ToString is called on each.
            foreach (var kv in values)
            {
                switch (kv.Key)
                {
                    case PlayAccentBeatValueKeyName:
                        PlayAccentBeatValue = Util.BooleanParse(kv.Value.ToString());
                        break;
                    case VolumeValueKeyName:
                        VolumeValue = Util.FloatParse(kv.Value.ToString());
                        break;
                    case IsRunningValueKeyName:
                        IsRunningValue = Util.BooleanParse(kv.Value.ToString());
                        break;
                    case TempoValueKeyName:
                        TempoValue = Util.DoubleParse(kv.Value.ToString());
                        break;
                    case IsShakeEnabledKeyName:
                        IsShakeEnabledValue = Util.BooleanParse(kv.Value.ToString());
                        break;
                    case BeatsPerMeasureKeyName:
                        BeatsPerMeasureValue = Util.IntParse(kv.Value.ToString());
                        break;
                    case BeatNoteKeyName:
                        BeatNoteValue = Util.IntParse(kv.Value.ToString());
                        break;
                    case SubdivisionsKeyName:
                        SubdivisionsValue = Util.IntParse(kv.Value.ToString());
                        break;
                    case IsDisplayAlwaysEnabledKeyName:
                        IsDisplayAlwaysEnabledValue = Util.BooleanParse(kv.Value.ToString());
                        break;
                    case OscillatorValueKeyName:
                        OscillatorValue = Util.WaveTypeParse(kv.Value.ToString());
                        break;
                    case BeatIndicatorValueKeyName:
                        BeatIndicatorValue = kv.Value.ToString();
                        break;
                }
            }
        }


        /// <summary>
        /// Returns true when the key was added or its entry replaced, and false otherwise; the
        /// typed setters save only on true.
        /// </summary>
        public bool AddOrUpdateValue(string Key, object value)
        {
            bool valueChanged = false;

            // If the key exists
            if (m_currentSettings.Contains(Key))
            {
                // If the value has changed
                if (m_currentSettings[Key] != value)
                {
                    // Store the new value
                    m_currentSettings[Key] = value;
                    valueChanged = true;
                }
            }
            // Otherwise create the key.
            else
            {
                m_currentSettings.Add(Key, value);
                valueChanged = true;
            }
            return valueChanged;
        }

        public T GetValueOrDefault<T>(string Key, T defaultValue)
        {
            T value;

            // If the key exists, retrieve the value.
            if (m_currentSettings.Contains(Key))
            {
                // The cast unboxes, so the stored object must be exactly of type T; an int stored
                // under a key and read as double throws InvalidCastException.
                value = (T)m_currentSettings[Key];
            }
            // Otherwise, use the default value.
            else
            {
                value = defaultValue;
            }

            return value;
        }

        public void Save()
        {
            // Writes the whole store to isolated storage, not just the last changed key.
            m_currentSettings.Save();
        }
        #endregion

        #region Setters and Getters
        /// <summary>
        /// Like the properties below, the getter returns the Config.xml default until a value has
        /// been stored, and the setter saves the store only when AddOrUpdateValue reports a change.
        /// </summary>
        public bool PlayAccentBeatValue
        {
            get
            {
                return GetValueOrDefault<bool>(PlayAccentBeatValueKeyName, PlayAccentBeatValueDefault);
            }
            set
            {
                if (AddOrUpdateValue(PlayAccentBeatValueKeyName, value))
                {
                    Save();
                }
            }
        }

        public float VolumeValue
        {
            get
            {
                return GetValueOrDefault<float>(VolumeValueKeyName, VolumeValueDefault);
            }
            set
            {
                if (AddOrUpdateValue(VolumeValueKeyName, value))
                {
                    Save();
                }
            }
        }

        public bool IsRunningValue
        {
            get
            {
                return GetValueOrDefault<bool>(IsRunningValueKeyName, IsRunningValueDefault);
            }
            set
            {
                if (AddOrUpdateValue(IsRunningValueKeyName, value))
                {
                    Save();
                }
            }
        }

        public double TempoValue
        {
            get
            {
                return GetValueOrDefault<double>(TempoValueKeyName, TempoValueDefault);
            }
            set
            {
                if (AddOrUpdateValue(TempoValueKeyName, value))
                {
                    Save();
                }
            }
        }

        public bool IsShakeEnabledValue
        {
            get
            {
                return GetValueOrDefault<bool>(IsShakeEnabledKeyName, IsShakeEnabledValueDefault);
            }
            set
            {
                if (AddOrUpdateValue(IsShakeEnabledKeyName, value))
                {
                    Save();
                }
            }
        }

        public int BeatsPerMeasureValue
        {
            get
            {
                return GetValueOrDefault<int>(BeatsPerMeasureKeyName, BeatsPerMeasureValueDefault);
            }
            set
            {
                if (AddOrUpdateValue(BeatsPerMeasureKeyName, value))
                {
                    Save();
                }
            }
        }

        public int BeatNoteValue
        {
            get
            {
                return GetValueOrDefault<int>(BeatNoteKeyName, BeatNoteValueDefault);
            }
            set
            {
                if (AddOrUpdateValue(BeatNoteKeyName, value))
                {
                    Save();
                }
            }
        }

        public int SubdivisionsValue
        {
            get
            {
                return GetValueOrDefault<int>(SubdivisionsKeyName, SubdivisionsValueDefault);
            }
            set
            {
                if (AddOrUpdateValue(SubdivisionsKeyName, value))
                {
                    Save();
                }
            }
        }

        public bool IsDisplayAlwaysEnabledValue
        {
            get
            {
                return GetValueOrDefault<bool>(IsDisplayAlwaysEnabledKeyName, IsDisplayAlwaysEnabledValueDefault);
            }
            set
            {
                if (AddOrUpdateValue(IsDisplayAlwaysEnabledKeyName, value))
                {
                    Save();
                }
            }
        }

        /// <summary>
        /// Stored as the enum itself, while GetDefaults and ChangeSettings carry it as text that
        /// Util.WaveTypeParse converts back.
        /// </summary>
        public WaveType OscillatorValue
        {
            get
            {
                return GetValueOrDefault<WaveType>(OscillatorValueKeyName, OscillatorValueDefault);
            }
            set
            {
                if (AddOrUpdateValue(OscillatorValueKeyName, value))
                {
                    Save();
                }
            }
        }

        public string BeatIndicatorValue
        {
            get
            {
                return GetValueOrDefault<string>(BeatIndicatorValueKeyName, BeatIndicatorValueDefault);
            }
            set
            {
                if (AddOrUpdateValue(BeatIndicatorValueKeyName, value))
                {
                    Save();
                }
            }
        }
        #endregion
    }
}
