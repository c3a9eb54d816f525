/*
 * Routes a command string to one registered handler, which runs against a ClientSession, and
 * stores parsed "name: value" header lines. EventRouter's registry is static and shared, and a
 * lock guards every access. Publish only looks up the handler under the lock and runs it outside,
 * so a slow handler does not stall other subscribers or publishers. HeaderCollection matches
 * header names case-insensitively, and a later line with the same name replaces the earlier one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using App.Text;
using Toolkit;

namespace Transport;

public static class EventRouter
{
    public delegate bool MessageHandler(ClientSession query);
    /// <summary>
    /// Ordinal comparison makes command names case-sensitive, so "Ping" and "ping" are separate
    /// entries.
    /// </summary>
    static readonly Dictionary<string, MessageHandler> registry = new Dictionary<string, MessageHandler>(StringComparer.Ordinal);
    static readonly object sync = new object();

    public static void Subscribe(string command, MessageHandler handler)
    {
        lock (sync)
        {
            // The indexer replaces any existing handler, so each command has at most one handler.
            registry[command] = handler;
        }
    }

    public static bool Unsubscribe(string command)
    {
        lock (sync)
        {
            return registry.Remove(command);
        }
    }

    public static bool Publish(string command, ClientSession query)
    {
        MessageHandler? handler = null;
        lock (sync)
        {
            // The handler is captured while the lock is held; if it is unsubscribed afterwards,
            // this publish still runs it once.
            registry.TryGetValue(command, out handler);
        }

        if (handler != null)
        {
            Logger.LogDebugTagged(StringTable.GetString413() + command);
            return handler(query);
        }
        // false means either no handler was registered or the handler itself returned false.
        return false;
    }

    public static bool Notify(string command, ClientSession query)
    {
        return Publish(command, query);
    }
}

public sealed class HeaderCollection
{
    readonly System.Collections.Generic.Dictionary<string, string> dict
        = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public string GetValue(string name)
    {
        if (dict.TryGetValue(name, out string? value))
        {
            return value;
        }
        return string.Empty;
    }

    public bool ValueContains(string name, string val)
    {
        // A missing header gives false; otherwise val is matched as a case-insensitive substring,
        // so "gzip" matches "gzip, deflate".
        return dict.TryGetValue(name, out string? value) && value.IndexOf(val, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    public IReadOnlyDictionary<string, string> Entries()
    {
        // The live dictionary is exposed as a read-only view, so headers parsed later appear in
        // it.
        return dict;
    }

    public string Lookup(string name)
    {
        return GetValue(name);
    }

    public bool Matches(string name, string val)
    {
        return ValueContains(name, val);
    }

    public void ParseHeader(string keyval)
    {
        int pos = keyval.IndexOf(':');
        // A line with no colon, or with a colon at position 0 (an empty name), is ignored.
        if (pos <= 0)
        {
            return;
        }

        string key = keyval.Substring(0, pos).Trim();
        // The split is at the first colon, so "Host: a:80" gives the name "Host" and the value
        // "a:80".
        string value = keyval.Substring(pos + 1).Trim();
        dict[key] = value;
    }

    public void Save(System.IO.StreamWriter sw)
    {
        sw.WriteLine(StringTable.GetString406());
        foreach (System.Collections.Generic.KeyValuePair<string, string> pair in dict)
        {
            sw.WriteLine(StringTable.GetString407() + pair.Key + StringTable.GetString414() + pair.Value);
        }
        sw.WriteLine(StringTable.GetString409());
    }

    public void ParseLine(string keyval)
    {
        ParseHeader(keyval);
    }

    public void WriteTo(System.IO.StreamWriter sw)
    {
        Save(sw);
    }
}
