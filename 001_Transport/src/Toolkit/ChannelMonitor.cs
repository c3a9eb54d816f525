/*
 * Polls one remote unit through ModuleGateway as a two-stage state machine that is driven by
 * repeated Tick calls. Values live in a SortedList of FieldStatus keyed by id; Index holds each
 * value and the flags decide how the entry is handled. While State is 0, every IntervalMs the
 * entries are split into two lists, exchanged in packets of 16, and then the unit's clock state is
 * queried, where a result of 1 moves State to 1. While State is 1, Phase picks either a timeout
 * check or a per-tick Exchange(this), after which entries flagged 2 are posted. A failed exchange
 * in the running stage drops State back to 0 for a fresh sync.
 */
using App.Text;

namespace Toolkit
{
    public class ChannelMonitor
    {
        public const int ScanOff = 0;
        public const int ScanOn = 1;
        public const int StateOff = 0;
        public const int StateOn = 1;
        /// <summary>
        /// Tick does nothing until this is set to true, and the constructor leaves it false.
        /// </summary>
        public bool Active = false;
        /// <summary>
        /// Selects the branch of the running-stage switch (0 is the timeout check, 1 is
        /// Exchange(this)) and is also passed to the first Exchange of every sync.
        /// </summary>
        public int Phase = 1;
        /// <summary>
        /// Shared by the sync interval and the timeout check. It starts at 5000, equal to
        /// IntervalMs, so the first Tick with elapsed above 0 already exceeds the interval and
        /// starts a sync at once.
        /// </summary>
        public int ElapsedMs = 5000;
        public int IntervalMs = 5000;
        public int TimeoutMs = 60000;
        /// <summary>
        /// Limits how many flag-2 entries one Tick posts. The check follows the add and uses &gt;,
        /// so with 16 the loop stops after the seventeenth entry.
        /// </summary>
        public int BatchSize = 16;
        /// <summary>
        /// Sorted by id, so the sync and post loops visit entries in ascending id order. Tick
        /// creates id 0 and uses its Index as the clock-valid marker.
        /// </summary>
        private System.Collections.Generic.SortedList<int, FieldStatus> entries = new System.Collections.Generic.SortedList<int, FieldStatus>();
        public string Name;
        public int UnitId;
        /// <summary>
        /// 0 (ScanOff) means a sync is needed and 1 (ScanOn) means running; any other value makes
        /// Tick return without work.
        /// </summary>
        public int State;

        public ChannelMonitor(string name, int unitId)
        {
            Name = name; 
            UnitId = unitId; 
        }

        public void AddEntry(int id)
        {
            // SortedList.Add throws ArgumentException when the id is already present, unlike
            // SetEntry, which updates the existing entry.
            entries.Add(id, new FieldStatus(id, 0));
        }



        public bool HasEntry(int id)
        {
            if (entries.ContainsKey(id) == true)
            {
                return true;
            }
            else
                return false;
        }

        public void AddEntry(int id, int value)
        {
            SetEntry(id, value, 0, false);
        }

        public void AddEntry(int id, int value, int flag)
        {
            SetEntry(id, value, flag, false);
        }

        /// <summary>
        /// Creates the entry when it is absent, then always overwrites Index. Flags are only ever
        /// added here, never cleared; force adds flag 1, which puts the entry in the sync list that
        /// is sent with its current value.
        /// </summary>
        public void SetEntry(int id, int value, int flag, bool force)
        {
            if (entries.ContainsKey(id) == false)
            {
                entries.Add(id, new FieldStatus(id, value));
            }
            {
                entries[id].Index = value;

                if (flag > 0)
                {
                    entries[id].SetFlag(flag);
                }

                if (force == true)
                {
                    entries[id].SetFlag(1);
                }
            }
        }


