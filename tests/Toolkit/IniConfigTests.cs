using System;
using System.IO;
using Toolkit;
using Xunit;

namespace Tests.Toolkit
{
    public class IniConfigTests
    {
        private static string TempFile(string content)
        {
            string dir = Path.Combine(Path.GetTempPath(), "ini-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "test.ini");
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void LoadReadSetSaveKeepsCommentsAndBlankLinesAndAppendsMissingKey()
        {
            string path = TempFile("; top comment\nloose=1\n[main]\nname=alpha ; inline note\n\n# second comment\ncount=3\n\n[other]\nratio=1,5\n");
            IniConfig ini = new IniConfig(path);
            Assert.Equal(new[] { "loose" }, ini.GetSection("").Keys);
            var sections = ini.GetSectionsWithPrefix("");
            Assert.Equal(new[] { "", "main", "other" }, sections.Keys);
            Assert.Equal(new[] { "loose" }, sections[""].Keys);
            Assert.Equal(new[] { "count", "name" }, sections["main"].Keys);

            Assert.Equal("alpha", ini.GetOrAddInSection("main", "name", "x"));
            Assert.Equal(3, ini.GetOrAddIntInSection("main", "count", 0));
            Assert.Equal(1.5, ini.GetOrAddDoubleInSection("other", "ratio", 0));
            Assert.Equal("fallback", ini.GetOrAddInSection("main", "missing", "fallback"));
            ini.SetValueInSection("main", "name", "beta");
            ini.SetIntInSection("other", "count", 7);
            ini.Save();

            string[] lines = File.ReadAllLines(path);
            Assert.Contains("; top comment", lines);
            Assert.Contains("# second comment", lines);
            Assert.Contains(lines, l => l.Contains("; inline note"));
            Assert.True(Array.FindAll(lines, l => l.Length == 0).Length >= 2);

            IniConfig again = new IniConfig(path);
            Assert.Equal("beta", again.GetOrAddInSection("main", "name", "x"));
            Assert.Equal("fallback", again.GetOrAddInSection("main", "missing", "other"));
            Assert.Equal(7, again.GetOrAddIntInSection("other", "count", 0));
            Assert.Equal(3, again.GetOrAddIntInSection("main", "count", 0));
        }

        [Fact]
        public void ValueWithCommentCharacterAfterSpaceSurvivesSaveAndLoad()
        {
            string path = TempFile("[s]\nk=v\n");
            IniConfig ini = new IniConfig(path);
            ini.SetValueInSection("s", "k", "a ;b #c");
            ini.Save();

            Assert.Equal("a ;b #c", new IniConfig(path).GetOrAddInSection("s", "k", "x"));
        }

        [Fact]
        public void MissingFileIsCreatedAndAddedKeysAreWrittenAtOnce()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ini-" + Guid.NewGuid().ToString("N"), "sub");
            string path = Path.Combine(dir, "new.ini");
            IniConfig ini = new IniConfig(path);
            ini.AddComment("made by test");
            ini.GetOrAddInSection("sec", "port", "502");
            ini.GetOrAddBool("flag", true);

            IniConfig again = new IniConfig(path);
            Assert.Equal("502", again.GetOrAddInSection("sec", "port", "0"));
            Assert.True(again.GetOrAddBool("flag", false));
        }
    }
}
