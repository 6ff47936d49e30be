/*
 * Checks how ApplicationContext.AppSettings turns the configuration's text into typed values, and
 * the fixed results it gives for an empty or null key, for text that does not parse, and for a key
 * that is absent.
 */
using System.Collections.Generic;
using ObreNo.Common;
using ObreNo.Common.Data;
using Xunit;

namespace ObreNo.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void ConfigXmlValuesAreReadThroughAppSettings()
        {
            var settings = ApplicationContext.AppSettings;

            Assert.Equal(120, settings.ToInt("TempoDefault"));
            Assert.Equal(208d, settings.ToDouble("TempoDialMaxValue"));
            Assert.Equal(100f, settings.ToFloat("VolumeLevel"));
            Assert.True(settings.ToBoolean("PlayAccentBeat"));
            Assert.Equal(WaveType.Triangle, settings.ToWaveType("OscillatorDefault"));
            Assert.Equal("support@example.com", settings.ToString("SupportAddress"));
        }

        [Fact]
        public void EmptyKeysUnparsableTextAndMissingKeysFollowTheRules()
        {
            var settings = ApplicationContext.AppSettings;

            // An empty or null key gives -1 from the numeric readers, false from ToBoolean and an
            // empty string from ToString.
            Assert.Equal(-1, settings.ToInt(""));
            Assert.Equal(-1d, settings.ToDouble(null));
            Assert.Equal(-1f, settings.ToFloat(""));
            Assert.False(settings.ToBoolean(""));
            Assert.Equal(string.Empty, settings.ToString(""));

            // SupportAddress holds text that is not a number, and it reads as 0 or false rather
            // than throwing.
            Assert.Equal(0, settings.ToInt("SupportAddress"));
            Assert.Equal(0d, settings.ToDouble("SupportAddress"));
            Assert.False(settings.ToBoolean("SupportAddress"));

            // A missing key throws from the typed readers, but ToString answers null for it.
            Assert.Throws<KeyNotFoundException>(() => settings.ToInt("NoSuchKey"));
            Assert.Throws<KeyNotFoundException>(() => settings.ToWaveType("NoSuchKey"));
            Assert.Null(settings.ToString("NoSuchKey"));
        }
    }
}
