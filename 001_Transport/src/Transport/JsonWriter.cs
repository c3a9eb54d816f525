using System.Text;

namespace Transport
{
    /// <summary>
    /// Writes a flat JSON object (string and bool properties) and indents JSON text.
    /// </summary>
    public sealed class JsonWriter
    {
        readonly StringBuilder sb = new StringBuilder();
        bool first = true;

        public void BeginObject()
        {
            sb.Append('{');
            first = true;
        }

        public void EndObject()
        {
            sb.Append('}');
            first = false;
        }

        public void WriteProperty(string name, string value)
        {
            WriteName(name);
            WriteString(value);
        }

        public void WriteBoolProperty(string name, bool value)
        {
            WriteName(name);
            sb.Append(value ? "true" : "false");
        }

        public override string ToString()
        {
            return sb.ToString();
        }

        void WriteName(string name)
        {
            if (!first) sb.Append(',');
            first = false;
            WriteString(name);
            sb.Append(':');
        }

        void WriteString(string s)
        {
            sb.Append('"');
            foreach (char c in s ?? string.Empty)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        /// <summary>
        /// Puts each member and array element on its own line, indented by indentUnit per level.
        /// </summary>
        public static string Indent(string json, string indentUnit)
        {
            StringBuilder o = new StringBuilder();
            int level = 0;
            bool inString = false;
            for (int i = 0; i < json.Length; i++)
            {
                char c = json[i];
                if (inString)
                {
                    o.Append(c);
                    if (c == '\\' && i + 1 < json.Length) o.Append(json[++i]);
                    else if (c == '"') inString = false;
                    continue;
                }
                switch (c)
                {
                    case '"': inString = true; o.Append(c); break;
                    case '{':
                    case '[':
                        o.Append(c);
                        if (i + 1 < json.Length && (json[i + 1] == '}' || json[i + 1] == ']')) { o.Append(json[++i]); break; }
                        level++;
                        NewLine(o, indentUnit, level);
                        break;
                    case '}':
                    case ']':
                        level--;
                        NewLine(o, indentUnit, level);
                        o.Append(c);
                        break;
                    case ',': o.Append(c); NewLine(o, indentUnit, level); break;
                    case ':': o.Append(": "); break;
                    case ' ': case '\t': case '\r': case '\n': break;
                    default: o.Append(c); break;
                }
            }
            return o.ToString();
        }

        static void NewLine(StringBuilder o, string unit, int level)
        {
            o.Append('\n');
            for (int i = 0; i < level; i++) o.Append(unit);
        }
    }
}
