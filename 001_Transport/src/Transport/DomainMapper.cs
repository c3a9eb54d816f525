using System;
using System.Collections.Generic;
using App.Text;

namespace Transport
{
    /// <summary>
    /// Associa i prefissi delle richieste a una cartella radice, con una destinazione predefinita.
    /// </summary>
    public static class DomainMapper
    {
        /// <summary>
        /// Prefix lookup ignores case. Static and unlocked.
        /// </summary>
        private static readonly Dictionary<string, string> mappings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static string defaultTarget = StringTable.GetString644();

        public static string DefaultTarget
        {
            get { return defaultTarget; }
            set { defaultTarget = value; }
        }

        public static void AddMapping(string origine, string destinazione)
        {
            mappings[origine] = destinazione;
        }

        public static bool RemoveMapping(string origine)
        {
            return mappings.Remove(origine);
        }

        public static bool ApplyMapping(ClientSession w)
        {
            // A null Prefix makes TryGetValue throw.
            if (mappings.TryGetValue(w.Prefix, out string destinazione))
            {
                w.RootFolder = destinazione;
                Toolkit.Logger.LogErrorTagged(StringTable.GetString640() + w.Prefix + StringTable.GetString641() + destinazione);
                return true;
            }
            // Unmapped prefixes always get defaultTarget; an empty prefix gets it without a log
            // entry.
            w.RootFolder = defaultTarget;
            if (!string.IsNullOrEmpty(w.Prefix))
                Toolkit.Logger.LogErrorTagged(StringTable.GetString642() + w.Prefix + StringTable.GetString643() + defaultTarget);
            return false;
        }

        public static bool TryApplyMapping(ClientSession w)
        {
            return ApplyMapping(w);
        }
    }
}
