/*
 * Holds one merged diagnostic finding: a required key, a Parity2 level, title, detail and advice
 * texts that default to a cached string, an occurrence count and the time it was last seen.
 */
using System;
using App;

namespace ModbusTester.Views
{
    public sealed class LogEntry
    {
        private readonly string _key;
        private Parity2 _level;
        private int _count;
        private DateTime _lastSeen;
        public required string Key { get => _key; init => _key = value; }
        public Parity2 Level { get => _level; set => _level = value; }
        public string Title { get; set; } = StringCache.CachedText0();
        public string Detail { get; set; } = StringCache.CachedText0();
        public string Advice { get; set; } = StringCache.CachedText0();
        public int Count { get => _count; set => _count = value; }
        public DateTime LastSeen { get => _lastSeen; set => _lastSeen = value; }
    }
}
