using System.Collections.Generic;

namespace Toolkit
{
    /// <summary>
    /// One entry of a RecordTable: its index (Id), a name, the value as text, flag bits and named
    /// attributes. Every typed value is kept as text and parsed when read.
    /// </summary>
    public class Record
    {
        public int Id;
        public string Name = "";
        public string Value = "";
        public int Flags = 0;
        public SortedList<string, string> Attributes = new SortedList<string, string>();

        public Record(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public double GetDouble()
        {
            return ValueConverter.ParseDouble(Value);
        }

        /// <summary>
        /// A missing key gives an empty string.
        /// </summary>
        public string GetAttribute(string key)
        {
            lock (Attributes)
            {
                if (Attributes.ContainsKey(key))
                {
                    return Attributes[key];
                }
                return "";
            }
        }

        /// <summary>
        /// id|name|value, the form the record lines of the remote service carry.
        /// </summary>
        public override string ToString()
        {
            return Id + "|" + Name + "|" + Value;
        }
    }
}
