/*
 * Keeps per-device field values for one configured source and mirrors pending ones into the
 * session's records. The Update* methods create a ChannelMonitor per device number in Entries the
 * first time that device is updated. Refresh walks the records in session.Values whose source
 * attribute equals SourceKey and marks their devices active. It writes each field flagged
 * FieldStatus.FlagPending back as formatted text, then ticks every monitor. ComputeIntField and
 * FormatField convert between engineering values and the stored integers. Every method that
 * touches Entries locks it, so updates, readers and Refresh serialize on that one lock.
 */
using System;
using System.Collections.Generic;
using App.Text;

namespace Toolkit
{
    public class FieldStore
    {
        RemoteSession session;
        /// <summary>
        /// Keyed by device number; SortedList keeps Values in ascending device order, which is the
        /// order ResetAll and Refresh tick the monitors in.
        /// </summary>
        public SortedList<int, ChannelMonitor> Entries = new SortedList<int, ChannelMonitor>();
        public string SourceKey = StringTable.LookupString2();

        /// <summary>
        /// SourceKey is replaced by the value read through IniConfig, so the field initializer only
        /// matters until this runs; from then on, every call passing a different source is ignored.
        /// </summary>
        public FieldStore(RemoteSession controller)
        {
            SourceKey = IniConfig.Get(StringTable.GetCachedString950(), StringTable.GetCachedString951());
            session = controller;
        }

        public void Update(int device, int field, int value, int flags)
        {
            UpdateEntry(SourceKey, device, field, value, flags);
        }

        public void UpdateEntry(string source, int device, int field, int value, int flags)
        {
            // Calls for any other source return without effect; the same guard opens each method
            // that takes a source.
            if (source != SourceKey) return;
            lock (Entries)
            {
                // A monitor is created on the first update, so updates never fail for an unknown
                // device, unlike TryGetValue, GetEntry and the Try* methods, which return false or
                // null instead.
                if (!Entries.ContainsKey(device))
                {
                    Entries.Add(device, new ChannelMonitor(source, device));
                }
                Entries[device].AddEntry(field, value, flags);
            }
        }

        /// <summary>
        /// force selects flag value 2 (FlagSent) and otherwise 4 (FlagPending); force itself is
        /// also handed on to the monitor.
        /// </summary>
        public void UpdateWithFlag(string source, int device, int field, int value, bool force)
        {
            if (source != SourceKey) return;
            if (force)
            {
                UpdateEntryEx(SourceKey, device, field, value, 2, force);
            }
            else
            {
                UpdateEntryEx(SourceKey, device, field, value, 4, force);
            }
        }

        public void UpdateNoFlag(int device, int field, int value, int flags)
        {
            UpdateEntryEx(SourceKey, device, field, value, flags, false);
        }

        /// <summary>
        /// Passes flag 4, the bit Refresh tests to decide which fields to write back, while
        /// UpdateCompact passes 2 and UpdateNoFlag passes the caller's value.
        /// </summary>
        public void UpdateDefault(int device, int field, int value)
        {
            UpdateEntryEx(SourceKey, device, field, value, 4, false);
        }

        public void UpdateCompact(int device, int field, int value)
        {
            UpdateEntryEx(SourceKey, device, field, value, 2, false);
        }

        public void UpdateEntryEx(string source, int device, int field, int value, int flags, bool force)
        {
            if (source != SourceKey) return;
            lock (Entries)
            {
                if (!Entries.ContainsKey(device))
                {
                    Entries.Add(device, new ChannelMonitor(source, device));
                }
                Entries[device].UpdateEntry(field, value, flags, force);
            }
        }

        public void SetEnabled(string source, int device, bool enabled)
        {
            if (source != SourceKey) return;
            lock (Entries)
            {
                if (!Entries.ContainsKey(device))
                {
                    Entries.Add(device, new ChannelMonitor(source, device));
                }
                Entries[device].Active = enabled;
            }
        }

        /// <summary>
        /// Leaves value untouched and returns false when the device has no monitor; otherwise the
        /// monitor's answer is returned.
        /// </summary>
        public bool TryGetValue(string source, int device, int field, ref int value)
        {
            if (source != SourceKey) return false;
            lock (Entries)
            {
                if (!Entries.ContainsKey(device))
                {
                    return false;
                }
                return Entries[device].TryGetValue(field, ref value);
            }
        }

        public FieldStatus GetEntry(string source, int device, int field)
        {
            if (source != SourceKey) return null;
            lock (Entries)
            {
                if (!Entries.ContainsKey(device))
                {
                    return null;
                }
                return Entries[device].GetEntry(field);
            }
        }

        /// <summary>
        /// Like TryApply and TryReset below, this forwards to one monitor call (here AddStatus) and
        /// never creates a monitor for an unknown device.
        /// </summary>
        public bool TryUpdate(string source, int device, int field, int status)
        {
            if (source != SourceKey) return false;
            lock (Entries)
            {
                if (!Entries.ContainsKey(device))
                {
                    return false;
                }
                return Entries[device].AddStatus(field, status);
            }
        }

        public bool TryApply(string source, int device, int field, int status)
        {
            if (source != SourceKey) return false;
            lock (Entries)
            {
                if (!Entries.ContainsKey(device))
                {
                    return false;
                }
                return Entries[device].RemoveStatus(field, status);
            }
        }

        public bool TryReset(string source, int device, int field, int status)
        {
            if (source != SourceKey) return false;
            lock (Entries)
            {
                if (!Entries.ContainsKey(device))
                {
                    return false;
                }
                return Entries[device].HasStatus(field, status);
            }
        }

