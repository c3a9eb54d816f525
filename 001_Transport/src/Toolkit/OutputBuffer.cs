/*
 * Builds an indented tag document in memory as one string that starts with a fixed opening text
 * and grows with every call; ToString returns it as it stands. A level counter is raised by two
 * after each opened tag and lowered by two before each closing tag, so matching open and close
 * lines get the same indent.
 */
using App.Text;

namespace Toolkit
{
    // Text buffer that collects indented tags
    public class OutputBuffer 
	{
		public OutputBuffer()
		{
			content = StringTable.StringEntry1337();
		}

        public void AppendLine(string name)
		{
			var index = 0;
			while (index < level)
			{
				content += StringTable.LookupString15(); index++;
			}
			level += 2;
			content = content + StringTable.StringEntry1323() + name + StringTable.StringEntry1335();
		}

		public void AppendLine(ElementTag tag)
		{
			var index = 0;
			while (index < level)
			{
				content += StringTable.LookupString15(); index++;
			}
			level += 2;
			content = content + StringTable.StringEntry1323() + tag.ToString() + StringTable.StringEntry1335();
		}

		// Self-closing tag
		public void CloseElement(ElementTag tag)
		{
			var index = 0;
			while (index < level)
			{
				content += StringTable.LookupString15(); index++;
			}
			content = content + StringTable.StringEntry1323() + tag.ToString() + StringTable.StringEntry1336();
		}

		public void CloseLine(string name)
		{
			var index = 0;
			// Lowered before indenting so the closing line matches its opening line; a close
			// without an open leaves the level negative and the line unindented.
			level -= 2;
			while (index < level)
			{
				content += StringTable.LookupString15(); index++;
			}
			content = content + StringTable.GetCachedString707() + name + StringTable.StringEntry1335();
		}

		public void AppendAttributeLine(string name, string value)
		{
			var index = 0;
			while (index < level)
			{
				content += StringTable.LookupString15(); index++;
			}
			// The value is inserted unchanged, and the level stays the same because the element
			// opens and closes on this one line.
			content = content + StringTable.StringEntry1323() + name + StringTable.StringEntry1324() + value + StringTable.GetCachedString707() + name + StringTable.StringEntry1335();
		}

		public void AppendRaw(string text)
		{
			var index = 0;
			while (index < level)
			{
				content += StringTable.LookupString15(); index++;
			}
			content = content + text + StringTable.LookupString37();
		}

		/// <summary>
		/// Produces exactly the same output as AppendRaw.
		/// </summary>
		public void AppendRaw2(string text)
		{
			var index = 0;
			while (index < level)
			{
				content += StringTable.LookupString15(); index++;
			}
			content = content + text + StringTable.LookupString37();
		}

		public override string ToString()
		{
			return content;
		}

        // Indentation level
        private int level;
        // Content of the document
        private string content;
	}
}