        /// <summary>
        /// Unlike SetEntry, the flag is applied only when the value really changes, so repeating
        /// the same value leaves the flags untouched.
        /// </summary>
        public void UpdateEntry(int id, int value, int flag, bool force)
        {
            if (entries.ContainsKey(id) == false)
            {
                entries.Add(id, new FieldStatus(id, value));
            }
            {
                if (entries[id].Index != value)
                {
                    entries[id].Index = value;
                    entries[id].SetFlag(flag);
                    // Flags 4 and 2 are kept exclusive. Example: changing the value from 5 to 7
                    // with flag 2 sets 2 and clears 4, which queues the entry for the post step in
                    // Tick.
                    if (flag == 4)
                        entries[id].ClearFlag(2);
                    if (flag == 2)
                        entries[id].ClearFlag(4);
                }

                if (force == true)
                {
                    entries[id].SetFlag(1);
                }
            }
        }


        /// <summary>
        /// Returns false and leaves value untouched when the id is unknown, so callers should seed
        /// value with a default.
        /// </summary>
        public bool TryGetValue(int id, ref int value)
        {
            if (entries.ContainsKey(id) == false)
            {
                return false;
            }
            else
            {
                value = entries[id].Index;
                return true;
            }
        }

        /// <summary>
        /// Returns the stored instance itself, so changes made through it are seen by Tick.
        /// </summary>
        public FieldStatus GetEntry(int id)
        {
            if (entries.ContainsKey(id) == false)
            {
                return null;
            }
            else
            {
                return entries[id];
            }
        }


        /// <summary>
        /// An unknown id is reported with false instead of being created, unlike SetEntry and
        /// UpdateEntry.
        /// </summary>
        public bool AddStatus(int id, int flag)
        {
            if (entries.ContainsKey(id) == false)
            {
                return false;
            }
            else
            {
                entries[id].SetFlag(flag);
                return true;
            }
        }

        public bool RemoveStatus(int id, int flag)
        {
            if (entries.ContainsKey(id) == false)
            {
                return false;
            }
            else
            {
                entries[id].ClearFlag(flag);
                return true;
            }
        }


        /// <summary>
        /// An unknown id answers false, the same as a known id that lacks the flag.
        /// </summary>
        public bool HasStatus(int id, int flag)
        {
            if (entries.ContainsKey(id) == false)
            {
                return false;
            }
            else
            {
                return entries[id].HasFlag(flag);
            }
        }


