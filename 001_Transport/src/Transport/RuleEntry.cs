using System;
using System.Collections.Generic;
using System.IO;
using App.Text;

namespace Transport
{
    public sealed class RuleEntry
    {
        /// <summary>
        /// Shared by all sessions, with no locking.
        /// </summary>
        private static readonly List<RuleEntry> rules = new List<RuleEntry>();
        private static string lastPath = string.Empty;

        public string Name { get; set; }
        public string Value { get; set; }
        public int Priority { get; set; }

        public RuleEntry()
        {
            this.Name = string.Empty;
            this.Value = string.Empty;
            this.Priority = 0;
        }

        public int Rank => this.Priority;

        public static void LoadRules(ClientSession dis)
        {
            string percorso = Path.Combine(dis.RootFolder, StringTable.GetString639());

            // A missing file keeps the rules already loaded.
            if (!File.Exists(percorso))
                return;
            // Reads only when the path differs from the last one read, so edits to the same file
            // are not picked up, and ReloadRules does not force a reread.
            if (percorso == lastPath)
                return; // file già letto

            lastPath = percorso;
            rules.Clear();

            string[] righe = File.ReadAllLines(percorso);
            foreach (string rigaRaw in righe)
            {
                string riga = rigaRaw.Trim();
                if (riga.Length == 0 || riga[0] == '#')
                    continue;

                // Line format is name:value[:number]; any further colon splits again, so a value
                // cannot contain one. A number that does not parse stays 0.
                string[] parti = riga.Split(':');
                if (parti.Length < 2)
                    continue;

                RuleEntry elm = new RuleEntry();
                elm.Name = parti[0].Trim();
                elm.Value = parti[1].Trim();
                elm.Priority = 0;
                if (parti.Length >= 3 && int.TryParse(parti[2].Trim(), out int tentativi))
                    elm.Priority = tentativi;

                rules.Add(elm);
            }
        }

        public static RuleEntry FindRule(string pat, string uid)
        {
            for (int i = 0; i < rules.Count; i++)
            {
                // Exact ordinal match on both fields; the first matching line in file order wins.
                if (rules[i].Name == pat && rules[i].Value == uid)
                    return rules[i];
            }
            return null;
        }

        public static void ReloadRules(ClientSession dis)
        {
            LoadRules(dis);
        }

        public static RuleEntry LookupRule(string pat, string uid)
        {
            return FindRule(pat, uid);
        }
    }
}
