// Stand-in for the field-module gateway (ChannelMonitor's ModuleGateway). The real gateway talks
// to field modules this machine does not have; this one keeps each module's variables in memory
// (variable 0 is the module's clock state, 1 = valid) and answers the exchanges from them.
// SetValue/GetValue/SetOnline let a host or test play the modules' side.
using System.Collections.Generic;

namespace Toolkit
{
    public class ModuleGateway
    {
        private static ModuleGateway instance;
        private readonly Dictionary<int, Dictionary<int, int>> modules = new Dictionary<int, Dictionary<int, int>>();
        private readonly HashSet<int> offline = new HashSet<int>();

        public static ModuleGateway Instance()
        {
            if (instance == null)
            {
                instance = new ModuleGateway();
            }
            return instance;
        }

        /// <summary>Sets a module variable, creating the module (clock state 1) on first use.</summary>
        public void SetValue(int unitId, int id, int value)
        {
            lock (modules)
            {
                Module(unitId, true)[id] = value;
            }
        }

        public int GetValue(int unitId, int id)
        {
            lock (modules)
            {
                Dictionary<int, int> module = Module(unitId, false);
                return module != null && module.ContainsKey(id) ? module[id] : 0;
            }
        }

        /// <summary>An offline module fails every exchange.</summary>
        public void SetOnline(int unitId, bool online)
        {
            lock (modules)
            {
                if (online) offline.Remove(unitId); else offline.Add(unitId);
            }
        }

        private Dictionary<int, int> Module(int unitId, bool create)
        {
            if (!modules.ContainsKey(unitId))
            {
                if (!create) return null;
                modules.Add(unitId, new Dictionary<int, int>());
                modules[unitId][0] = 1;
            }
            return modules[unitId];
        }

        private Dictionary<int, int> Reachable(int unitId)
        {
            return offline.Contains(unitId) ? null : Module(unitId, false);
        }

        /// <summary>Opens a sync of the module; fails when it is unknown or offline.</summary>
        public bool Exchange(int unitId, int id, int phase)
        {
            lock (modules)
            {
                return Reachable(unitId) != null;
            }
        }

        /// <summary>Writes values[offset..offset+count) to the module variables ids[...].</summary>
        public bool Exchange(int unitId, int[] ids, int[] values, int offset, int count)
        {
            lock (modules)
            {
                Dictionary<int, int> module = Reachable(unitId);
                if (module == null) return false;
                for (int i = offset; i < offset + count; i++)
                {
                    module[ids[i]] = values[i];
                }
                return true;
            }
        }

        /// <summary>Reads the module variables ids[offset..offset+count) into values[...].</summary>
        public bool Exchange(int unitId, int[] ids, int offset, int count, ref int[] values)
        {
            lock (modules)
            {
                Dictionary<int, int> module = Reachable(unitId);
                if (module == null) return false;
                for (int i = offset; i < offset + count; i++)
                {
                    values[i] = module.ContainsKey(ids[i]) ? module[ids[i]] : 0;
                }
                return true;
            }
        }

        /// <summary>Reads one module variable.</summary>
        public bool Exchange(int unitId, int id, ref int value)
        {
            lock (modules)
            {
                Dictionary<int, int> module = Reachable(unitId);
                if (module == null) return false;
                value = module.ContainsKey(id) ? module[id] : 0;
                return true;
            }
        }

        /// <summary>
        /// Reads every module variable the monitor holds, except those waiting to be written
        /// (flag 2), into the monitor; a changed value gets flag 4.
        /// </summary>
        public bool Exchange(ChannelMonitor monitor)
        {
            lock (modules)
            {
                Dictionary<int, int> module = Reachable(monitor.UnitId);
                if (module == null) return false;
                foreach (KeyValuePair<int, int> variable in module)
                {
                    if (monitor.HasEntry(variable.Key) && !monitor.GetEntry(variable.Key).HasFlag(2))
                    {
                        monitor.UpdateEntry(variable.Key, variable.Value, 4, false);
                    }
                }
                return true;
            }
        }
    }
}
