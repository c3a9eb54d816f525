using System;
using System.Collections.Generic;
using System.IO;
using Toolkit;
using Xunit;

namespace Tests.Toolkit
{
    public class MarkupTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "markup_" + Guid.NewGuid().ToString("N"));

        public MarkupTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        // Reads a file with TagParser and lists its events: "+name a=v" for a start, "-name:text" for an end.
        private static List<string> Events(string path)
        {
            var events = new List<string>();
            var parser = new TagParser(path);
            parser.AddElementStarted((s, e) =>
            {
                string line = "+" + parser.Name;
                for (int i = 0; i < parser.attributeNames.Count; i++)
                {
                    string value = parser.attributeValues[i];
                    line += " " + parser.attributeNames[i] + "=" + value.Substring(1, value.Length - 2);
                }
                events.Add(line);
            });
            parser.AddElementEnded((s, e) => events.Add("-" + parser.Name + ":" + parser.Text.Trim()));
            parser.Parse();
            return events;
        }

        private string Save(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void TagParserReadsBackWhatTheThreeWritersWrite()
        {
            const string text = "x < y & \"z\" > w";
            const string attribute = "a<b&\"c\">d";

            var markup = new MarkupWriter();
            markup.WriteDeclaration();
            markup.OpenElement("doc");
            markup.WriteAttribute("title", attribute);
            markup.WriteElement("item", text);
            markup.OpenElement("cell");
            markup.WriteIntAttribute("n", 3);
            markup.WriteText(text);
            markup.CloseElement();
            markup.CloseElement();
            Assert.Equal(new[] { "+doc title=" + attribute, "+item", "-item:" + text, "+cell n=3", "-cell:" + text, "-doc:" },
                Events(Save("markup.xml", markup.ToString())));
            Assert.Contains(">" + MarkupWriter.EscapeText(text) + "</cell>", markup.ToString());

            string filePath = Path.Combine(dir, "file.xml");
            var file = new IndentedFileWriter(filePath);
            file.WriteOpen(new ElementTag("doc").Attr("id", 7));
            file.WriteOpen("item", text);
            file.WriteClose("doc");
            file.Close();
            Assert.Equal(new[] { "+doc id=7", "+item", "-item:" + text, "-doc:" }, Events(filePath));

            var buffer = new OutputBuffer();
            buffer.AppendLine(new ElementTag("doc").Attr("k", "v"));
            buffer.AppendAttributeLine("item", MarkupWriter.EscapeText(text));
            buffer.CloseLine("doc");
            Assert.Equal(new[] { "+doc k=v", "+item", "-item:" + text, "-doc:" }, Events(Save("buffer.xml", buffer.ToString())));
        }

        [Fact]
        public void TreeNodeSavesReloadsAndFindsAValueByPath()
        {
            var tree = new TreeNode("config");
            tree.SetValueCreating("config.port.name", "COM<1> & \"2\"");
            tree.SetValueCreating("config.port.baud", "9600");
            string path = Path.Combine(dir, "tree.xml");
            tree.SaveXmlFile(path);

            TreeNode loaded = TreeNode.FromFile(path);

            Assert.Equal("COM<1> & \"2\"", loaded.GetValue("config.port.name"));
            Assert.Equal("9600", loaded.FindByPath("config.port.baud").Value);
            Assert.Equal("config.port.baud", loaded.FindByPath("config.port.baud").Path);
            Assert.Equal("COM<1> & \"2\"", TreeNode.FromText(tree.ToSerializedString()).GetValue("config.port.name"));
        }

        [Fact]
        public void SiteMapBuilderRegistersTheDottedKeys()
        {
            string source = Save("map.xml", "<doc><item>a</item><item>b</item><box><id>7</id></box></doc>");
            var map = new SiteMapBuilder();
            map.Crawl(source);
            string registered = Path.Combine(dir, "map.ini");
            map.Register(registered);

            var ini = new IniConfig(registered);
            Assert.Equal("a", ini.GetOrAdd(".doc.item", null));
            Assert.Equal("b", ini.GetOrAdd(".doc_1.item", null));
            Assert.Equal("7", ini.GetOrAdd(".doc.box.id", null));
        }
    }
}
