/*
 * Collects sections from a tagged file. The texts of elements with one name are joined, with a
 * separator, into one string per enclosing element with another name, and the non-empty results
 * are returned in file order. The parser callbacks share the current and sections fields, so
 * ReadSections clears the list first, and a missing file gives an empty array.
 */
using System;
using System.Collections.Generic;
using App.Text;

namespace Toolkit
{
    internal class SectionReader
    {
		public string[] ReadSections(string fileName)
		{
			sections.Clear();
			if (System.IO.File.Exists(fileName))
			{
				var parser = new TagParser(fileName);
				parser.AddElementStarted(OnElementStarted);
				parser.AddElementEnded(OnElementEnded);
				parser.Parse();
			}
			return [.. sections];
		}

        private void OnElementStarted(object sender, System.EventArgs e)
        {
            if (((TagParser)sender).Name == (StringTable.GetCachedString734()))
            {
                current = StringTable.LookupString2();
                return;
            }
        }

        private void OnElementEnded(object sender, System.EventArgs e)
        {
            var parser = (TagParser)sender;
            if (parser.Name == (StringTable.GetCachedString736()))
            {
                // The separator goes only between texts, so a section with a single text holds
                // just that text.
                if (current.Length > 0)
                {
                    current += StringTable.LookupString27();
                }
                current += parser.Text;
                return;
            }
            if (parser.Name == (StringTable.GetCachedString734()))
            {
                if (current.Length > 0)
                {
                    sections.Add(current);
                }
                current = StringTable.LookupString2();
            }
        }
		private string current = StringTable.LookupString2();
		private System.Collections.Generic.List<string> sections = new System.Collections.Generic.List<string>();
	}
}
