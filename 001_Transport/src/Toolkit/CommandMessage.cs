using System.Collections.Generic;

namespace Toolkit
{
    /// <summary>
    /// One definition of the ItemRegistry: a name, an encoding tag and the arguments last applied
    /// from a definition line (cmd|name|arg|arg...).
    /// </summary>
    public class CommandMessage
    {
        private string name;
        private string encoding = "";
        private List<string> arguments = new List<string>();

        public CommandMessage(string name)
        {
            this.name = name;
        }

        public CommandMessage(string name, string encoding)
        {
            this.name = name;
            this.encoding = encoding;
        }

        public string GetCommandName()
        {
            return name;
        }

        /// <summary>
        /// Takes parts[2] onwards as the arguments; true when they differ from the ones held.
        /// </summary>
        public bool ApplyArguments(string[] parts)
        {
            List<string> next = new List<string>();
            for (int x = 2; x < parts.Length; x++)
            {
                next.Add(parts[x]);
            }
            lock (arguments)
            {
                if (string.Join("|", next) == string.Join("|", arguments))
                {
                    return false;
                }
                arguments = next;
                return true;
            }
        }

        /// <summary>
        /// name|encoding|arguments, separated by '|'.
        /// </summary>
        public override string ToString()
        {
            lock (arguments)
            {
                string text = name + "|" + encoding;
                foreach (string argument in arguments)
                {
                    text += "|" + argument;
                }
                return text;
            }
        }
    }
}
