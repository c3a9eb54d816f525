/*
 * Holds query parameters in a case-sensitive dictionary, filled from strings such as "?a=1&b=2" or
 * set one by one, and readable by name. Missing names read as the empty string through GetValue
 * and ReadValue, while TryGetValue and TryReadValue also report whether the name was present.
 * ParseQuery adds to the current entries without clearing them, and a repeated name keeps its last
 * value. Save and ToString write every entry without re-encoding it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Web;
using App.Text;

namespace Transport
{
    /// <summary>
    /// Case-sensitive Dictionary.<br />
    /// Removes Case Insensitivity from NameValueCollection.<br />
    /// This is necessary for things like OAUTH signing, where it matters!
    /// </summary>
    public sealed class QueryParams
    {
        /// <summary>
        /// Ordinal comparison keeps "Key" and "key" as distinct parameters.
        /// </summary>
        readonly Dictionary<string, string> dict = new Dictionary<string, string>(StringComparer.Ordinal);

        public string GetValue(string name)
        {
            if (dict.TryGetValue(name, out string? value))
            {
                return value;
            }

            return string.Empty;
        }

        public bool TryGetValue(string name, [MaybeNullWhen(false)] out string valore)
        {
            return dict.TryGetValue(name, out valore);
        }

        public string ReadValue(string name)
        {
            return GetValue(name);
        }

        public bool TryReadValue(string name, ref string valore)
        {
            bool found = dict.TryGetValue(name, out string? value);
            // The ref argument is always overwritten, with the empty string when the name is
            // absent, whereas TryGetValue yields null in that case.
            valore = value ?? string.Empty;
            return found;
        }

        public void SetValue(string name, string val)
        {
            dict[name] = val;
        }

        public void ParseQuery(string keysAndValues)
        {
            if (string.IsNullOrEmpty(keysAndValues))
            {
                return;
            }

            // leading '?' as in query string
            if (keysAndValues[0] == '?')
            {
                keysAndValues = keysAndValues.Substring(1);
            }

            // Split keeps empty segments, so "a=1&&b=2" produces an empty pair, which the check
            // below skips.
            string[] pairs = keysAndValues.Split('&');
            foreach (string pair in pairs)
            {
                int eqPos = pair.IndexOf('=');
                // A pair without '=' such as "flag", or with an empty name such as "=x", is
                // dropped.
                if (eqPos <= 0)
                {
                    continue;
                }

                // Decoding happens after splitting, so an encoded %26 or %3D stays inside its key
                // or value, and '+' becomes a space; "b=x%3Dy" stores b as "x=y".
                string key = HttpUtility.UrlDecode(pair.Substring(0, eqPos)).Trim();
                // Only the first '=' splits, so "k=a=b" stores "a=b" for k.
                string value = HttpUtility.UrlDecode(pair.Substring(eqPos + 1)).Trim();
                dict[key] = value;
            }
        }

        public void LoadQuery(string keysAndValues)
        {
            ParseQuery(keysAndValues);
        }

        public void Save(StreamWriter sw)
        {
            sw.WriteLine(StringTable.GetString406());
            foreach (KeyValuePair<string, string> pair in dict)
            {
                sw.WriteLine(StringTable.GetString407() + pair.Key + StringTable.GetString408() + pair.Value);
            }
            sw.WriteLine(StringTable.GetString409());
        }

        public void WriteTo(StreamWriter sw)
        {
            Save(sw);
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            foreach (KeyValuePair<string, string> pair in dict)
            {
                // The separator goes before every entry except the first.
                if (builder.Length > 0)
                {
                    builder.Append(StringTable.GetString410());
                }
                builder.Append(StringTable.GetString411());
                builder.Append(pair.Key);
                builder.Append(StringTable.GetString412());
                builder.Append(pair.Value);
            }

            return builder.ToString();
        }
    }
}
