/*
 * Tests preset and settings persistence on the shared AudioViewModel and on AppSettingValues.
 * PlaylistManager holds the presets. Save stores the current settings under a name and returns the
 * key-to-name list, Load rebuilds that list with a Default entry, GetSettings returns a preset's
 * values for ChangeSettings, and Delete removes a preset. The selected preset and selected
 * oscillator are saved and read back separately, and AppSettingValues is checked for its config
 * defaults and for parsing string values.
 */
using System.Collections.Generic;
using System.Linq;
using ObreNo.Common;
using ObreNo.Common.Data;
using ObreNo.MetronomeEngine;
using Xunit;

namespace ObreNo.Tests
{
    public class PresetTests
    {
        private readonly AudioViewModel m_model;

        public PresetTests()
        {
            IsolatedStore.Clear();
            m_model = AudioViewModel.Instance;
            m_model.Pause();
        }

        private Dictionary<string, object> Load()
        {
            // Load is given the config defaults, and the default-preset test takes the first key
            // of the result as the Default entry.
            return PlaylistManager.Load(m_model.SettingValues.GetDefaults());
        }

        private string Save(string name)
        {
            var items = PlaylistManager.Save(m_model.SettingValues.CurrentSettings, Load(), name);
            // Save hands back the whole list, so the new preset's key is found by its name. Single
            // fails if two entries share that name.
            return items.Single(kv => (string)kv.Value == name).Key;
        }

        [Fact]
        public void APresetIsSavedListedAppliedAndDeleted()
        {
            m_model.Tempo = 150;
            m_model.BeatsPerMeasure = 3;
            m_model.Subdivisions = 2;
            m_model.Oscillator = WaveType.Sine;
            string key = Save("Waltz");

            var items = Load();
            // The Default entry sits under a key read from the app settings, not under a generated
            // one.
            Assert.Equal("Default", items[ApplicationContext.AppSettings.ToString("PlaylistDefaultKey")]);
            Assert.Equal("Waltz", items[key]);

            m_model.Tempo = 90;
            m_model.BeatsPerMeasure = 4;
            m_model.Subdivisions = 1;
            m_model.Oscillator = WaveType.Pulse;
            // All four values are changed first, so the asserts show they came from the preset and
            // not from leftover state.
            m_model.ChangeSettings(PlaylistManager.GetSettings(key));
            Assert.Equal(150, m_model.Tempo);
            Assert.Equal(3, m_model.BeatsPerMeasure);
            Assert.Equal(2, m_model.Subdivisions);
            Assert.Equal(WaveType.Sine, m_model.Oscillator);

            PlaylistManager.Delete(items, key);
            Assert.False(Load().ContainsKey(key));
            // Once the preset is deleted, GetSettings for its key returns an empty collection
            // rather than throwing.
            Assert.Empty(PlaylistManager.GetSettings(key));
        }

        [Fact]
        public void TheDefaultPresetAppliesTheConfigDefaults()
        {
            m_model.Tempo = 90;
            // The first key of a fresh list is the Default entry, which restores 120, 4 and 1.
            m_model.ChangeSettings(PlaylistManager.GetSettings(Load().Keys.First()));

            Assert.Equal(120, m_model.Tempo);
            Assert.Equal(4, m_model.BeatsPerMeasure);
            Assert.Equal(1, m_model.Subdivisions);
        }

        [Fact]
        public void ANameWithMarkupCharactersSurvivesASaveAndALoad()
        {
            const string name = "Rock & Roll <\"live\">";
            string key = Save(name);

            Assert.Equal(name, Load()[key]);
            // Loading a second time shows the name is not altered by a further read.
            Assert.Equal(name, Load()[key]);
        }

        [Fact]
        public void TheSelectedPresetAndTheSelectedSoundComeBack()
        {
            // With a cleared store nothing has been selected, so both calls return a pair with a
            // null key.
            Assert.Null(PlaylistManager.GetSelectedItem().Key);
            Assert.Null(SettingsManager.GetSelectedOscillator().Key);

            string key = Save("Fast");
            PlaylistManager.SaveSelectedItem(new KeyValuePair<string, object>(key, "Fast"));
            var sounds = SettingsManager.Load();
            var square = sounds.Single(kv => (string)kv.Value == "Square");
            SettingsManager.SaveSelectedOscillator(square);

            Assert.Equal(new KeyValuePair<string, object>(key, "Fast"), PlaylistManager.GetSelectedItem());
            Assert.Equal(square, SettingsManager.GetSelectedOscillator());
            // The oscillator list holds these five names in this order, each under its own key.
            Assert.Equal(new[] { "Triangle", "Pulse", "Square", "Sine", "Sawtooth" }, sounds.Values);
            Assert.Equal(5, sounds.Keys.Distinct().Count());
        }
    }

    public class AppSettingValuesTests
    {
        public AppSettingValuesTests()
        {
            IsolatedStore.Clear();
        }

        [Fact]
        public void DefaultsComeFromTheConfig()
        {
            var values = new AppSettingValues();

            Assert.True(values.PlayAccentBeatValue);
            Assert.Equal(100f, values.VolumeValue);
            Assert.False(values.IsRunningValue);
            Assert.Equal(120d, values.TempoValue);
            Assert.Equal(4, values.BeatsPerMeasureValue);
            Assert.Equal(1, values.SubdivisionsValue);
            Assert.Equal(WaveType.Triangle, values.OscillatorValue);
            Assert.Equal("1", values.BeatIndicatorValue);
            // GetDefaults holds the config values as strings, so tempo comes back as the text 120.
            Assert.Equal("120", values.GetDefaults()["TempoValue"]);
        }

        [Fact]
        public void ChangeSettingsParsesItsStringsAndSaves()
        {
            // The values arrive as strings, the oscillator name in lower case. The unknown key is
            // dropped rather than stored.
            new AppSettingValues().ChangeSettings(new Dictionary<string, object>
            {
                { "TempoValue", "96" },
                { "PlayAccentBeatValue", "False" },
                { "VolumeValue", "55" },
                { "SubdivisionsValue", "3" },
                { "OscillatorValue", "sawtooth" },
                { "BeatIndicatorValue", "2" },
                { "NoSuchValue", "x" }
            });

            // A second instance reads what the first one stored, which shows ChangeSettings also
            // saves.
            var values = new AppSettingValues();
            Assert.Equal(96d, values.TempoValue);
            Assert.False(values.PlayAccentBeatValue);
            Assert.Equal(55f, values.VolumeValue);
            Assert.Equal(3, values.SubdivisionsValue);
            Assert.Equal(WaveType.Sawtooth, values.OscillatorValue);
            Assert.Equal("2", values.BeatIndicatorValue);
            Assert.False(values.CurrentSettings.Contains("NoSuchValue"));
        }
    }
}
