using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using App.Text;

namespace Transport
{
    /// <summary>
    /// Contatori giornalieri di accessi per chiave, residenti in memoria
    /// e persistiti periodicamente su file JSON.
    /// </summary>
    public class DailyCounterStore
    {
        /// <summary>
        /// Set under sync on every hit, cleared by Save before it writes; if that write fails, the
        /// changes wait for the next hit to be saved again.
        /// </summary>
        private bool dirty;
        private Timer timer;

        public string FilePath { get; }

        public TimeZoneInfo TimeZone { get; set; } = TimeZoneInfo.Local;

        /// <summary>
        /// At each day change, days before today minus this count are dropped: with 400 and today
        /// D, D-400 is kept and D-401 removed.
        /// </summary>
        public int RetentionDays { get; set; } = 400;

        /// <summary>
        /// Matched as case-insensitive substrings of the origin value; any hit, or a blank origin,
        /// skips counting.
        /// </summary>
        public List<string> IgnoredAgents { get; } = new List<string>
        {
            StringTable.GetString598(), StringTable.GetString599(), StringTable.GetString600(), StringTable.GetString601(), StringTable.GetString602(), StringTable.GetString603(),
            StringTable.GetString604(), StringTable.GetString605(), StringTable.GetString606(), StringTable.GetString607(), StringTable.GetString608(), StringTable.GetString609(),
            StringTable.GetString610(), StringTable.GetString611(), StringTable.GetString612(), StringTable.GetString613(), StringTable.GetString614(), StringTable.GetString615(),
            StringTable.GetString616(), StringTable.GetString617(), StringTable.GetString618(), StringTable.GetString619(), StringTable.GetString620(), StringTable.GetString621()
        };

        private readonly object sync = new object();
        private readonly Dictionary<string, string> pathKeys = new Dictionary<string, string>(StringComparer.Ordinal);
        private readonly Dictionary<string, Dictionary<DateTime, DayCounter>> counters = new Dictionary<string, Dictionary<DateTime, DayCounter>>(StringComparer.Ordinal);
        /// <summary>
        /// Holds key plus hashed identity for the current day only; cleared with the salt at each
        /// day change and never saved, so after a restart the same origin counts as unique again.
        /// </summary>
        private readonly HashSet<string> seenToday = new HashSet<string>(StringComparer.Ordinal);
        private DateTime currentDay = DateTime.MinValue;
        /// <summary>
        /// Random and kept only in memory, so hashes from different days or runs cannot be matched.
        /// </summary>
        private byte[] salt = new byte[16];

        public DailyCounterStore(string persist)
        {
            // A null path disables persistence: Load and Save return at once and no timer starts.
            FilePath = persist ?? StringTable.LookupString2();
            RegenerateSalt();
            Load();
            // Saves every 5 minutes, the first time 5 minutes after construction; Shutdown stops
            // it.
            if (FilePath.Length > 0)
                timer = new Timer(OnTimer, null, TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(5));
        }

        /// <summary>Registro dei percorsi monitorati: percorso -> chiave.</summary>
        public void MapPathsToKey(string chiave, params string[] radici)
        {
            lock (sync)
            {
                // A path maps to one key; mapping the same path again replaces the earlier key.
                for (int i = 0; i < radici.Length; i++) pathKeys[radici[i]] = chiave;
                // Creating the key here means it is written to the file even before its first hit.
                if (!counters.ContainsKey(chiave)) counters[chiave] = new Dictionary<DateTime, DayCounter>();
            }
        }

        /// <summary>Contatore per la richiesta corrente, se il suo percorso e' registrato.</summary>
        public void RecordForEnvelope(ClientSession w)
        {
            try
            {
                // Lookup is an exact ordinal match on RequestPath; the lock covers only the
                // lookup, since RecordUsage takes it again.
                if (w.CommandLine == null || !w.CommandLine.StartsWith(StringTable.GetString622(), StringComparison.Ordinal)) return;
                string chiave;
                lock (sync)
                {
                    if (!pathKeys.TryGetValue(w.RequestPath, out chiave)) return;
                }
                RecordUsage(chiave, w, null);
            }
            catch (Exception eccezzione)
            {
                Toolkit.Logger.LogExceptionDetails(StringTable.GetString623(), eccezzione);
            }
        }

