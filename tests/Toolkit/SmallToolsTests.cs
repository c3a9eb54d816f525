using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Toolkit;
using Xunit;
using ToolkitAssert = Toolkit.Assert;

namespace Tests.Toolkit
{
    public class SmallToolsTests
    {
        // The grammar of the colour codes the log window renders.
        private static int[] Codes(string sequence)
        {
            Match m = Regex.Match(sequence, "^\\x1b\\[([0-9;]*)m$");
            Assert.True(m.Success);
            return m.Groups[1].Value.Split(';').Select(int.Parse).ToArray();
        }

        [Fact]
        public void AnsiCodesGiveTheColourAndResetSequencesTheLogWindowRenders()
        {
            Assert.Equal(new[] { AnsiCodes.Red }, Codes(AnsiCodes.Foreground256(AnsiCodes.Red)));
            Assert.Equal(new[] { AnsiCodes.Reset }, Codes(AnsiCodes.ResetSequence()));
            Assert.Equal(new[] { AnsiCodes.Bold }, Codes(string.Format(AnsiCodes.AttributeSequence(), AnsiCodes.Bold)));
            Assert.Equal(new[] { 38, 2, 10, 20, 30 }, Codes(AnsiCodes.TrueColorForeground(10, 20, 30)));
        }

        [Fact]
        public void TimeZoneHelperShiftsBetweenZonesAndConvertsUnixTime()
        {
            var time = new DateTime(2021, 1, 15, 12, 0, 0);
            Assert.Equal(TimeSpan.FromHours(-9), TimeZoneHelper.ShiftToZone(time, "Asia/Tokyo") - TimeZoneHelper.ShiftToZone(time, "Europe/London"));
            Assert.Equal(TimeSpan.FromHours(-5.5), TimeZoneHelper.ShiftToZone(time, "Asia/Kolkata") - TimeZoneHelper.ShiftToZone(time, "Europe/London"));
            Assert.Equal(5.5, TimeZoneHelper.GetZoneOffsetHours("Asia/Kolkata"));
            Assert.Equal(1610712000L, TimeZoneHelper.ToUnixTime(DateTime.SpecifyKind(time, DateTimeKind.Utc)));
            Assert.Equal(time, TimeZoneHelper.FromUnixTime(1610712000L));
        }

        [Fact]
        public void DelimitedTextSortsAndFiltersRowsByAColumn()
        {
            string[] rows = { "b|2|x", "c|3|y", "a|1|x" };
            Assert.Equal(new[] { "a|1|x", "b|2|x", "c|3|y" }, DelimitedText.SortRowsByColumn(rows, 0));
            Assert.Equal(new[] { "b|2|x", "a|1|x" }, DelimitedText.FilterRowsByColumn(rows, 2, "x"));
        }

        [Fact]
        public void AssertThrowsOnAFailedComparison()
        {
            var e = Assert.Throws<Exception>(() => ToolkitAssert.AssertEqual("count", 1, 2));
            Assert.Contains("count", e.Message);
            Assert.Throws<Exception>(() => ToolkitAssert.AssertGreater("level", 3, 3));
        }
    }

    [Collection("Logger")]
    public class VocabularyTableTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "vocabulary_" + Guid.NewGuid().ToString("N"));

        public VocabularyTableTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void LoadsTranslatesAndAppendsANewWord()
        {
            string type = Path.Combine(dir, "units");
            VocabularyTable.Translate(type, "volt");
            string file = Directory.GetFiles(dir).Single();
            File.AppendAllText(file, "ampere = A=1\r\nno separator here\r\n");

            VocabularyTable.LoadFile(type);
            Assert.Equal("A=1", VocabularyTable.Translate(type, "ampere"));
            Assert.Equal("ohm", VocabularyTable.Translate(type, "ohm"));

            VocabularyTable.LoadFile(type);
            Assert.Equal(new[] { "ampere", "ohm", "volt" }, VocabularyTable.Tables[type].Keys.Cast<string>().OrderBy(k => k));
            Assert.Equal("ohm", VocabularyTable.Translate(type, "ohm"));
        }
    }
}