        /// <summary>
        /// Every monitor receives the same tick value, in device order, while the lock is held.
        /// </summary>
        public void ResetAll(int tick)
        {
            lock (Entries)
            {
                for (int i = 0; i < Entries.Values.Count; i++)
                {
                    Entries.Values[i].Tick(tick);
                }
            }
        }

        /// <summary>
        /// Computes (value - offset) / scale from the record's double. The first two type strings
        /// truncate straight to int. The third stores a 16-bit two's-complement pattern, and any
        /// other type gives 0.
        /// </summary>
        public int ComputeIntField(Record record, string fieldType, double scale, double offset)
        {
            if (fieldType == StringTable.LookupString2() || fieldType == StringTable.GetCachedString952())
            {
                return (int)((record.GetDouble() - offset) / scale);
            }
            else if (fieldType == StringTable.GetCachedString953())
            {
                // Example with scale 0.1 and offset 0: 5000.0 gives 50000, which is clamped to
                // 32767, while -1.0 gives -10 and is stored as 65526.
                double scaled = (record.GetDouble() - offset) / scale;
                if (scaled > 32767)
                    scaled = 32767;
                if (scaled < -32768)
                    scaled = -32768;
                // Truncation goes toward zero, so -1.7 becomes -1 and is then stored as 65535.
                scaled = Math.Truncate(scaled);
                if (scaled >= 0)
                    return (int)scaled;
                else
                    return (int)(scaled + 65536);
            }
            return 0;
        }

        /// <summary>
        /// Inverse of ComputeIntField: rawValue * scale + offset, formatted by ValueConverter; an
        /// unknown type returns StringTable.LookupString2() unchanged.
        /// </summary>
        public string FormatField(string fieldType, int rawValue, double scale, double offset)
        {
            string result = StringTable.LookupString2();
            if (fieldType == StringTable.LookupString2() || fieldType == StringTable.GetCachedString952())
            {
                result = ValueConverter.DoubleToStringDot(rawValue * scale + offset);
            }
            else if (fieldType == StringTable.GetCachedString953())
            {
                // Undoes the 16-bit wrap: 65526 becomes -10, so with scale 0.1 and offset 0 the
                // text represents -1.
                if (rawValue > 32767)
                    rawValue = rawValue - 65536;
                result = ValueConverter.DoubleToStringDot(rawValue * scale + offset);
            }
            return result;
        }

        /// <summary>
        /// Every monitor starts the pass inactive, so a device that no longer appears in any
        /// matching record stays inactive afterwards.
        /// </summary>
        public void Refresh(int tick)
        {
            lock (Entries)
            {
                for (int i = 0; i < Entries.Values.Count; i++)
                {
                    Entries.Values[i].Active = false;
                }
                foreach (Record current in session.Values.GetRecords())
                {
                    string source = current.GetAttribute(StringTable.GetCachedString954());
                    // Records of other sources, or with an empty source attribute, are skipped.
                    if (source.Length > 0 && source == SourceKey)
                    {
                        int device = ValueConverter.ParseInt(current.GetAttribute(StringTable.GetCachedString955()));
                        int field = ValueConverter.ParseInt(current.GetAttribute(StringTable.GetCachedString956()));
                        string fieldType = current.GetAttribute(StringTable.GetCachedString957());
                        double scale = ValueConverter.ParseDouble(current.GetAttribute(StringTable.GetCachedString958()));
                        double offset = ValueConverter.ParseDouble(current.GetAttribute(StringTable.GetCachedString959()));
                        ValueConverter.ParseFlexibleBool(current.GetAttribute(StringTable.GetCachedString960()));
                        if (!Entries.ContainsKey(device))
                        {
                            Entries.Add(device, new ChannelMonitor(source, device));
                        }
                        // A field that appears in the session but was never updated gets an entry
                        // here, so GetEntry has one to return.
                        if (!Entries[device].HasEntry(field))
                        {
                            Entries[device].AddEntry(field);
                        }
                        Entries[device].Active = true;
                        FieldStatus status = Entries[device].GetEntry(field);
                        // Clearing the flag before writing means each pending value is pushed
                        // once, until something sets bit 4 again.
                        if (status.HasFlag(4))
                        {
                            status.ClearFlag(4);
                            int index = status.Index;
                            string value = FormatField(fieldType, index, scale, offset);
                            // The text is written into the record with this Id while Entries is
                            // still locked.
                            session.SetText(current.Id, value);
                        }
                    }
                }
                // Ticking runs after every Active flag for this pass has been settled.
                for (int j = 0; j < Entries.Values.Count; j++)
                {
                    Entries.Values[j].Tick(tick);
                }
            }
        }
    }

    /// <summary>
    /// Per-field state: Index holds the stored value that Refresh formats, and Flags is a bit set
    /// built from the constants below.
    /// </summary>
    public class FieldStatus
    {
        public int Device;
        public int Flags;
        public int Index;
        public const int FlagNew = 1;
        public const int FlagSent = 2;
        public const int FlagPending = 4;

        public FieldStatus(int device, int index, int flags)
        {
            Device = device;
            Index = index;
            Flags = flags;
        }

        public FieldStatus(int device, int index)
        {
            Device = device;
            Index = index;
            Flags = 0;
        }

        public void SetFlag(int flag)
        {
            Flags |= flag;
        }

        public void ClearFlag(int flag)
        {
            Flags &= ~flag;
        }

        /// <summary>
        /// True if any bit of flag is set, so FlagSent | FlagPending tests for either one.
        /// </summary>
        public bool HasFlag(int flag)
        {
            if ((Flags & flag) > 0) return true;
            return false;
        }
    }

}
