/*
 * Writes an indented tag document straight to a file through one StreamWriter. The constructor
 * opens it, replacing any existing file, and Close releases it, so Close must be the last call.
 * All tag writers share the indent counter: opening calls write the current indent and then raise
 * it by two, WriteClose lowers it first, and the other calls keep it as it is. Plain Write and
 * WriteLine add no indent; WriteIndent supplies it without changing the counter.
 */
using System;
using System.Text;
using App.Text;

namespace Toolkit
{
    // Zapisuje odsazené tagy do souboru
    public class IndentedFileWriter 
	{
		// Hlava souboru
		public IndentedFileWriter(string fileName)
		{
            // Přepíše existující soubor
            writer = new System.IO.StreamWriter(fileName, false, System.Text.Encoding.UTF8);
			writer.WriteLine(StringTable.StringEntry1261());
		}

		// Konec souboru
		public void Close()
		{
			writer.Close();
		}

		// Zapíše odsazení
		public void WriteIndent()
		{
			var index = 0;
            while (index < indent)
            {
                writer.Write(StringTable.LookupString15()); index++;
            }
        }

		// Začátek tagu 
		public void WriteOpen(string name)
		{
			var index = 0;
			while (index < indent)
			{
				writer.Write(StringTable.LookupString15()); index++;
			}
			indent += 2;
			writer.WriteLine(StringTable.StringEntry1323() + name + StringTable.StringEntry1324());
		}

		// Zapíše text
		public void Write(string text)
		{
			writer.Write(text);
		}

		public void WriteLine(string text)
		{
			writer.WriteLine(text);
		}

		// Začátek tagu
		public void WriteOpen(ElementTag tag)
		{
            for (int index = 0; index < indent; index++) 
            {
                writer.Write (StringTable.LookupString15()); 
            }
            indent += 2;
			writer.WriteLine(StringTable.StringEntry1323() + tag.ToString() + StringTable.StringEntry1324());
		}

		public void Write(ElementTag tag)
		{
			var index = 0;
			while (index < indent)
			{
				writer.Write(StringTable.LookupString15()); index++;
			}
			writer.WriteLine(StringTable.StringEntry1323() + tag.ToString() + StringTable.StringEntry1268());
		}

		// Konec tagu
		public void WriteClose(string name)
		{
			var index = 0;
			// Lowered before writing so the closing tag lines up with its opening one: after two
			// opens the counter is 4, and closing the inner tag writes two copies, as its opening
			// did. A negative counter writes no indent.
			indent -= 2;
			while (index < indent)
			{
				writer.Write(StringTable.LookupString15()); index++;
			}
			writer.WriteLine(StringTable.GetCachedString707() + name + StringTable.StringEntry1324());
		}

		public static string Escape(string text)
		{
			// Null comes back as null. Each Replace works on the previous result, so their order
			// decides whether text put in by one step is rewritten by a later one.
			if (text != null)
			{
				text = text.Replace(StringTable.GetCachedString747(), StringTable.StringEntry1272());
				text = text.Replace(StringTable.StringEntry1323(), StringTable.StringEntry1273());
				text = text.Replace(StringTable.StringEntry1324(), StringTable.StringEntry1274());
				text = text.Replace(StringTable.GetString592(), StringTable.StringEntry1275());
				text = text.Replace(StringTable.GetString395(), StringTable.StringEntry1276());
			}
			return text;
		}

        //
        // Creates an additional tag
        // Parameters:
        // name: Name of tag
        // value: Tag value
        public void WriteOpen(string name, string value)
		{
            for (int index = 0; index < indent; index++)
            {
                writer.Write(StringTable.LookupString15());
            }
            // The whole element goes on one line with its value escaped, and the indent stays
            // unchanged.
            writer.WriteLine(StringTable.StringEntry1323() + name + StringTable.StringEntry1324() + Escape(value) + StringTable.GetCachedString707() + name + StringTable.StringEntry1324());
		}

        // Zapisovací stream
        private System.IO.StreamWriter writer;
		// Délka prefixu pro odsazování
		private int indent;


	}
}
