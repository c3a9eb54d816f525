using System;
using System.Collections.Generic;
using App.Text;

namespace Toolkit
{
    // Stores the text of every element of a tagged file under its dotted path
    public class SiteMapBuilder
    {
        // Number of repeated paths found so far
        public int DuplicateCount;
        public IniConfig Store = new IniConfig();
        public string currentPath = StringTable.LookupString2();
        private Stack<string> parentPaths = new Stack<string>();

        public void Crawl(string filePath)
        {
            TagParser parser = new TagParser(filePath);
            currentPath = StringTable.LookupString2();
            parser.AddElementStarted(OnElementStarted);
            parser.AddElementEnded(OnElementEnded);
            parser.Parse();
        }

        private void OnElementStarted(object sender, EventArgs e)
        {
            TagParser parser = (TagParser)sender;
            parentPaths.Push(currentPath);
            // A repeated child path gets the running DuplicateCount inserted before the child
            // name. Only paths stored with text are found, so a repeat of an element with empty
            // text is not numbered.
            if (Store.ContainsKey(currentPath + StringTable.LookupString36() + parser.Name))
            {
                // DuplicateCount is never reset, not even by Crawl, so the numbers keep rising
                // across elements and files.
                DuplicateCount++;
                currentPath = currentPath + StringTable.StringEntry1167() + DuplicateCount.ToString();
            }
            currentPath = currentPath + StringTable.LookupString36() + parser.Name;
        }

        private void OnElementEnded(object sender, EventArgs e)
        {
            TagParser parser = (TagParser)sender;
            if (parser.Text.Length > 0)
            {
                Store.SetValue(currentPath, parser.Text);
            }
            // Returns to the parent path saved at the start, so a count inserted for this element
            // does not stay on the path of its later siblings.
            currentPath = parentPaths.Pop();
        }

        public void Register(string fileName)
        {
            Store.SaveAs(fileName);
        }
    }
}
