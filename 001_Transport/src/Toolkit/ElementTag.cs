using System.Collections.Generic;
using App.Text;

namespace Toolkit
{
    // Tag name with its attributes
    public class ElementTag
    {
        private string tagName;
        /// <summary>
        /// Names and values sit at matching positions in two lists. The order of Attr calls is the
        /// output order, and a repeated name is written twice.
        /// </summary>
        private System.Collections.Generic.List<string> attributeNames = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> attributeValues = new System.Collections.Generic.List<string>();
        
		public ElementTag(string name)
		{
			tagName = name;
		}

        // Joins the tag name with its attribute names and values
		public override string ToString()
		{
			string text = tagName;  
			for (int index = 0; index < attributeNames.Count; index++)
			{
				// Names and values are written exactly as given, with no escaping.
				text = text + StringTable.LookupString15() + attributeNames[index] + StringTable.GetString597() + (string)attributeValues[index] + StringTable.GetString592();
			}
			return text;
		}

        // Adds an attribute with its value
		public ElementTag Attr(string name, string value)
		{
			attributeNames.Add(name);
			attributeValues.Add(value);
			return this;
		}

        // Adds an attribute with a number as its value
		public ElementTag Attr(string name, int value)
		{
			attributeNames.Add(name);
			var text = value.ToString() ?? StringTable.LookupString2();
			attributeValues.Add(text);
			return this;
		}
	}
}
