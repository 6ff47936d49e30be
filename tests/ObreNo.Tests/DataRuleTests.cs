/*
 * Pins down the small data rules of the common code: the parse helpers' fallbacks, XML round trips
 * of key/value dictionaries, FileManager's storage of text by type and Guid, the value converters
 * the views bind to, and how time signature and subdivision items print and sort. xUnit builds a
 * new instance for each test, so every test starts from an empty isolated store, and the notation
 * test changes the shared AudioViewModel and then sets it back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObreNo.Common.Converters;
using ObreNo.Common.Data;
using ObreNo.Controller;
using ObreNo.MetronomeEngine;
using Xunit;

namespace ObreNo.Tests
{
    public class DataRuleTests
    {
        public DataRuleTests()
        {
            // Clearing the store keeps files saved by one test from showing up in
            // FileManager.LoadFiles in another test.
            IsolatedStore.Clear();
        }

        [Fact]
        public void ParseHelpersFallBackAsDocumented()
        {
            Assert.Equal(0, Util.IntParse(""));
            Assert.Equal(0, Util.IntParse("x"));
            // The default applies only to a missing value: null with default 7 gives 7, but
            // unparsable "x" still gives 0.
            Assert.Equal(7, Util.IntParse(null, 7));
            Assert.Equal(0, Util.IntParse("x", 7));
            // Empty or null text gives -1 from FloatParse and DoubleParse, while text that does
            // not parse gives 0.
            Assert.Equal(-1f, Util.FloatParse(""));
            Assert.Equal(0f, Util.FloatParse("x"));
            Assert.Equal(-1d, Util.DoubleParse(null));
            // Only the word parses, so "1" is false.
            Assert.False(Util.BooleanParse("1"));
            Assert.True(Util.BooleanParse("true"));
            // Case is ignored, and an unknown name or null falls back to Triangle.
            Assert.Equal(WaveType.Square, Util.WaveTypeParse("SQUARE"));
            Assert.Equal(WaveType.Triangle, Util.WaveTypeParse("Organ"));
            Assert.Equal(WaveType.Triangle, Util.WaveTypeParse(null));
        }

        [Fact]
        public void XmlRoundTripsKeepKeysAndValues()
        {
            // The keys and values hold characters that XML must escape, and one value is null.
            var values = new Dictionary<string, object> { { "a", "1" }, { "b & c", "<2>" }, { "empty", null } };

            var plain = XmlHelper.XmlToDictionary(XmlHelper.DictionaryToXml(values));
            Assert.Equal("<2>", plain["b & c"]);
            // A null value comes back as an empty string, so it is removed before the formatted
            // round trip is compared whole.
            Assert.Equal("", plain["empty"]);

            values.Remove("empty");
            var formatted = XmlHelper.XmlToDictionary(XmlHelper.DictionaryToXmlFormatted(values));
            Assert.Equal(values, formatted);

            var pair = new KeyValuePair<string, object>("k \"1\"", "v & w");
            Assert.Equal(pair, XmlHelper.XmlToKeyValuePair(XmlHelper.CreateItemXml(pair)));
            // XML with no item gives the default pair, whose Key is null.
            Assert.Null(XmlHelper.XmlToKeyValuePair("<data/>").Key);

            // A parse failure is swallowed.
            Assert.Empty(XmlHelper.XmlToDictionary("<data><add key="));
        }

        [Fact]
        public void FileManagerMissingFoldersAndFiles()
        {
            // A fresh Guid makes sure nothing is stored under this id yet.
            Guid id = Guid.NewGuid();

            // Before anything is saved, a missing file reads as an empty string and the list is
            // empty, but Delete throws.
            Assert.Equal(string.Empty, FileManager.GetFile<PlaylistSetting>(id));
            Assert.Empty(FileManager.LoadFiles<PlaylistSetting>());
            Assert.Throws<InvalidOperationException>(() => FileManager.Delete(typeof(PlaylistSetting), id));

            FileManager.Save(typeof(PlaylistSetting), id, "first");
            // A second save under the same id replaces the first, so only one file is listed.
            FileManager.Save(typeof(PlaylistSetting), id, "second");
            Assert.Equal("second", FileManager.GetFile<PlaylistSetting>(id));
            Assert.Equal(new[] { "second" }, FileManager.LoadFiles<PlaylistSetting>());
            // The same id under another type finds nothing, so each type keeps its own files.
            Assert.Equal(string.Empty, FileManager.GetFile<PlaylistItems>(id));
            // Once this type has a saved file, an unknown id throws instead of giving an empty
            // string.
            Assert.ThrowsAny<Exception>(() => FileManager.GetFile<PlaylistSetting>(Guid.NewGuid()));

            FileManager.Delete(typeof(PlaylistSetting), id);
            Assert.Empty(FileManager.LoadFiles<PlaylistSetting>());
        }

        [Fact]
        public void ConvertersShowWhatTheViewsBind()
        {
            var culture = CultureInfo.InvariantCulture;
            var toSwitch = new BoolToSwitchConverter();
            // Only the string "On" gives "Yes": the bool true and null both give "No".
            Assert.Equal("Yes", toSwitch.Convert("On", null, null, culture));
            Assert.Equal("No", toSwitch.Convert(true, null, null, culture));
            Assert.Equal("No", toSwitch.Convert(null, null, null, culture));
            Assert.Equal(true, toSwitch.ConvertBack("Yes", null, null, culture));

            // 2.6 is rounded to 3, and a value that is not a number passes through unchanged.
            Assert.Equal(3d, new DoubleConverter().Convert(2.6, null, null, culture));
            Assert.Equal("x", new DoubleConverter().Convert("x", null, null, culture));
            // This is the natural log: 100 becomes about 4.605, and LogDisplayConverter turns it
            // back into 100. The ConvertBack check allows six decimal places for rounding.
            Assert.Equal(Math.Log(100), new LogConverter().Convert(100d, null, null, culture));
            Assert.Equal(100d, (double)new LogConverter().ConvertBack(Math.Log(100), null, null, culture), 6);
            Assert.Equal(100d, new LogDisplayConverter().Convert(new LogConverter().Convert(100d, null, null, culture), null, null, culture));
            Assert.Equal(Math.Log(100), new LogDisplayConverter().ConvertBack(100d, null, null, culture));

            var notation = new MusicNotationConverter();
            // Values 1 to 4 map to their notation letters, while 7 and the non-integer 2.5 come
            // back as given.
            Assert.Equal(new object[] { "q", "e", "T", "s", "7", 2.5 },
                new object[] { 1, 2, 3, 4, 7, 2.5 }.Select(v => notation.Convert(v, null, null, culture)));
        }

        [Fact]
        public void MusicNotationMultiConverterInSimpleAndCompoundTime()
        {
            var culture = CultureInfo.InvariantCulture;
            var model = AudioViewModel.Instance;
            var converter = new MusicNotationMultiConverter { DataContext = model };

            model.BeatsPerMeasure = 4;
            model.Subdivisions = 3;
            // With 4 beats and 3 subdivisions, 9 reads as 1 does.
            Assert.Equal(new object[] { "q", "n", "T", "y", "q" },
                new object[] { 1, 2, 3, 4, 9 }.Select(v => converter.Convert(v, null, null, culture)));
            // The string "3" is not read as a number and gives an empty string.
            Assert.Equal(string.Empty, converter.Convert("3", null, null, culture));

            // Six beats makes the signature compound, and then 3, 6, 9 and 12 take the letters and
            // 1 gives "e".
            model.BeatsPerMeasure = 6;
            Assert.True(model.IsCompoundTimeSignature);
            Assert.Equal(new object[] { "e", "N", "T", "y", "e" },
                new object[] { 3, 6, 9, 12, 1 }.Select(v => converter.Convert(v, null, null, culture)));

            // Without the view model as its DataContext, it reads simple time.
            Assert.Equal("n", new MusicNotationMultiConverter().Convert(2, null, null, culture));
            // These put the shared singleton back to 4 beats and 1 subdivision for the tests that
            // follow.
            model.BeatsPerMeasure = 4;
            model.Subdivisions = 1;
        }

        [Fact]
        public void TimeSignatureAndSubdivisionItemsSortAndShow()
        {
            Assert.Equal("6 / 8", new TimeSignatureItem(6, 8).ToString());
            // The copy constructor keeps both numbers, and ToString prints them as "beats / unit".
            Assert.Equal("3 / 4", new TimeSignatureItem(new TimeSignatureItem(3, 4)).ToString());

            var signatures = new List<TimeSignatureItem> { new TimeSignatureItem(12, 8), new TimeSignatureItem(3, 4), new TimeSignatureItem(6, 8) };
            signatures.Sort(new TimeSignatureComparer());
            Assert.Equal(new[] { 3, 6, 12 }, signatures.Select(t => t.BeatsPerMeasure));
            // The comparer looks only at BeatsPerMeasure, so 6/8 and 6/4 compare as equal.
            Assert.Equal(0, new TimeSignatureComparer().Compare(new TimeSignatureItem(6, 8), new TimeSignatureItem(6, 4)));

            var subdivisions = new List<SubdivisionItem> { new SubdivisionItem(4), new SubdivisionItem(1), new SubdivisionItem(2) };
            subdivisions.Sort(new SubdivisionComparer());
            // SubdivisionComparer orders the items by their Subdivisions count.
            Assert.Equal(new[] { 1, 2, 4 }, subdivisions.Select(s => s.Subdivisions));
        }
    }
}
