using System;
using System.Collections.Generic;
using App.Text;

namespace Transport
{
    /// <summary>
    /// Gestori registrati per suffisso, consultati nell'ordine di registrazione.
    /// </summary>
    public class HandlerRegistry
    {
        /// <summary>
        /// order keeps first-registration position: registering a suffix again replaces its handler
        /// but keeps its place.
        /// </summary>
        private readonly Dictionary<string, MessageRouter.MessageHandler> handlers = new Dictionary<string, MessageRouter.MessageHandler>(StringComparer.Ordinal);
        private readonly List<string> order = new List<string>();
        private readonly object sync = new object();

        public int Count
        {
            get { lock (sync) return handlers.Count; }
        }

        public void Register(string suffisso, MessageRouter.MessageHandler gestore)
        {
            lock (sync)
            {
                if (!handlers.ContainsKey(suffisso)) order.Add(suffisso);
                handlers[suffisso] = gestore;
            }
        }

        public bool Unregister(string suffisso)
        {
            lock (sync)
            {
                bool v = handlers.Remove(suffisso);
                if (v) order.Remove(suffisso);
                return v;
            }
        }

        public void Clear()
        {
            lock (sync)
            {
                handlers.Clear();
                order.Clear();
            }
        }

        public List<string> RegisteredKeys()
        {
            lock (sync) return new List<string>(order);
        }

        public bool Dispatch(string uid, ClientSession w)
        {
            List<KeyValuePair<string, MessageRouter.MessageHandler>> casi;
            lock (sync)
            {
                // Snapshot under the lock, handlers called outside it, so a handler can register
                // or unregister without deadlock and such changes do not affect this dispatch.
                casi = new List<KeyValuePair<string, MessageRouter.MessageHandler>>(order.Count);
                for (int i = 0; i < order.Count; i++)
                {
                    string k = order[i];
                    casi.Add(new KeyValuePair<string, MessageRouter.MessageHandler>(k, handlers[k]));
                }
            }
            for (int i = 0; i < casi.Count; i++)
            {
                string suffisso = casi[i].Key;
                MessageRouter.MessageHandler gestore = casi[i].Value;
                // The first registered matching suffix wins even if a later one is longer: with x
                // then yx registered, ayx goes to x. An empty suffix matches every uid.
                if (uid.EndsWith(suffisso, StringComparison.Ordinal))
                {
                    Toolkit.Logger.LogDebugTagged(StringTable.GetString645() + uid);
                    return gestore(w);
                }
            }
            // False both when nothing matches and when the chosen handler returns false.
            return false;
        }
    }

    /// <summary>
    /// Registro statico condiviso dei gestori per suffisso.
    /// </summary>
    public static class MessageRouter
    {
        /// <summary>
        /// One registry for the whole process.
        /// </summary>
        private static readonly HandlerRegistry registry = new HandlerRegistry();
        public delegate bool MessageHandler(ClientSession p0);

        public static HandlerRegistry Registry => registry;

        public static void Register(string suffisso, MessageHandler gestore)
        {
            registry.Register(suffisso, gestore);
        }

        public static bool Unregister(string suffisso)
        {
            return registry.Unregister(suffisso);
        }

        public static bool Dispatch(string uid, ClientSession w)
        {
            return registry.Dispatch(uid, w);
        }

        public static bool Route(string uid, ClientSession w) { return Dispatch(uid, w); }
    }
}