        /// <summary>Conta un accesso per la chiave indicata.</summary>
        public void RecordUsage(string chiave, ClientSession w, string percorso)
        {
            try
            {
                // A null result becomes empty, which IsIgnored rejects.
                string origine = w.Settings.GetValue(StringTable.GetString624()) ?? StringTable.LookupString2();
                if (IsIgnored(origine)) return;
                string cp = percorso ?? StringTable.LookupString2();
                // Without an explicit path, the unique identity is the resolved path joined with
                // the origin value.
                if (cp.Length == 0) cp = w.ResolvePath + StringTable.LookupString27() + origine;
                lock (sync)
                {
                    // Rolling first puts the hit in today's bucket and clears yesterday's seen set
                    // and salt.
                    RollDay();
                    if (!counters.TryGetValue(chiave, out Dictionary<DateTime, DayCounter> mappa))
                    {
                        mappa = new Dictionary<DateTime, DayCounter>();
                        counters[chiave] = mappa;
                    }
                    DayCounter k;
                    if (!mappa.TryGetValue(currentDay, out k))
                    {
                        k = new DayCounter();
                        mappa[currentDay] = k;
                    }
                    k.Hits++;
                    // UniqueHits rises only the first time a key and hashed identity pair is seen
                    // today.
                    if (seenToday.Add(chiave + StringTable.LookupString27() + HashOrigin(cp))) k.UniqueHits++;
                    dirty = true;
                }
            }
            catch (Exception eccezzione)
            {
                // Errors are logged and swallowed; that hit is simply not counted.
                Toolkit.Logger.LogExceptionDetails(StringTable.GetString625(), eccezzione);
            }
        }

        /// <summary>Serie degli ultimi giorni per la chiave.</summary>
        public List<DayStat> GetDailyStats(string chiave, int giorniRichiesti)
        {
            List<DayStat> re = new List<DayStat>();
            lock (sync)
            {
                RollDay();
                counters.TryGetValue(chiave, out Dictionary<DateTime, DayCounter> mappa);
                // Returns giorniRichiesti entries, oldest first, ending today, with zeros for
                // missing days: 3 gives today-2, today-1, today. Zero or negative gives an empty
                // list.
                for (int i = giorniRichiesti - 1; i >= 0; i--)
                {
                    DayStat g = new DayStat();
                    g.Day = currentDay.AddDays(-i);
                    DayCounter k = null;
                    if (mappa != null) mappa.TryGetValue(g.Day, out k);
                    if (k != null)
                    {
                        g.Hits = k.Hits;
                        g.UniqueHits = k.UniqueHits;
                    }
                    re.Add(g);
                }
            }
            return re;
        }

        /// <summary>Persistenza su file, se ci sono modifiche.</summary>
        public void Save()
        {
            try
            {
                if (FilePath.Length == 0) return;
                string json;
                lock (sync)
                {
                    // JSON is built under the lock and written outside it, so recording is not
                    // held up by disk I/O.
                    if (!dirty) return;
                    json = ToJson();
                    dirty = false;
                }
                string dir = Path.GetDirectoryName(FilePath) ?? StringTable.LookupString2();
                if (dir.Length > 0) Directory.CreateDirectory(dir);
                // Writes a side file and then replaces the target, so a failed write leaves the
                // previous file in place.
                string tmp = FilePath + StringTable.LookupString39();
                File.WriteAllText(tmp, json, new UTF8Encoding(false));
                File.Move(tmp, FilePath, true);
            }
            catch (Exception eccezzione)
            {
                Toolkit.Logger.LogExceptionDetails(StringTable.GetString626(), eccezzione);
            }
        }

        /// <summary>Arresto: ferma il timer e salva.</summary>
        public void Shutdown()
        {
            // Clearing the field before disposing keeps a second Shutdown from disposing again.
            Timer t = timer;
            timer = null;
            if (t != null) t.Dispose();
            Save();
        }

        private void OnTimer(object stato) { Save(); }

        private bool IsIgnored(string origine)
        {
            if (origine.Trim().Length == 0) return true;
            for (int i = 0; i < IgnoredAgents.Count; i++)
                if (origine.IndexOf(IgnoredAgents[i], StringComparison.OrdinalIgnoreCase) >= 0) return true;
            return false;
        }

        private DateTime CurrentDay()
        {
            DateTime giorno;
            try
            {
                // Falls back to the server's local date if the conversion throws.
                giorno = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, TimeZone);
                giorno = giorno.Date;
            }
            catch (Exception) { giorno = DateTime.Now.Date; }
            return giorno;
        }

        /// <summary>Chiamata sempre con sync tenuto.</summary>
        private void RollDay()
        {
            // Any change of date, including the clock moving back, counts as a new day. Also runs
            // on first use, since currentDay starts at MinValue.
            DateTime giorno = CurrentDay();
            if (giorno == currentDay) return;
            currentDay = giorno;
            seenToday.Clear();
            RegenerateSalt();
            DateTime taglio = giorno.AddDays(-RetentionDays);
            foreach (Dictionary<DateTime, DayCounter> mappa in counters.Values)
            {
                // Stale days are collected first because a dictionary cannot be changed while it
                // is enumerated.
                List<DateTime> stantii = new List<DateTime>();
                foreach (DateTime k in mappa.Keys)
                    if (k < taglio) stantii.Add(k);
                for (int i = 0; i < stantii.Count; i++) mappa.Remove(stantii[i]);
            }
        }

