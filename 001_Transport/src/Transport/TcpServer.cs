/*
 * Runs an IPv4 TCP listener that accepts up to MaxClients connections into a fixed slot array and
 * drives each one through asynchronous receive callbacks. OnAccept stores each accepted socket as
 * a ConnectionSession in the lowest free slot. The session's retryCount holds that slot index, and
 * every per-client call uses it afterwards. OnReceive hands incoming bytes to the DataReceived,
 * ByteReceived and LineReceived handlers and re-arms itself until the peer closes or an error
 * disconnects the slot. A background monitor drops timed-out or isClosed sessions about once a
 * second, and the send and broadcast helpers write synchronously to sessions looked up under
 * clientsLock. Start2 must run before anything is accepted, and Stop disconnects every occupied
 * slot and closes the listener.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using App.Text;
using Toolkit;

namespace Transport
{
    // TCP/IP telnet-style server
    public class TcpServer
    {
        // ---------- Public constants ----------
        public const int ReceiveBufferSize = 65536;   // listener receive-buffer size (bytes)
        public const int SendBufferSize = 65536;      // listener send-buffer size (bytes)
        /// <summary>
        /// Fixes the length of the slot array. When every slot is taken, OnAccept closes the new
        /// socket straight after accepting it, so the 1025th simultaneous connection is dropped
        /// without any handler being told.
        /// </summary>
        public const int MaxClients = 1024;           // max simultaneous connections

        // ---------- Public fields ----------
        public volatile bool NoDelay;          // disable Nagle (TCP_NODELAY)
        /// <summary>
        /// Compared in CheckTimeouts against lastActivity, which this class sets only when the
        /// connection is accepted. Start2 overwrites it, so it has to be passed through the start
        /// call.
        /// </summary>
        public int ConnectionTimeout;          // seconds since connect (0 = off)
        /// <summary>
        /// Compared against startedAt, which OnReceive refreshes on every completed receive. With
        /// 30, a client silent for just over 30 seconds is dropped on the next monitor pass, at
        /// most about a second later.
        /// </summary>
        public int ReceiveTimeout;             // seconds since last receive (0 = off)
        /// <summary>
        /// Gates most diagnostic output, but exceptions thrown by user handlers and the
        /// SocketException messages in OnReceive are logged even when it is false.
        /// </summary>
        public volatile bool LoggingEnabled;   // debug output enabled

        public StatusHandler StatusCallback = null;
        /// <summary>
        /// Each handler field is copied into a local before it is tested and called, so setting it
        /// to null from another thread between the test and the call does not throw.
        /// </summary>
        public ByteReceivedHandler ByteReceived = null;
        /// <summary>
        /// Called for every completed receive, before the byte and line handlers, and also when the
        /// count is 0 because the peer has closed.
        /// </summary>
        public DataReceivedHandler DataReceived = null;
        /// <summary>
        /// Gets the text up to each LF byte, with other control bytes dropped, decoded through
        /// TextEncoding. A pending partial line is also delivered on peer close and on timeout
        /// disconnects.
        /// </summary>
        public LineReceivedHandler LineReceived = null;
        public ClientAcceptedHandler ClientAccepted = null;
        public ClientDisconnectedHandler ClientDisconnected = null;
        /// <summary>
        /// Called just before ClientAccepted. Both run after the slot is filled and before the
        /// first receive is started, so neither can see received data yet.
        /// </summary>
        public ClientAcceptingHandler ClientAccepting = null;

        /// <summary>
        /// Replaced by Start2 and set to null by Stop. BeginAcceptNext and OnAccept read it once
        /// into a local and return quietly when it is null.
        /// </summary>
        public Socket ListenSocket;            // listener socket

        // ---------- Private state ----------
        private ConnectionSession[] clients = new ConnectionSession[MaxClients];
        /// <summary>
        /// Guards the clients array and the started flag. DisconnectClient itself does not lock, so
        /// its callers in this class hold this lock around it.
        /// </summary>
        private readonly object clientsLock = new object();
        /// <summary>
        /// Cleared by Stop to end MonitorLoop. Start2 sets it again before starting a new monitor
        /// thread.
        /// </summary>
        public volatile bool Running = true;
        /// <summary>
        /// Stays -1 until Bind and Listen succeed in Start2. Stop does not reset it.
        /// </summary>
        public int ListenPort = -1;
        /// <summary>
        /// Used both to decode received lines and to encode outgoing text. Every read of it in this
        /// class falls back to UTF-8 when it is null.
        /// </summary>
        public Encoding TextEncoding = Encoding.UTF8;
        /// <summary>
        /// Set during Stop so that BeginAcceptNext does not re-arm the accept while the listener is
        /// being closed. Stop's finally block clears it again.
        /// </summary>
        private volatile bool stopping;
        /// <summary>
        /// Makes Start2 run only once until Stop or a failed start clears it.
        /// </summary>
        private volatile bool started;
        /// <summary>
        /// Name/value store shared across threads through GetAttribute and SetAttribute. Nothing in
        /// this class reads it for socket behaviour.
        /// </summary>
        private readonly SortedList<string, string> attributes = new SortedList<string, string>();
        private readonly object attributesLock = new object();

        // ---------- Property-style getter/setter pairs ----------
        public string GetAttribute(string name)
        {
            // Reads under attributesLock. An unknown name yields the string from
            // StringTable.LookupString2 rather than null or an exception.
            lock (attributesLock)
            {
                if (attributes.ContainsKey(name)) { return attributes[name]; }
                return StringTable.LookupString2();
            }
        }
        public void SetAttribute(string name, string value)
        {
            lock (attributesLock)
            {
                // Inserts a new name or overwrites an existing one, so setting the same name twice
                // keeps only the last value.
                if (attributes.ContainsKey(name)) { attributes[name] = value; }
                else { attributes.Add(name, value); }
            }
        }

        public ConnectionSession GetClient(int index)
        {
            // An out-of-range index returns null, the same result as an empty slot, so callers
            // cannot tell the two apart.
            if (index < 0 || index >= MaxClients) { return null; }
            lock (clientsLock) { return clients[index]; }
        }
        /// <summary>
        /// Sets isSending, which picks the session for the Flagged broadcast variants. Empty slots
        /// and bad indexes are ignored, and DisconnectClient clears the flag.
        /// </summary>
        public void SetClientFlag(int index, bool value)
        {
            if (index < 0 || index >= MaxClients) { return; }
            lock (clientsLock)
            {
                ConnectionSession session = clients[index];
                if (session != null) { session.isSending = value; }
            }
        }
        /// <summary>
        /// Stores an arbitrary caller object on the session. Nothing in this class reads userState
        /// back.
        /// </summary>
        public void SetClientTag(int index, object value)
        {
            if (index < 0 || index >= MaxClients) { return; }
            lock (clientsLock)
            {
                ConnectionSession session = clients[index];
                if (session != null) { session.userState = value; }
            }
        }

        /// <summary>
        /// Builds one bracketed entry per occupied slot from the slot index, remote address and
        /// port, and text chosen by isReady and isSending. Empty slots add nothing, so with no
        /// clients the result is an empty string.
        /// </summary>
        public string DescribeClients()
        {
            StringBuilder text = new StringBuilder();
            lock (clientsLock)
            {
                for (int index = 0; index < MaxClients; index++)
                {
                    ConnectionSession session = clients[index];
                    if (session != null)
                    {
                        text.Append('[').Append(session.retryCount).Append(StringTable.LookupString158())
                          .Append(session.banner).Append('/').Append(session.target);
                        if (session.isReady) { text.Append(StringTable.LookupString159()); }
                        else { text.Append(StringTable.LookupString160()); }
                        if (session.isSending) { text.Append(StringTable.LookupString161()); }
                        else { text.Append(StringTable.LookupString162()); }
                        text.Append(StringTable.LookupString37());
                    }
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// Lists the slot index and remote address of each occupied slot after a fixed heading. Any
        /// exception is logged, and the text built so far is still returned.
        /// </summary>
        public string DumpClients()
        {
            StringBuilder text = new StringBuilder(StringTable.LookupString163());
            try
            {
                lock (clientsLock)
                {
                    for (int index = 0; index < MaxClients; index++)
                    {
                        ConnectionSession session = clients[index];
                        if (session != null)
                        {
                            text.Append('[').Append(index).Append(':').Append(session.banner).Append(StringTable.LookupString158());
                        }
                    }
                }
            }
            catch (Exception error)
            {
                if (LoggingEnabled) { Logger.LogExceptionDetails(StringTable.LookupString164(), error); }
            }
            return text.ToString();
        }

        /// <summary>
        /// Wraps one entry per occupied slot between a fixed opening and closing string. The entry
        /// shows startedAt, which OnReceive updates on every receive, so it holds the last receive
        /// time once data has arrived.
        /// </summary>
        public string BuildClientList()
        {
            StringBuilder text = new StringBuilder();
            text.Append(StringTable.LookupString165());
            lock (clientsLock)
            {
                for (int index = 0; index < MaxClients; index++)
                {
                    ConnectionSession session = clients[index];
                    if (session != null)
                    {
                        text.Append(StringTable.LookupString166()).Append(session.startedAt).Append(StringTable.LookupString167()).Append(session.banner)
                          .Append(StringTable.LookupString168());
                    }
                }
            }
            text.Append(StringTable.LookupString169());
            return text.ToString();
        }

        // ---------- Singleton ----------
        private static TcpServer instance = null;
        private static readonly object instanceLock = new object();

        /// <summary>
        /// Creates the shared instance on the first call, under instanceLock, so concurrent first
        /// callers get the same object. The public default constructor still allows separate
        /// instances.
        /// </summary>
        public static TcpServer GetInstance()
        {
            lock (instanceLock)
            {
                if (instance == null) { instance = new TcpServer(); }
                return instance;
            }
        }
        /// <summary>
        /// StartShared and StopShared act on the shared instance and create it if needed.
        /// </summary>
        public static void StartShared(int port) { GetInstance().StartOnPort(port); }
        public static void StopShared() { GetInstance().Stop(); }

        // ---------- Start ----------
        public void StartOnPort(int port) { Start2(port, 0, 0); }
        /// <summary>
        /// The start overloads differ only in the timeouts they pass. Zero leaves the matching
        /// check off.
        /// </summary>
        public void StartWithConnectTimeout(int port, int connectionTimeout) { Start2(port, connectionTimeout, 0); }
        public void Start2(int port, int connectionTimeout, int receiveTimeout)
        {
            // started is checked and set under clientsLock, so of two concurrent calls only one
            // goes on to build a listener and the other logs and returns.
            lock (clientsLock)
            {
                if (started)
                {
                    if (LoggingEnabled) { Logger.LogMessage(StringTable.LookupString170()); }
                    return;
                }
                // Clears any leftover stopping state so that BeginAcceptNext will arm the accept
                // below.
                stopping = false;
                started = true;
            }
            ConnectionTimeout = connectionTimeout;
            ReceiveTimeout = receiveTimeout;
            if (LoggingEnabled)
            {
                if (ConnectionTimeout > 0) { Logger.LogMessageWithColor(StringTable.LookupString171() + ConnectionTimeout.ToString(), 255, 150, 20); }
                if (ReceiveTimeout > 0) { Logger.LogMessageWithColor(StringTable.LookupString172() + ReceiveTimeout.ToString(), 255, 150, 20); }
            }
            try
            {
                // Binds on the IPv4 any-address only. Linger is turned off on the listener, and
                // OnAccept gives each accepted socket its own linger setting.
                ListenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                ListenSocket.ReceiveBufferSize = ReceiveBufferSize;
                ListenSocket.SendBufferSize = SendBufferSize;
                ListenSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Linger, new LingerOption(false, 0));
                ListenSocket.Bind(new IPEndPoint(IPAddress.Any, port));
                // Allows a backlog of 100 pending connections that the system may queue before
                // OnAccept takes them.
                ListenSocket.Listen(100);
                ListenPort = port;
                // Arms the first asynchronous accept. Each OnAccept then arms the next one,
                // forming a chain that lasts until the listener is closed or stopping is set.
                BeginAcceptNext();
                if (LoggingEnabled) { Logger.LogMessage(StringTable.LookupString173() + port.ToString()); }
                // Running is set before the monitor thread starts, so the thread's first loop test
                // passes.
                Running = true;
                // A background thread, so it does not keep the process alive on its own. It ticks
                // about once a second until Running is cleared.
                new Thread(new ThreadStart(MonitorLoop)) { IsBackground = true, Name = StringTable.LookupString174() }.Start();
            }
            catch (Exception error)
            {
                // A bind or listen failure, for example when the port is already in use, clears
                // started so a later call can try again. Running and ListenPort are left as they
                // were.
                started = false;
                if (LoggingEnabled) { Logger.LogExceptionDetails(StringTable.LookupString175(), error); }
            }
        }

        // ---------- BeginAccept chain ----------
        private void BeginAcceptNext()
        {
            // No new accept is armed while Stop is running, which is how the accept chain ends.
            if (stopping) { return; }
            Socket listener = ListenSocket;
            if (listener == null) { return; }
            try
            {
                // Passes the server as the async state, and OnAccept reads its server back from
                // that state.
                listener.BeginAccept(new AsyncCallback(OnAccept), this);
            }
            catch (ObjectDisposedException) { /* listener closed during shutdown */ }
            catch (Exception error)
            {
                if (LoggingEnabled) { Logger.LogExceptionDetails(StringTable.LookupString176(), error); }
            }
        }

        /// <summary>
        /// Handles completion of one accept: it finishes the accept, re-arms the next one, then
        /// claims a slot and starts receiving on the new socket.
        /// </summary>
        private void OnAccept(IAsyncResult result)
        {
            if (result == null) { return; }
            TcpServer server = (TcpServer)result.AsyncState;
            if (server == null) { return; }

            Socket client = null;
            try
            {
                Socket listener = server.ListenSocket;
                if (listener == null) { return; }
                // An ObjectDisposedException here means the listener was closed, so the chain ends
                // without re-arming. Any other failure re-arms the accept and drops only this
                // attempt.
                try { client = listener.EndAccept(result); }
                catch (ObjectDisposedException)
                {
                    if (LoggingEnabled) { Logger.LogMessageWithColor(StringTable.LookupString177(), 200, 200, 0); }
                    return;
                }
                catch (Exception error)
                {
                    if (LoggingEnabled) { Logger.LogExceptionDetails(StringTable.LookupString178(), error); }
                    server.BeginAcceptNext();
                    return;
                }
            }
            catch (Exception error)
            {
                if (LoggingEnabled) { Logger.LogExceptionDetails(StringTable.LookupString179(), error); }
                server.BeginAcceptNext();
                return;
            }

            // Re-armed before the slot is set up, so another connection can be accepted while this
            // one is still being processed.
            server.BeginAcceptNext();

            ConnectionSession session = null;
            int slot = -1;
            try
            {
                ClientAcceptingHandler accepting;
                ClientAcceptedHandler accepted;
                // The slot search and session setup happen under clientsLock, so two accepts
                // completing together never claim the same slot.
                lock (server.clientsLock)
                {
                    // Takes the lowest free index. For example, with slots 0 and 2 in use, a new
                    // client gets slot 1.
                    for (int index = 0; index < MaxClients; index++)
                    {
                        if (server.clients[index] == null)
                        {
                            session = new ConnectionSession();
                            // retryCount holds the slot index. Every ToClient helper and every
                            // disconnect path finds the session through it.
                            session.retryCount = index;
                            session.handler = server;
                            session.socket = client;
                            try
                            {
                                // Remote address and port go into banner and target, and local
                                // address and port into query and message, all as strings. If
                                // reading the endpoints throws, the rest of the session is still
                                // set up.
                                IPEndPoint remote = (IPEndPoint)client.RemoteEndPoint;
                                session.banner = remote.Address.ToString();
                                session.target = remote.Port.ToString();
                                IPEndPoint local = (IPEndPoint)client.LocalEndPoint;
                                session.query = local.Address.ToString();
                                session.message = local.Port.ToString();
                            }
                            catch { /* endpoint may be null on instantly-aborted sockets */ }
                            // Each session owns a 131072-byte receive buffer, the same length
                            // passed to every BeginReceive on it.
                            session.receiveBuffer = new byte[131072];
                            session.textBuffer.Length = 0;
                            // Both timestamps start at accept time. lastActivity feeds the
                            // connection timeout and startedAt the receive timeout.
                            session.lastActivity = DateTime.Now;
                            session.startedAt = DateTime.Now;
                            // isReady is the gate checked by OnReceive and the send helpers, and
                            // DisconnectClient checks it before firing ClientDisconnected.
                            session.isReady = true;
                            server.clients[index] = session;
                            slot = index;
                            break;
                        }
                    }
                }
                // Every one of the MaxClients slots is occupied, so the socket is closed and no
                // handler hears of it.
                if (slot == -1)
                {
                    if (LoggingEnabled) { Logger.LogMessageWithColor(StringTable.LookupString180(), 255, 150, 20); }
                    try { client.Close(); } catch { }
                    return;
                }
                try
                {
                    // Each client socket lingers up to one second on close so queued output can
                    // still go out. NoDelay is copied now, so later changes apply only to new
                    // connections.
                    client.LingerState = new LingerOption(true, 1);
                    client.NoDelay = server.NoDelay;
                }
                catch { }

                if (LoggingEnabled)
                {
                    Logger.LogMessageWithColor(StringTable.LookupString181() + slot.ToString() + StringTable.LookupString182() + session.banner + StringTable.LookupString183() + session.target, 255, 150, 20);
                }

                // The handlers run outside clientsLock. Their exceptions are logged whatever
                // LoggingEnabled says and do not stop the connection from being set up.
                accepting = server.ClientAccepting;
                if (accepting != null)
                {
                    try { accepting(session); }
                    catch (Exception ex) { Logger.LogExceptionDetails(StringTable.LookupString184(), ex); }
                }
                accepted = server.ClientAccepted;
                if (accepted != null)
                {
                    try { accepted(session); }
                    catch (Exception ex) { Logger.LogExceptionDetails(StringTable.LookupString185(), ex); }
                }

                try
                {
                    // Starts the receive chain with the session as state. If this throws, the slot
                    // is released through DisconnectClientSafely, which also fires
                    // ClientDisconnected because isReady is already true.
                    client.BeginReceive(session.receiveBuffer, 0, 131072, SocketFlags.None,
                        new AsyncCallback(this.OnReceive), session);
                }
                catch (Exception ex)
                {
                    if (LoggingEnabled) { Logger.LogExceptionDetails(StringTable.LookupString186() + slot.ToString() + StringTable.LookupString187(), ex); }
                    server.DisconnectClientSafely(slot, StringTable.LookupString188());
                }
            }
            catch (Exception ex)
            {
                if (LoggingEnabled) { Logger.LogExceptionDetails(StringTable.LookupString189(), ex); }
                // If a slot was claimed, the full disconnect path releases it; otherwise only the
                // socket is closed.
                if (slot >= 0) { server.DisconnectClientSafely(slot, StringTable.LookupString190()); }
                else { try { client.Close(); } catch { } }
            }
        }

        // ---------- Stop ----------
        public void Stop()
        {
            // stopping, started and Running are set before clients are touched, so accepts stop
            // re-arming and the monitor loop ends on its next check.
            try
            {
                if (LoggingEnabled) { Logger.LogMessageWithColor(StringTable.LookupString191(), 255, 150, 20); }
                stopping = true;
                started = false;
                Running = false;

                int[] indexes;
                // Copies the occupied indexes under the lock, then disconnects each one outside it
                // through DisconnectClientSafely, which takes the lock per slot.
                // ClientDisconnected fires for each session that was ready.
                lock (clientsLock)
                {
                    List<int> active = new List<int>();
                    for (int index = 0; index < MaxClients; index++) { if (clients[index] != null) { active.Add(index); } }
                    indexes = active.ToArray();
                }
                foreach (int index in indexes) { DisconnectClientSafely(index, StringTable.LookupString192()); }

                // Closing the listener ends the pending accept with an error, and OnAccept's
                // ObjectDisposedException branch then returns without re-arming.
                Socket listener = ListenSocket;
                if (listener != null)
                {
                    try { listener.Close(); } catch { }
                    ListenSocket = null;
                }
            }
            catch (Exception error)
            {
                if (LoggingEnabled) { Logger.LogExceptionDetails(StringTable.LookupString193(), error); }
            }
            finally { stopping = false; }
        }

        // ---------- Close connection ----------
        public void DisconnectClientSafely(int index, string reason)
        {
            // Locking wrapper for DisconnectClient. Monitor locks are re-entrant, so calling it
            // from code that already holds clientsLock on the same thread is allowed.
            lock (clientsLock) { DisconnectClient(index, reason); }
        }
        /// <summary>
        /// A bad index or an empty slot does nothing. That makes disconnecting the same slot twice
        /// harmless, because the first call clears the slot in its finally block even if closing
        /// throws.
        /// </summary>
        public void DisconnectClient(int index, string reason)
        {
            if (index < 0 || index >= MaxClients) { return; }
            ConnectionSession session = clients[index];
            if (session == null) { return; }
            if (LoggingEnabled) { Logger.LogMessageWithColor(StringTable.LookupString181() + index.ToString() + StringTable.LookupString194() + reason, 255, 150, 20); }

            // Clearing isReady first makes any pending OnReceive for this session return without
            // reading, and stops the send helpers from using it.
            session.isSending = false;
            bool wasReady = session.isReady;
            session.isReady = false;
            try
            {
                if (session.socket != null)
                {
                    session.textBuffer.Length = 0;
                    // Shutdown is only tried on a connected socket, and each step swallows its own
                    // errors so that Close still runs.
                    try { if (session.socket.Connected) { session.socket.Shutdown(SocketShutdown.Both); } } catch { }
                    try { session.socket.Close(); } catch { }
                    session.socket = null;
                }
                // ClientDisconnected fires only for sessions that were ready, so it is raised at
                // most once per session. It runs while clientsLock is held.
                if (wasReady)
                {
                    ClientDisconnectedHandler disconnected = ClientDisconnected;
                    if (disconnected != null) { try { disconnected(session); } catch (Exception ex) { Logger.LogExceptionDetails(StringTable.LookupString195(), ex); } }
                }
                if (LoggingEnabled) { Logger.LogMessageWithColor(StringTable.LookupString181() + index.ToString() + StringTable.LookupString183() + session.protocolName + StringTable.LookupString196(), 255, 150, 20); }
            }
            catch (Exception ex)
            {
                if (LoggingEnabled) { Logger.LogExceptionDetails(StringTable.LookupString186() + index.ToString() + StringTable.LookupString183() + session.protocolName + StringTable.LookupString197(), ex); }
                try { if (session != null) { session.socket = null; } } catch { }
            }
            finally { clients[index] = null; }
        }

        // ---------- BeginReceive completion ----------
        private void OnReceive(IAsyncResult result)
        {
            // Handles completion of one receive for a session: it reads the byte count, feeds the
            // handlers, and then either re-arms the receive or disconnects.
            if (result == null) { return; }
            ConnectionSession session = (ConnectionSession)result.AsyncState;
            if (session == null) { return; }
            if (session.socket == null) { return; }
            // A session that DisconnectClient has already marked not ready drops its partial line
            // here and ends its receive chain.
            if (!session.isReady)
            {
                if (LoggingEnabled) { Logger.LogMessageWithColor(StringTable.LookupString181() + session.retryCount.ToString() + StringTable.LookupString183() + session.protocolName + StringTable.LookupString198(), 200, 200, 0); }
                session.textBuffer.Length = 0;
                return;
            }

            int received = 0;
            try
            {
                // An ObjectDisposedException means the socket was closed under this receive. The
                // chain just ends, and slot cleanup is left to whoever closed it.
                try { received = session.socket.EndReceive(result); }
                catch (ObjectDisposedException)
                {
                    if (LoggingEnabled) { Logger.LogMessageWithColor(StringTable.LookupString181() + session.retryCount.ToString() + StringTable.LookupString183() + session.protocolName + StringTable.LookupString199(), 200, 200, 0); }
                    return;
                }
                // startedAt is refreshed on every completion, including a zero-byte one, and this
                // is what resets the receive timeout.
                session.startedAt = DateTime.Now;

                DataReceivedHandler dataHandler = DataReceived;
                if (dataHandler != null)
                {
                    // The handler gets the session's buffer by reference, plus the byte count,
                    // which is 0 when the peer has closed.
                    try { dataHandler(session, ref session.receiveBuffer, received); }
                    catch (Exception ex) { Logger.LogExceptionDetails(StringTable.LookupString200(), ex); }
                }

                if (received > 0)
                {
                    ByteReceivedHandler byteHandler = ByteReceived;
                    LineReceivedHandler lineHandler = LineReceived;
                    // The byte loop is skipped entirely when neither a byte nor a line handler is
                    // set, so textBuffer only fills while LineReceived is set.
                    if (byteHandler != null || lineHandler != null)
                    {
                        for (int position = 0; position < received; position++)
                        {
                            byte value = session.receiveBuffer[position];
                            if (byteHandler != null) { try { byteHandler(session, value); } catch (Exception ex) { Logger.LogExceptionDetails(StringTable.LookupString201(), ex); } }
                            if (lineHandler != null)
                            {
                                // Bytes below 32 other than LF are dropped, so CR, tab and other
                                // control bytes never reach a line. Bytes of 128 and above pass
                                // through as chars and are decoded along with the line.
                                if (value < 32)
                                {
                                    if (value == 10)
                                    {
                                        // For the bytes 'h', 'i', 13, 10, the buffer holds "hi"
                                        // when the LF arrives, because the CR was dropped, and the
                                        // handler gets "hi". An empty line is delivered as an
                                        // empty string.
                                        string line = DecodeLine(session.textBuffer.ToString(), TextEncoding);
                                        session.textBuffer.Length = 0;
                                        try { lineHandler(session, line); } catch (Exception ex) { Logger.LogExceptionDetails(StringTable.LookupString202(), ex); }
                                        if (LoggingEnabled) { Logger.LogErrorWithColor(StringTable.LookupString181() + session.retryCount.ToString() + StringTable.LookupString183() + session.protocolName + StringTable.LookupString203() + line, 255, 150, 20); }
                                    }
                                }
                                else
                                {
                                    // Each byte is stored as one char of the same value, so
                                    // DecodeLine can rebuild the exact byte sequence.
                                    session.textBuffer.Append((char)value);
                                }
                            }
                        }
                    }
                }
                else if (session.isReady)
                {
                    // A zero count means the peer closed its side. Any unterminated text is
                    // delivered as a final line before the slot is released.
                    if (LoggingEnabled) { Logger.LogMessageWithColor(StringTable.LookupString181() + session.retryCount.ToString() + StringTable.LookupString183() + session.protocolName + StringTable.LookupString204(), 255, 150, 20); }
                    if (session.textBuffer.Length > 0)
                    {
                        string line = DecodeLine(session.textBuffer.ToString(), TextEncoding);
                        session.textBuffer.Length = 0;
                        LineReceivedHandler lineHandler = LineReceived;
                        if (lineHandler != null) { try { lineHandler(session, line); } catch (Exception ex) { Logger.LogExceptionDetails(StringTable.LookupString202(), ex); } }
                        if (LoggingEnabled) { Logger.LogErrorWithColor(StringTable.LookupString181() + session.retryCount.ToString() + StringTable.LookupString183() + session.protocolName + StringTable.LookupString203() + line, 255, 150, 20); }
                    }
                    // The slot is found through retryCount, the index stored at accept time.
                    DisconnectClientSafely(session.retryCount, StringTable.LookupString205());
                    return;
                }

                // Re-arms only while the session is still ready and has a socket, so a handler
                // that disconnected this client ends the chain.
                if (session.isReady && session.socket != null)
                {
                    try
                    {
                        session.socket.BeginReceive(session.receiveBuffer, 0, 131072, SocketFlags.None,
                            new AsyncCallback(this.OnReceive), session);
                    }
                    catch (ObjectDisposedException) { /* shutdown */ }
                    catch (Exception ex)
                    {
                        if (LoggingEnabled) { Logger.LogExceptionDetails(StringTable.LookupString181() + session.retryCount.ToString() + StringTable.LookupString206(), ex); }
                        if (session.isReady) { DisconnectClientSafely(session.retryCount, StringTable.LookupString207()); }
                    }
                }
            }
            catch (SocketException ex)
            {
                // Every socket error ends in a disconnect; this branch only chooses how to log it.
                // Reset or aborted connections and aborted operations get a short message, and any
                // other error gets full details with its managed and native codes.
                SocketError error = ex.SocketErrorCode;
                int code = (int)error;
                if (error == SocketError.ConnectionReset || error == SocketError.ConnectionAborted)
                {
                    Logger.LogMessage(StringTable.LookupString186() + session.retryCount.ToString() + StringTable.LookupString183() + session.protocolName + StringTable.LookupString208() + error.ToString() + StringTable.LookupString209());
                }
                else if (error == SocketError.OperationAborted)
                {
                    Logger.LogMessage(StringTable.LookupString186() + session.retryCount.ToString() + StringTable.LookupString183() + session.protocolName + StringTable.LookupString210());
                }
                else
                {
                    Logger.LogExceptionDetails(StringTable.LookupString186() + session.retryCount.ToString() + StringTable.LookupString183() + session.protocolName + StringTable.LookupString211() + code.ToString() + StringTable.LookupString212() + ex.NativeErrorCode.ToString(), ex);
                }
                // The disconnect reason carries the numeric SocketError value.
                DisconnectClientSafely(session.retryCount, StringTable.LookupString213() + code.ToString() + StringTable.LookupString209());
            }
            catch (Exception ex)
            {
                if (LoggingEnabled) { Logger.LogExceptionDetails(StringTable.LookupString186() + session.retryCount.ToString() + StringTable.LookupString183() + session.protocolName + StringTable.LookupString214(), ex); }
                // Any other exception in this path also releases the slot.
                DisconnectClientSafely(session.retryCount, StringTable.LookupString215());
            }
        }

        // ---------- Timeout monitor ----------
        private void MonitorLoop()
        {
            // Checks about once a second, so a timeout can fire up to a second late. Running is
            // tested again after the sleep, so Stop ends the loop without another pass.
            while (Running)
            {
                try { Thread.Sleep(1000); } catch { }
                if (!Running) { break; }
                // An exception in one pass is logged and the loop keeps running.
                try { CheckTimeouts(clients); }
                catch (Exception error) { if (LoggingEnabled) { Logger.LogExceptionDetails(StringTable.LookupString216(), error); } }
            }
        }

        private void CheckTimeouts(ConnectionSession[] sessions)
        {
            // Runs under clientsLock, which is why it calls DisconnectClient directly instead of
            // the locking wrapper.
            lock (clientsLock)
            {
                if (ConnectionTimeout > 0)
                {
                    for (int index = 0; index < MaxClients; index++)
                    {
                        ConnectionSession session = sessions[index];
                        if (session != null)
                        {
                            TimeSpan elapsed = DateTime.Now - session.lastActivity;
                            // A negative elapsed time, as when the system clock is set back, also
                            // counts as expired. With ConnectionTimeout at 60, a session accepted
                            // 61 seconds ago is dropped on this pass.
                            if (elapsed.TotalSeconds > ConnectionTimeout || elapsed.TotalSeconds < 0d)
                            {
                                // FlushLine delivers any unterminated text before the session
                                // goes, and DisconnectClient then fires ClientDisconnected.
                                FlushLine(session);
                                DisconnectClient(index, StringTable.LookupString217());
                                if (LoggingEnabled) { Logger.LogMessageWithColor(StringTable.LookupString181() + index.ToString() + StringTable.LookupString218(), 255, 220, 20); }
                            }
                        }
                    }
                }
                // A session removed by the first loop leaves an empty slot, which this loop skips.
                if (ReceiveTimeout > 0)
                {
                    for (int index = 0; index < MaxClients; index++)
                    {
                        ConnectionSession session = sessions[index];
                        if (session != null)
                        {
                            TimeSpan elapsed = DateTime.Now - session.startedAt;
                            if (elapsed.TotalSeconds > ReceiveTimeout || elapsed.TotalSeconds < 0d)
                            {
                                FlushLine(session);
                                DisconnectClient(index, StringTable.LookupString219());
                                if (LoggingEnabled) { Logger.LogMessageWithColor(StringTable.LookupString181() + index.ToString() + StringTable.LookupString220(), 255, 220, 20); }
                            }
                        }
                    }
                }
                // Also releases any session whose isClosed flag is set, even when neither timeout
                // is configured.
                for (int index = 0; index < MaxClients; index++)
                {
                    ConnectionSession session = sessions[index];
                    if (session != null && session.isClosed)
                    {
                        DisconnectClient(index, StringTable.LookupString221());
                    }
                }
            }
        }

        /// <summary>
        /// Delivers the pending partial line through LineReceived and empties the buffer. A null
        /// session or an empty buffer does nothing.
        /// </summary>
        private void FlushLine(ConnectionSession session)
        {
            if (session == null || session.textBuffer.Length == 0) { return; }
            string line = DecodeLine(session.textBuffer.ToString(), TextEncoding);
            session.textBuffer.Length = 0;
            LineReceivedHandler lineHandler = LineReceived;
            if (lineHandler != null) { try { lineHandler(session, line); } catch (Exception ex) { Logger.LogExceptionDetails(StringTable.LookupString222(), ex); } }
        }

        // Received bytes are kept one char each until the line ends; the line is then decoded.
        internal static string DecodeLine(string raw, Encoding encoding)
        {
            // Each char is narrowed back to one byte. For example, the UTF-8 bytes 0xC3 0xA9
            // arrive as two chars and decode to the single character é.
            byte[] bytes = new byte[raw.Length];
            for (int i = 0; i < raw.Length; i++) { bytes[i] = (byte)raw[i]; }
            // A null encoding falls back to UTF-8, and invalid byte sequences are left to the
            // chosen encoding's own fallback.
            return (encoding ?? Encoding.UTF8).GetString(bytes);
        }

        // ---------- Send helpers ----------
        private static bool IsValidIndex(int index) { return index >= 0 && index < MaxClients; }

        /// <summary>
        /// Looks the session up under clientsLock, then sends outside it. Unknown slots, null text,
        /// missing sockets and sessions that are not ready are skipped without error.
        /// </summary>
        public void SendText(int index, string text)
        {
            if (!IsValidIndex(index) || text == null) { return; }
            ConnectionSession session;
            lock (clientsLock) { session = clients[index]; }
            if (session == null || session.socket == null || !session.isReady) { return; }
            try
            {
                byte[] data = (TextEncoding ?? Encoding.UTF8).GetBytes(text);
                // Sends are serialised on the array's SyncRoot, a different lock from clientsLock,
                // so a blocking send does not hold up accepts or the monitor. The socket is
                // checked again because a disconnect may have cleared it in the meantime.
                lock (clients.SyncRoot)
                {
                    if (session.socket != null) { session.socket.Send(data); }
                }
            }
            catch (Exception ex)
            {
                if (LoggingEnabled) { Logger.LogExceptionDetails(StringTable.LookupString223() + index.ToString() + StringTable.LookupString224() + text, ex); }
                // Any send failure releases the slot, which fires ClientDisconnected if the
                // session was ready.
                DisconnectClientSafely(index, StringTable.LookupString225());
            }
        }
        /// <summary>
        /// The ToClient forms reach the session through the slot index held in retryCount.
        /// </summary>
        public void SendTextToClient(ConnectionSession session, string text) { if (session != null) { SendText(session.retryCount, text); } }
        /// <summary>
        /// Appends the suffix from LookupString37 before encoding, the same suffix the Line
        /// broadcasts add.
        /// </summary>
        public void SendLine(int index, string text) { SendText(index, text + StringTable.LookupString37()); }
        public void SendLineToClient(ConnectionSession session, string text) { if (session != null) { SendLine(session.retryCount, text); } }

        /// <summary>
        /// Sends count bytes starting at offset. The array is passed by reference but is never
        /// replaced here.
        /// </summary>
        public void SendBytes(int index, ref byte[] data, int offset, int count)
        {
            if (!IsValidIndex(index) || data == null) { return; }
            ConnectionSession session;
            lock (clientsLock) { session = clients[index]; }
            if (session == null || session.socket == null || !session.isReady) { return; }
            try
            {
                lock (clients.SyncRoot) { if (session.socket != null) { session.socket.Send(data, offset, count, SocketFlags.None); } }
            }
            catch (Exception ex)
            {
                if (LoggingEnabled) { Logger.LogExceptionDetails(StringTable.LookupString223() + index.ToString() + StringTable.LookupString226() + count.ToString(), ex); }
                DisconnectClientSafely(index, StringTable.LookupString227());
            }
        }
        public void SendBytesToClient(ConnectionSession session, ref byte[] data, int offset, int count) { if (session != null) { SendBytes(session.retryCount, ref data, offset, count); } }

        /// <summary>
        /// Sends the whole array. The broadcasts use it so that text is encoded once and shared by
        /// all clients.
        /// </summary>
        public void SendRawBytes(int index, ref byte[] data)
        {
            if (!IsValidIndex(index) || data == null) { return; }
            ConnectionSession session;
            lock (clientsLock) { session = clients[index]; }
            if (session == null || session.socket == null || !session.isReady) { return; }
            try
            {
                lock (clients.SyncRoot) { if (session.socket != null) { session.socket.Send(data); } }
            }
            catch (Exception ex)
            {
                if (LoggingEnabled) { Logger.LogExceptionDetails(StringTable.LookupString223() + index.ToString() + StringTable.LookupString228(), ex); }
                DisconnectClientSafely(index, StringTable.LookupString227());
            }
        }
        public void SendRawBytesToClient(ConnectionSession session, ref byte[] data) { if (session != null) { SendRawBytes(session.retryCount, ref data); } }

        public void SendByte(int index, byte value)
        {
            if (!IsValidIndex(index)) { return; }
            ConnectionSession session;
            lock (clientsLock) { session = clients[index]; }
            if (session == null || session.socket == null || !session.isReady) { return; }
            try
            {
                // Wraps the single byte in a new one-element array on each call.
                byte[] data = new byte[] { value };
                lock (clients.SyncRoot) { if (session.socket != null) { session.socket.Send(data); } }
            }
            catch (Exception ex)
            {
                if (LoggingEnabled) { Logger.LogExceptionDetails(StringTable.LookupString223() + index.ToString() + StringTable.LookupString229() + value.ToString(), ex); }
                DisconnectClientSafely(index, StringTable.LookupString230());
            }
        }
        public void SendByteToClient(ConnectionSession session, byte value) { if (session != null) { SendByte(session.retryCount, value); } }

        // ---------- Connection-list snapshots ----------
        private List<int> AllClientIndexes()
        {
            // The snapshot is taken under the lock and the sends happen afterwards, so a slot
            // emptied in between is skipped by the send helper's own checks.
            List<int> indexes = new List<int>();
            lock (clientsLock) { for (int index = 0; index < MaxClients; index++) { if (clients[index] != null) { indexes.Add(index); } } }
            return indexes;
        }
        private List<int> FlaggedClientIndexes()
        {
            // The same snapshot, limited to sessions whose isSending flag was set through
            // SetClientFlag.
            List<int> indexes = new List<int>();
            lock (clientsLock)
            {
                for (int index = 0; index < MaxClients; index++)
                {
                    ConnectionSession session = clients[index];
                    if (session != null && session.isSending) { indexes.Add(index); }
                }
            }
            return indexes;
        }

        // ---------- Broadcast ----------
        public void BroadcastBytes(ref byte[] data, int offset, int count)
        {
            // Each send is independent: a client that fails is disconnected and the remaining
            // clients still receive the data.
            foreach (int index in AllClientIndexes()) { SendBytes(index, ref data, offset, count); }
        }
        public void BroadcastByte(byte value)
        {
            foreach (int index in AllClientIndexes()) { SendByte(index, value); }
        }
        public void BroadcastText(string text)
        {
            // Null text is ignored, but unlike the Except variants an empty string still goes
            // through the send loop.
            if (text == null) { return; }
            // Encoded once with TextEncoding and shared by every send.
            byte[] data = (TextEncoding ?? Encoding.UTF8).GetBytes(text);
            foreach (int index in AllClientIndexes()) { SendRawBytes(index, ref data); }
        }
        public void BroadcastLine(string text)
        {
            if (text == null) { return; }
            byte[] data = (TextEncoding ?? Encoding.UTF8).GetBytes(text + StringTable.LookupString37());
            foreach (int index in AllClientIndexes()) { SendRawBytes(index, ref data); }
        }
        /// <summary>
        /// Flagged variants reach only the sessions marked through SetClientFlag.
        /// </summary>
        public void BroadcastBytesFlagged(ref byte[] data, int offset, int count)
        {
            foreach (int index in FlaggedClientIndexes()) { SendBytes(index, ref data, offset, count); }
        }
        public void BroadcastByteFlagged(byte value)
        {
            foreach (int index in FlaggedClientIndexes()) { SendByte(index, value); }
        }
        public void BroadcastTextFlagged(string text)
        {
            if (text == null) { return; }
            byte[] data = (TextEncoding ?? Encoding.UTF8).GetBytes(text);
            foreach (int index in FlaggedClientIndexes()) { SendRawBytes(index, ref data); }
        }
        public void BroadcastLineFlagged(string text)
        {
            if (text == null) { return; }
            byte[] data = (TextEncoding ?? Encoding.UTF8).GetBytes(text + StringTable.LookupString37());
            foreach (int index in FlaggedClientIndexes()) { SendRawBytes(index, ref data); }
        }

        public void BroadcastBytesExcept(int excluded, ref byte[] data, int offset, int count)
        {
            // Except variants skip one slot index, and a zero count returns before any snapshot is
            // taken.
            if (count == 0) { return; }
            foreach (int index in AllClientIndexes()) { if (index != excluded) { SendBytes(index, ref data, offset, count); } }
        }
        public void BroadcastByteExcept(int excluded, byte value)
        {
            foreach (int index in AllClientIndexes()) { if (index != excluded) { SendByte(index, value); } }
        }
        public void BroadcastTextExcept(int excluded, string text)
        {
            // Null or empty text returns early, before encoding.
            if (string.IsNullOrEmpty(text)) { return; }
            byte[] data = (TextEncoding ?? Encoding.UTF8).GetBytes(text);
            foreach (int index in AllClientIndexes()) { if (index != excluded) { SendRawBytes(index, ref data); } }
        }
        public void BroadcastLineExcept(int excluded, string text)
        {
            if (string.IsNullOrEmpty(text)) { return; }
            byte[] data = (TextEncoding ?? Encoding.UTF8).GetBytes(text + StringTable.LookupString37());
            foreach (int index in AllClientIndexes()) { if (index != excluded) { SendRawBytes(index, ref data); } }
        }

        public void BroadcastBytesFlaggedExcept(int excluded, ref byte[] data, int offset, int count)
        {
            if (count == 0) { return; }
            foreach (int index in FlaggedClientIndexes()) { if (index != excluded) { SendBytes(index, ref data, offset, count); } }
        }
        public void BroadcastByteFlaggedExcept(int excluded, byte value)
        {
            foreach (int index in FlaggedClientIndexes()) { if (index != excluded) { SendByte(index, value); } }
        }
        public void BroadcastTextFlaggedExcept(int excluded, string text)
        {
            // Same early return and single encoding as the other text broadcasts, restricted to
            // flagged sessions.
            if (string.IsNullOrEmpty(text)) { return; }
            byte[] data = (TextEncoding ?? Encoding.UTF8).GetBytes(text);
            foreach (int index in FlaggedClientIndexes()) { if (index != excluded) { SendRawBytes(index, ref data); } }
        }
        public void BroadcastLineFlaggedExcept(int excluded, string text)
        {
            if (string.IsNullOrEmpty(text)) { return; }
            byte[] data = (TextEncoding ?? Encoding.UTF8).GetBytes(text + StringTable.LookupString37());
            foreach (int index in FlaggedClientIndexes()) { if (index != excluded) { SendRawBytes(index, ref data); } }
        }

        // ---------- Delegate declarations ----------
        public delegate void ByteReceivedHandler(ConnectionSession session, byte value);
        /// <summary>
        /// The buffer is passed by reference, so the handler works on the session's own array
        /// rather than a copy.
        /// </summary>
        public delegate void DataReceivedHandler(ConnectionSession session, ref byte[] data, int count);
        /// <summary>
        /// The line excludes the LF and any control bytes that were dropped.
        /// </summary>
        public delegate void LineReceivedHandler(ConnectionSession session, string line);
        public delegate void ClientAcceptedHandler(ConnectionSession session);
        public delegate void ClientDisconnectedHandler(ConnectionSession session);
        public delegate void ClientAcceptingHandler(ConnectionSession session);
        public delegate void StatusHandler(ConnectionSession session, string text, int code);
    }
}