        public void Tick(int elapsed)
        {
            if (Active == false)
            {
                return;
            }
            // ScanOff syncs and always returns from this switch; ScanOn falls through to the Phase
            // switch and then the post step.
            switch (State)
            {
                case ScanOff:
                    ElapsedMs = ElapsedMs + elapsed;
                    // The test is strict >, so with IntervalMs 5000 a sync starts on the tick that
                    // takes ElapsedMs to 5001 or more. The counter restarts at 0 whether or not
                    // the sync succeeds.
                    if (ElapsedMs > IntervalMs)
                    {
                        ElapsedMs = 0;
                        Logger.LogErrorTagged("Sync download variables du module  : " + this.UnitId.ToString());
                        // Entry 0 must exist, because a successful clock check writes
                        // entries[0].Index and the running stage tests it.
                        if (entries.ContainsKey(0) == false)
                        {
                            entries.Add(0, new FieldStatus(0, 0));  // lecture de l'heure du module avec le code TU
                        }
                        Logger.LogErrorTagged("Recherche de la variable " + this.Phase.ToString());
                        // If this first exchange fails, nothing else is tried until the next
                        // interval.
                        if (ModuleGateway.Instance().Exchange(this.UnitId, 0, this.Phase) == true)
                        {
                            // Each successful exchange is followed by a 20 ms Sleep, which blocks
                            // the thread that called Tick.
                            System.Threading.Thread.Sleep(20);

                            // Sized to the whole entry count because every entry lands in exactly
                            // one of the two lists.
                            int[] readIds = new int[entries.Count];
                            int[] readValues = new int[entries.Count];

                            int[] writeIds = new int[entries.Count];
                            int[] writeValues = new int[entries.Count];

                            int readCount = 0;
                            int writeCount = 0;

                            // Entries with flag 1 go out with their Index value. Every other entry
                            // is listed by id only and receives its value from the unit.
                            foreach (FieldStatus status in entries.Values)
                            {
                                if (status.HasFlag(1) == true)     // On lit les variables
                                {
                                    readIds[readCount] = status.Device;
                                    readValues[readCount] = status.Index;
                                    readCount++;
                                }
                                else                 // On ecrit les variables
                                {
                                    writeIds[writeCount] = status.Device;
                                    writeCount++;
                                }
                            }

                            if (readCount > 0)
                            {
                                // Ceiling division into packets of 16. Example: 40 entries give
                                // (40+15)/16 = 3 packets at offsets 0, 16 and 32, and the last
                                // packet holds 40 - 2*16 = 8.
                                int readPackets = (readCount + 15) / 16;  //on lit les variables par packet de 16 maximum
                                for (int packet = 0; packet < readPackets; packet++)
                                {
                                    int packetSize = 16;
                                    if (packet == readPackets - 1)
                                    {
                                        packetSize = readCount - (readPackets - 1) * 16;
                                    }


                                    if (ModuleGateway.Instance().Exchange(this.UnitId, readIds, readValues, packet * 16, packetSize) == true)
                                    {
                                        System.Threading.Thread.Sleep(20);

                                        System.String readText = StringTable.LookupString2();

                                        for (int i = 0; i < readCount; i++)
                                        {
                                            readText = readText + readIds[i].ToString() + "=" + readValues[i].ToString() + StringTable.LookupString76();
                                        }
                                        Logger.LogErrorTagged("OnLecturevariables" + readText);
                                    }
                                    else
                                    {
                                        // A failed packet ends the whole sync with State still 0,
                                        // so the next interval starts over from the first packet.
                                        return;
                                    }

                                }
                            }

                            if (writeCount > 0)
                            {
                                int writePackets = ((writeCount + 15) / 16);  //on ecrit les variables par packet de 16 maximum
                                for (int packet = 0; packet < writePackets; packet++)
                                {
                                    int packetSize = 16;
                                    if (packet == writePackets - 1)
                                    {
                                        packetSize = writeCount - (writePackets - 1) * 16;
                                    }

                                    // writeValues is filled by ref. The loop below reads only this
                                    // packet's slice, from index packet*16 to
                                    // packet*16+packetSize-1.
                                    if (ModuleGateway.Instance().Exchange(this.UnitId, writeIds, packet * 16, packetSize, ref writeValues) == true)
                                    {
                                        System.Threading.Thread.Sleep(20);

                                        System.String writeText = StringTable.LookupString2();

                                        for (int i = 0; i < packetSize; i++)
                                        {
                                            writeText = writeText + writeIds[((packet * 16) + i)].ToString() + "=" + writeValues[((packet * 16) + i)].ToString() + StringTable.LookupString76();
                                            entries[writeIds[((packet * 16) + i)]].SetFlag(4);
                                            // Received values are stored in Index and marked with
                                            // flag 4.
                                            entries[writeIds[((packet * 16) + i)]].Index = writeValues[((packet * 16) + i)];
                                        }

                                        Logger.LogErrorTagged("OnEcritureVariables" + writeText);
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                            }

                            // The unit must report clock state 1 before the sync stage is left.
                            // Any other value, or a failed query, keeps State at 0 and retries
                            // after the interval.
                            int clockState = 0;
                            if (ModuleGateway.Instance().Exchange(this.UnitId, 0, ref clockState) == true)
                            {
                                if (clockState == 1)
                                {

                                    // The running stage checks this value of entry 0; if 0 is
                                    // later written there, Tick resyncs.
                                    entries[0].Index = 1;  //debloquage management de l'heure et des variables
                                    this.State = 1;

                                    Logger.LogErrorTagged("HeureEtVariables Ntp du module : " + this.UnitId.ToString() + "Valide");
                                    return;
                                }
                            }
                        }
                        else
                        {
                            Logger.LogErrorTagged("Sync download variables du module  : " + this.UnitId.ToString() + "Invalide");
                        }
                    }
                    return;
                case ScanOn:

                    break;
                default:
                    return;
            }

            switch (Phase)
            {
                case StateOff:           //Mode get timeout
                    // ElapsedMs was reset to 0 when the sync started, so this measures time since
                    // the sync or since the last timeout check. With TimeoutMs at 60000, the clock
                    // is rechecked about once a minute.
                    ElapsedMs = ElapsedMs + elapsed;
                    if (ElapsedMs > TimeoutMs)
                    {
                        Logger.LogErrorTagged("Réception code TU du module : " + this.UnitId.ToString() + " Timeout");
                        ElapsedMs = 0;
                        int clockState = 0;
                        // A failed query and clock state 0 both fall back to sync; clock state 1
                        // keeps the monitor running.
                        if (ModuleGateway.Instance().Exchange(this.UnitId, 0, ref clockState) == false)
                        {
                            State = ScanOff;
                            ElapsedMs = 0;
                            Logger.LogErrorTagged("Réception code TU du module : " + this.UnitId.ToString() + " Erreur");
                        }
                        else
                        {
                            if (clockState == 0)
                            {
                                State = ScanOff;
                                ElapsedMs = 0;
                                Logger.LogErrorTagged("Reception code TU du module : " + this.UnitId.ToString() + " Heure Invalide re-sync.");
                            }
                        }
                    }
                    break;
                case StateOn:           //Mode post
                    Logger.LogErrorTagged("Réception code TU : " + this.UnitId.ToString());
                    // Runs on every tick in this phase, with the monitor itself as the argument.
                    if (ModuleGateway.Instance().Exchange(this) == false)
                    {
                        State = ScanOff;
                        ElapsedMs = 0;
                        Logger.LogErrorTagged("Réception code TU : " + this.UnitId.ToString() + " Erreur.");
                    }
                    else
                    {
                        Logger.LogErrorTagged(StringTable.GetCachedString891() + this.UnitId.ToString());
                    }

                    // This check runs whether or not the exchange above succeeded; a 0 in entry 0
                    // forces a resync.
                    if (entries.ContainsKey(0))
                    {
                        if (entries[0].Index == 0)
                        {
                            State = ScanOff;
                            ElapsedMs = 0;
                            Logger.LogErrorTagged("Reception code TU du module : " + this.UnitId.ToString() + " Heure Invalide re-sync.");
                        }
                    }
                    break;
            }


            // Rechecked because the Phase branch may have just set State back to 0, in which case
            // posting is skipped.
            if (State == ScanOn)                 //Mode ok
            {
                int[] pendingIds = new int[entries.Count];   //Mode ok
                int[] pendingValues = new int[entries.Count];

                int pendingCount = 0;
                foreach (FieldStatus status in entries.Values)
                {
                    // Only flag-2 entries are collected, in ascending id order, so when many are
                    // pending the lowest ids go first on each tick.
                    if (status.HasFlag(2) == true)
                    {
                        pendingIds[pendingCount] = status.Device;
                        pendingValues[pendingCount] = status.Index;
                        pendingCount++;
                        if (pendingCount > BatchSize)
                        {
                            break;
                        }
                    }
                }

                if (pendingCount > 0)
                {
                    // Sent in one call from offset 0, unlike the 16-entry packets used by the
                    // sync.
                    if (ModuleGateway.Instance().Exchange(this.UnitId, pendingIds, pendingValues, 0, pendingCount) == true)
                    {
                        for (int i = 0; i < pendingCount; i++)
                        {
                            // The flag is cleared only if Index still equals the posted value. If
                            // the value changed during the exchange, the entry stays pending for
                            // the next tick.
                            if (entries[pendingIds[i]].Index == pendingValues[i])
                            {
                                entries[pendingIds[i]].ClearFlag(2);
                                Logger.LogErrorTagged("varok" + pendingIds[i].ToString() + "=" + pendingValues[i].ToString());
                            }
                        }
                    }
                    else
                    {
                        // A post failure drops back to sync. The flags stay set, so pending
                        // entries are sent again once the monitor is running.
                        State = ScanOff;
                        ElapsedMs = 0;
                        Logger.LogErrorTagged("Post du module : " + this.UnitId.ToString() + " Erreur");
                    }
                }
            }
        }
    }
}