        private void RegenerateSalt() { RandomNumberGenerator.Fill(salt); }

        private string HashOrigin(string origine)
        {
            byte[] o = Encoding.UTF8.GetBytes(origine);
            byte[] dati = new byte[salt.Length + o.Length];
            Buffer.BlockCopy(salt, 0, dati, 0, salt.Length);
            Buffer.BlockCopy(o, 0, dati, salt.Length, o.Length);
            // Salted SHA-256, first 12 bytes as 24 hex characters.
            return Convert.ToHexString(SHA256.HashData(dati), 0, 12);
        }

        private string ToJson()
        {
            StringBuilder sa = new StringBuilder();
            sa.Append(StringTable.GetString627());
            bool prima = true;
            foreach (KeyValuePair<string, Dictionary<DateTime, DayCounter>> kv in counters)
            {
                if (!prima) sa.Append(',');
                prima = false;
                // Keys go through JsonSerializer so quotes and control characters are escaped.
                sa.Append(System.Text.Json.JsonSerializer.Serialize(kv.Key)).Append(StringTable.GetString628());
                List<DateTime> giorni = new List<DateTime>(kv.Value.Keys);
                giorni.Sort();
                for (int i = 0; i < giorni.Count; i++)
                {
                    DayCounter k = kv.Value[giorni[i]];
                    if (i > 0) sa.Append(',');
                    // Load parses days with the same format string; changing one without the other
                    // makes saved days be skipped on reading.
                    sa.Append(StringTable.GetString629()).Append(giorni[i].ToString(StringTable.GetString630(), CultureInfo.InvariantCulture));
                    sa.Append(StringTable.GetString631()).Append(k.Hits.ToString(CultureInfo.InvariantCulture));
                    sa.Append(StringTable.GetString632()).Append(k.UniqueHits.ToString(CultureInfo.InvariantCulture)).Append('}');
                }
                sa.Append(']');
            }
            sa.Append(StringTable.GetString633());
            return sa.ToString();
        }

        private void Load()
        {
            try
            {
                // A missing file starts empty. A parse error is logged, and keys read before it
                // stay loaded.
                if (FilePath.Length == 0 || !File.Exists(FilePath)) return;
                using JsonDocument documento = JsonDocument.Parse(File.ReadAllText(FilePath, Encoding.UTF8));
                if (!documento.RootElement.TryGetProperty(StringTable.GetString634(), out JsonElement giorni)
                    || giorni.ValueKind != JsonValueKind.Object)
                    return;
                lock (sync)
                {
                    foreach (JsonProperty proprieta in giorni.EnumerateObject())
                    {
                        Dictionary<DateTime, DayCounter> mappa = new Dictionary<DateTime, DayCounter>();
                        if (proprieta.Value.ValueKind == JsonValueKind.Array)
                        {
                            foreach (JsonElement el in proprieta.Value.EnumerateArray())
                            {
                                if (!el.TryGetProperty(StringTable.GetString635(), out JsonElement valoreGiorno) || valoreGiorno.ValueKind != JsonValueKind.String) continue;
                                if (!DateTime.TryParseExact(valoreGiorno.GetString(), StringTable.GetString630(), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime giorno)) continue;
                                DayCounter k = new DayCounter();
                                // Missing or non-numeric counts stay 0; a number out of Int32
                                // range makes GetInt32 throw, which ends the load.
                                if (el.TryGetProperty(StringTable.GetString636(), out JsonElement valoreHits) && valoreHits.ValueKind == JsonValueKind.Number)
                                    k.Hits = valoreHits.GetInt32();
                                if (el.TryGetProperty(StringTable.GetString637(), out JsonElement valoreUnici) && valoreUnici.ValueKind == JsonValueKind.Number)
                                    k.UniqueHits = valoreUnici.GetInt32();
                                // A repeated day in one array keeps the last entry.
                                mappa[giorno] = k;
                            }
                        }
                        // A key whose value is not an array loads as an empty series.
                        counters[proprieta.Name] = mappa;
                    }
                }
            }
            catch (Exception eccezzione)
            {
                Toolkit.Logger.LogExceptionDetails(StringTable.GetString638(), eccezzione);
            }
        }

        public sealed class DayStat
        {
            public DateTime Day;
            public int Hits;
            public int UniqueHits;
        }

        private sealed class DayCounter
        {
            public int Hits;
            public int UniqueHits;
        }
    }
}
