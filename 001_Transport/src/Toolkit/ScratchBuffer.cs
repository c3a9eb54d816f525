/*
 * Builds an indented tag document in memory the way OutputBuffer does, but it starts from a
 * different initial text and keeps the indentation loop in the private Indent helper. Opening
 * calls indent and then raise the level by two. CloseLine lowers the level first, so an element's
 * opening and closing lines share one indent. Self-closing, one-line and raw calls keep the level.
 */
using App.Text;

namespace Toolkit
{
    // Text buffer that collects indented tags, starting empty
    public class ScratchBuffer
    {
        // Indentation level
        private int level;
        // Collected text
        private string content;

        public ScratchBuffer()
        {
            content = StringTable.LookupString2();
        }

        public override string ToString()
        {
            return content;
        }

        public void AppendLine(string name)
        {
            Indent();
            level += 2;
            content = content + StringTable.StringEntry1323() + name + StringTable.StringEntry1335();
        }

        public void AppendLine(ElementTag tag)
        {
            Indent();
            level += 2;
            content = content + StringTable.StringEntry1323() + tag.ToString() + StringTable.StringEntry1335();
        }

        // Self-closing tag
        public void CloseElement(ElementTag tag)
        {
            Indent();
            content = content + StringTable.StringEntry1323() + tag.ToString() + StringTable.StringEntry1336();
        }

        public void CloseLine(string name)
        {
            // Must come before Indent: swapping the two would indent the closing line two steps
            // deeper than its opening line.
            level -= 2;
            Indent();
            content = content + StringTable.GetCachedString707() + name + StringTable.StringEntry1335();
        }

        public void AppendAttributeLine(string name, string value)
        {
            Indent();
            content = content + StringTable.StringEntry1323() + name + StringTable.StringEntry1324() + value + StringTable.GetCachedString707() + name + StringTable.StringEntry1335();
        }

        public void AppendRaw(string text)
        {
            Indent();
            content = content + text + StringTable.LookupString37();
        }

        // Adds the indentation of the current level
        private void Indent()
        {
            // Writes one indent string per level unit, so level 4 adds four copies; a negative
            // level adds none.
            var index = 0;
            while (index < level)
            {
                content += StringTable.LookupString15(); index++;
            }
        }
    }
}
