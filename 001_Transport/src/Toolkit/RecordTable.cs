using System;
using System.Collections.Generic;

namespace Toolkit
{
    /// <summary>
    /// The records of a RemoteSession, indexed from 0. Setting a value at an index creates the
    /// records up to it; only a negative index is refused. The table itself is the lock.
    /// </summary>
    public class RecordTable
    {
        private List<Record> records = new List<Record>();

        public List<Record> GetRecords()
        {
            return records;
        }

        public Record GetRecord(int index)
        {
            lock (records)
            {
                if (index >= 0 && index < records.Count)
                {
                    return records[index];
                }
                return null;
            }
        }

        private Record Ensure(int index)
        {
            while (records.Count <= index)
            {
                records.Add(new Record(records.Count, ""));
            }
            return records[index];
        }

        /// <summary>
        /// Returns the record at index, creating it; a non-empty name replaces the record's name.
        /// </summary>
        public Record EnsureRecord(int index, string name)
        {
            lock (records)
            {
                Record record = Ensure(index);
                if (name.Length > 0)
                {
                    record.Name = name;
                }
                return record;
            }
        }

        /// <summary>
        /// Puts a fresh, empty record at index: value, name, flags and attributes are gone.
        /// </summary>
        public void EnsureRecords(int index)
        {
            lock (records)
            {
                Ensure(index);
                records[index] = new Record(index, "");
            }
        }

        private bool SetValue(int index, string value)
        {
            if (index < 0)
            {
                return false;
            }
            lock (records)
            {
                Ensure(index).Value = value;
                return true;
            }
        }

        public bool SetText(int index, string value)
        {
            return SetValue(index, value);
        }

        public bool SetInt(int index, int value)
        {
            return SetValue(index, value.ToString());
        }

        public bool SetLong(int index, long value)
        {
            return SetValue(index, value.ToString());
        }

        public bool SetDouble(int index, double value)
        {
            return SetValue(index, ValueConverter.DoubleToStringDot(value));
        }

        public bool SetDate(int index, DateTime value)
        {
            return SetValue(index, ValueConverter.DateTimeToStringVariantD(value));
        }

        public bool[] SetDoubles(int[] indexes, double[] values)
        {
            bool[] done = new bool[indexes.Length];
            for (int x = 0; x < indexes.Length; x++)
            {
                done[x] = SetDouble(indexes[x], values[x]);
            }
            return done;
        }

        public string GetText(int index)
        {
            Record record = GetRecord(index);
            return record == null ? "" : record.Value;
        }

        public int GetInt(int index)
        {
            return ValueConverter.ParseInt(GetText(index));
        }

        public long GetLong(int index)
        {
            return ValueConverter.ParseLong(GetText(index));
        }

        public double GetDouble(int index)
        {
            return ValueConverter.ParseDouble(GetText(index));
        }

        public string GetAttribute(int index, string key)
        {
            Record record = GetRecord(index);
            return record == null ? "" : record.GetAttribute(key);
        }

        public bool SetAttribute(int index, string key, string value)
        {
            if (index < 0)
            {
                return false;
            }
            Record record = EnsureRecord(index, "");
            lock (record.Attributes)
            {
                record.Attributes[key] = value;
            }
            return true;
        }

        /// <summary>
        /// Reads "key=value" pairs separated by ';' into the record's attributes; true when at
        /// least one pair was read.
        /// </summary>
        public bool ParseAttributes(int index, string text)
        {
            bool any = false;
            foreach (string pair in text.Split(';'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                {
                    any = SetAttribute(index, pair.Substring(0, equals).Trim(), pair.Substring(equals + 1).Trim()) || any;
                }
            }
            return any;
        }

        public bool RemoveAttribute(int index, string key)
        {
            Record record = GetRecord(index);
            if (record == null)
            {
                return false;
            }
            lock (record.Attributes)
            {
                return record.Attributes.Remove(key);
            }
        }

        /// <summary>
        /// flag is a bit mask: value true sets its bits, false clears them.
        /// </summary>
        public void SetFlag(int index, int flag, bool value)
        {
            if (index < 0)
            {
                return;
            }
            lock (records)
            {
                Record record = Ensure(index);
                record.Flags = value ? record.Flags | flag : record.Flags & ~flag;
            }
        }

        public bool HasFlag(int index, int flag)
        {
            Record record = GetRecord(index);
            return record != null && (record.Flags & flag) != 0;
        }

        /// <summary>
        /// Sets one value from a record line of the remote service, cmd|index|value:
        /// FTPSD1 text, FTPFI1 integer, FTPDD1 number, FTPFD1 date. Returns the confirmation line
        /// for the client, or an empty string when nothing was set.
        /// </summary>
        public string ApplyRecordLine(string[] parts)
        {
            if (parts.Length < 3)
            {
                return "";
            }
            int index = ValueConverter.ParseInt(parts[1]);
            string value = parts[2];
            switch (parts[0])
            {
                case "FTPSD1":
                    return SetText(index, value) ? "SUCCESSN0:" + index + ":" + value + ":" : "";
                case "FTPFI1":
                    int number = ValueConverter.ParseInt(value);
                    return SetInt(index, number) ? "SUCCESSL0:" + index + ":" + number + ":" : "";
                case "FTPDD1":
                    double real = ValueConverter.ParseDouble(value);
                    return SetDouble(index, real) ? "SUCCESSD0:" + index + ":" + ValueConverter.DoubleToStringDot(real) + ":" : "";
                case "FTPFD1":
                    DateTime date = ValueConverter.ParseDateTimeFlexible(value);
                    return SetDate(index, date) ? "SUCCESSDATE1:" + index + ":" + ValueConverter.DateTimeToStringVariantD(date) + ":" : "";
            }
            return "";
        }

        /// <summary>
        /// "sr=", one id|name|value line per record, then "EOF", each line ended by CR LF.
        /// </summary>
        public string Serialize()
        {
            lock (records)
            {
                System.Text.StringBuilder text = new System.Text.StringBuilder("sr=\r\n");
                foreach (Record record in records)
                {
                    text.Append(record).Append("\r\n");
                }
                return text.Append("EOF\r\n").ToString();
            }
        }
    }
}
