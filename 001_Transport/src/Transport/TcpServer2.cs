/*
 * Holds at most one TCP client socket at a time on an IPv4 port and raises delegate events for
 * received buffers, single bytes and LF-ended lines, with methods to send bytes and text back.
 * StartListening binds the socket and arms one asynchronous accept. AcceptCallback stores the
 * client in ClientSocket, fires the connect handlers and starts the receive loop; on that path no
 * new accept is armed until Disconnect releases the client. ReceiveCallback feeds the handlers and
 * re-arms itself while IsConnected holds. Zero-byte reads, socket errors and send failures end in
 * Disconnect, which re-arms the accept.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Transport
{
    public class TcpServer2
    {
        /// <summary>
        /// The shared instance behind the static Start and Stop, created lazily by GetInstance
        /// under instanceLock.
        /// </summary>
        private static TcpServer2 instance = null;
        private static readonly object instanceLock = new object();
        public const int ReceiveBufferSize = 65536;
        public const int SendBufferSize = 65536;
        public const int AcceptBufferSize = 65536;

        /// <summary>
        /// Key-value settings, read and written in GetSetting and SetSetting under settingsLock.
        /// </summary>
        private readonly System.Collections.Generic.SortedList<string, string> settings = new System.Collections.Generic.SortedList<string, string>();
        /// <summary>
        /// Inserted into every log line this class writes, between a table prefix and the message
        /// text.
        /// </summary>
        public string LogPrefix = App.Text.StringTable.LookupString302();
        private readonly object settingsLock = new object();

        /// <summary>
        /// Each handler field is read once into a local before it is called. Setting a field to
        /// null from another thread between the check and the call therefore can't cause a null
        /// invocation. Every call is wrapped in its own try, so a throwing handler is logged and
        /// the remaining handlers still run.
        /// </summary>
        public TcpServer2.ByteReceivedHandler ByteReceived;

        public TcpServer2.ClientByteHandler ClientByteReceived;

        public TcpServer2.BufferReceivedHandler BufferReceived;

        public TcpServer2.ClientBufferHandler ClientBufferReceived;

        public TcpServer2.LineReceivedHandler LineReceived;

        public TcpServer2.ClientLineHandler ClientLineReceived;

        public TcpServer2.ConnectedHandler Connected;

        public TcpServer2.ClientConnectedHandler ClientConnected;

        /// <summary>
        /// RemoteAddress and RemotePort are set from the accepted socket's remote end point.
        /// Disconnect and StopListening reset them to the LookupString2 value.
        /// </summary>
        public string RemoteAddress = App.Text.StringTable.LookupString2();

        public string RemotePort = App.Text.StringTable.LookupString2();

        public TcpServer2.DisconnectedHandler Disconnected;

        public TcpServer2.ClientDisconnectedHandler ClientDisconnected;

        private readonly object socketLock = new object();

        /// <summary>
        /// The one accepted connection. It is swapped under socketLock, and readers copy it to a
        /// local under the same lock so that a concurrent Disconnect can't clear it in the middle
        /// of a call.
        /// </summary>
        public Socket ClientSocket;

        /// <summary>
        /// Written by StartListening and set to null by StopListening. BeginAcceptNext and
        /// AcceptCallback copy it to a local and return when it is null.
        /// </summary>
        public Socket ListenSocket;

        /// <summary>
        /// Used when sending, and to decode each received line.
        /// </summary>
        public Encoding TextEncoding = Encoding.UTF8;

        /// <summary>
        /// True from a successful accept until Disconnect. It is volatile because the receive
        /// callback and sending threads read it outside socketLock.
        /// </summary>
        public volatile bool IsConnected;

        /// <summary>
        /// Copied to the client's NoDelay option at accept time, so changing it later does not
        /// affect a connection already open.
        /// </summary>
        public volatile bool UseNoDelay;

        public volatile bool VerboseLogging;

        /// <summary>
        /// While StopListening runs, stopping blocks BeginAcceptNext and the accept re-arm in
        /// Disconnect.
        /// </summary>
        private volatile bool stopping;

        /// <summary>
        /// Makes a second StartListening return early until StopListening or a failed start clears
        /// it.
        /// </summary>
        private volatile bool listening;

        /// <summary>
        /// A single buffer shared by every receive. The handlers and the byte loop read it between
        /// EndReceive and the next BeginReceive, which refills the same array.
        /// </summary>
        public byte[] receiveBuffer = new byte[65536];

        /// <summary>
        /// Holds the partial line between receives. It is cleared on accept and on Disconnect so
        /// that text from one client never prefixes another client's first line.
        /// </summary>
        public StringBuilder lineBuffer = new StringBuilder();
        private readonly object lineLock = new object();

        public string GetSetting(string key)
        {
            lock (settingsLock)
            {
                // A missing key returns StringTable.LookupString2 rather than throwing.
                if (settings.ContainsKey(key))
                {
                    return settings[key];
                }
                return App.Text.StringTable.LookupString2();
            }
        }

        public void SetSetting(string key, string value)
        {
            lock (settingsLock)
            {
                // An existing key is overwritten, and Add is reached only for a new key, so
                // setting a key twice never throws.
                if (settings.ContainsKey(key))
                {
                    settings[key] = value;
                    return;
                }
                settings.Add(key, value);
            }
        }

        public static TcpServer2 GetInstance()
        {
            // The lock makes the check and the creation one step, so concurrent first callers get
            // the same instance.
            lock (instanceLock)
            {
                var server = instance;
                if (server == null)
                {
                    server = new TcpServer2();
                    instance = server;
                }
                return server;
            }
        }

        /// <summary>
        /// Static Start and Stop act only on the shared GetInstance object; an instance built with
        /// new is not affected.
        /// </summary>
        public static void Start(int port)
        {
            GetInstance().StartListening(port);
        }

        public static void Stop()
        {
            GetInstance().StopListening();
        }

        public void StartListening(int port)
        {
            lock (socketLock)
            {
                // The flag is checked and set under socketLock, so of two concurrent calls only
                // one goes on to build the socket. The other returns and, when verbose, logs.
                if (listening)
                {
                    if (VerboseLogging)
                    {
                        Toolkit.Logger.LogMessage(App.Text.StringTable.LookupString280() + LogPrefix + App.Text.StringTable.LookupString281());
                    }
                    return;
                }
                stopping = false;
                listening = true;
            }
            try
            {
                ListenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                ListenSocket.ReceiveBufferSize = 65536;
                ListenSocket.SendBufferSize = 65536;
                // With linger off, closing the listening socket returns at once.
                ListenSocket.SetSocketOption(SocketOptionLevel.Socket,
                    SocketOptionName.Linger, new LingerOption(false, 0));
                // Binds every local IPv4 address on the port, with a backlog of 100 pending
                // connections. If Bind or Listen throws, for example on a port already in use, the
                // catch clears listening so that a later StartListening can try again.
                ListenSocket.Bind(new IPEndPoint(IPAddress.Any, port));
                ListenSocket.Listen(100);

                // Only one accept is armed. The next one waits until this client is refused, fails
                // or disconnects.
                BeginAcceptNext();

                if (VerboseLogging)
                {
                    Toolkit.Logger.LogMessageWithColor(
                        App.Text.StringTable.LookupString233() + LogPrefix + App.Text.StringTable.LookupString282() + port.ToString(), 200, 200, 0);
                }
            }
            catch (Exception ex)
            {
                listening = false;
                Toolkit.Logger.LogExceptionDetails(App.Text.StringTable.LookupString280() + LogPrefix + App.Text.StringTable.LookupString283(), ex);
            }
        }

        /// <summary>
        /// Arms one asynchronous accept on the current listener. It is called from StartListening,
        /// after a refused or failed accept, and from Disconnect.
        /// </summary>
        private void BeginAcceptNext()
        {
            // Returns without arming while StopListening runs or once the listener is gone, so a
            // closed socket is never reused.
            if (stopping)
            {
                return;
            }
            Socket listener = ListenSocket;
            if (listener == null)
            {
                return;
            }
            try
            {
                // The server itself is the async state, and AcceptCallback reads it back from
                // AsyncState. An ObjectDisposedException means the listener was closed in the
                // meantime and is ignored without logging.
                listener.BeginAccept(new AsyncCallback(AcceptCallback), this);
            }
            catch (ObjectDisposedException) { }
            catch (Exception ex)
            {
                if (VerboseLogging)
                {
                    Toolkit.Logger.LogExceptionDetails(App.Text.StringTable.LookupString280() + LogPrefix + App.Text.StringTable.LookupString284(), ex);
                }
            }
        }

        /// <summary>
        /// Completes one accept for the server carried in AsyncState, then either starts serving
        /// the client or arms the next accept.
        /// </summary>
        private void AcceptCallback(IAsyncResult result)
        {
            if (result == null)
            {
                return;
            }
            TcpServer2 server = (TcpServer2)result.AsyncState;
            if (server == null)
            {
                return;
            }
            Socket listener = server.ListenSocket;
            if (listener == null)
            {
                return;
            }

            Socket client = null;
            try
            {
                // EndAccept on a closed listener throws ObjectDisposedException, and that path
                // returns without re-arming, which ends the accept chain after StopListening. Any
                // other accept error is logged when verbose, and a new accept is armed.
                client = listener.EndAccept(result);
            }
            catch (ObjectDisposedException) { return; }
            catch (Exception acceptEx)
            {
                if (VerboseLogging)
                {
                    Toolkit.Logger.LogExceptionDetails(App.Text.StringTable.LookupString285() + server.LogPrefix + App.Text.StringTable.LookupString286(), acceptEx);
                }
                server.BeginAcceptNext(); return;
            }

            try
            {
                // The socket is stored under socketLock before anything else, so that Disconnect,
                // called from the failure paths below, finds and closes it.
                lock (server.socketLock)
                {
                    server.ClientSocket = client;
                }

                try
                {
                    // Reading the remote end point can fail once the peer has gone. The empty
                    // catch leaves RemoteAddress and RemotePort with whatever they held and
                    // carries on.
                    IPEndPoint endPoint = (IPEndPoint)client.RemoteEndPoint;
                    server.RemoteAddress = endPoint.Address.ToString();
                    server.RemotePort = endPoint.Port.ToString();
                }
                catch { }

                if (VerboseLogging)
                {
                    Toolkit.Logger.LogMessageWithColor(
                        App.Text.StringTable.LookupString233() + server.LogPrefix + App.Text.StringTable.LookupString182()
                        + server.RemoteAddress + App.Text.StringTable.LookupString183() + server.RemotePort, 200, 200, 0);
                }

                // A socket that is no longer connected is closed, set to null and followed by a
                // new accept, without firing any handler.
                if (client.Connected)
                {
                    client.NoDelay = server.UseNoDelay;
                    // Linger on for one second means that closing this socket waits up to a second
                    // for unsent data.
                    client.LingerState = new LingerOption(true, 1);

                    lock (server.lineLock)
                    {
                        server.lineBuffer.Length = 0;
                    }

                    // IsConnected is set after the line buffer is cleared and before the handlers
                    // run, so a connect handler can already send on this client.
                    server.IsConnected = true;

                    // Connected runs before ClientConnected, and both run before the first
                    // BeginReceive, so no receive handler fires ahead of them.
                    ConnectedHandler connectedHandler = server.Connected;
                    if (connectedHandler != null)
                    {
                        try
                        {
                            connectedHandler();
                        }
                        catch (Exception handlerEx)
                        {
                            Toolkit.Logger.LogExceptionDetails(App.Text.StringTable.LookupString233() + server.LogPrefix + App.Text.StringTable.LookupString254(), handlerEx);
                        }
                    }

                    ClientConnectedHandler clientConnectedHandler = server.ClientConnected;
                    if (clientConnectedHandler != null)
                    {
                        try
                        {
                            clientConnectedHandler(server);
                        }
                        catch (Exception handlerEx)
                        {
                            Toolkit.Logger.LogExceptionDetails(App.Text.StringTable.LookupString233() + server.LogPrefix + App.Text.StringTable.LookupString255(), handlerEx);
                        }
                    }

                    try
                    {
                        // Reads up to 65536 bytes into the shared receiveBuffer. If arming fails,
                        // Disconnect closes the client, fires the disconnect handlers and re-arms
                        // the accept.
                        client.BeginReceive(
                            server.receiveBuffer, 0, 65536,
                            SocketFlags.None, new AsyncCallback(ReceiveCallback), server);

                        if (VerboseLogging)
                        {
                            Toolkit.Logger.LogMessageWithColor(
                                App.Text.StringTable.LookupString233() + server.LogPrefix
                                + App.Text.StringTable.LookupString287() + server.RemoteAddress, 200, 200, 0);
                        }
                    }
                    catch (Exception receiveEx)
                    {
                        if (VerboseLogging)
                        {
                            Toolkit.Logger.LogExceptionDetails(App.Text.StringTable.LookupString285() + server.LogPrefix + App.Text.StringTable.LookupString288(), receiveEx);
                        }
                        server.Disconnect();
                    }
                }
                else
                {
                    if (VerboseLogging)
                    {
                        Toolkit.Logger.LogMessageWithColor(App.Text.StringTable.LookupString233() + server.LogPrefix + App.Text.StringTable.LookupString289(), 200, 200, 0);
                    }
                    try { client.Close(); } catch { }
                    lock (server.socketLock)
                    {
                        server.ClientSocket = null;
                    }
                    server.BeginAcceptNext();
                }
            }
            catch (Exception ex)
            {
                if (VerboseLogging)
                {
                    Toolkit.Logger.LogExceptionDetails(App.Text.StringTable.LookupString285() + server.LogPrefix + App.Text.StringTable.LookupString290(), ex);
                }
                // On an unexpected error the server is marked not connected and a new accept is
                // armed.
                server.IsConnected = false;
                server.BeginAcceptNext();
            }
        }

        /// <summary>
        /// Completes one receive. It delivers the data to the handlers in a fixed order, then
        /// re-arms the receive while connected.
        /// </summary>
        private void ReceiveCallback(IAsyncResult result)
        {
            if (result == null)
            {
                return;
            }
            TcpServer2 server = (TcpServer2)result.AsyncState;
            if (server == null)
            {
                return;
            }

            // The socket comes from ClientSocket, not from the async state. Once Disconnect has
            // set it to null, a late callback returns here without calling EndReceive.
            Socket client;
            lock (server.socketLock)
            {
                client = server.ClientSocket;
            }
            if (client == null)
            {
                return;
            }

            int received = 0;

            try
            {
                // ObjectDisposedException means the socket was already closed by Disconnect or
                // StopListening. The callback returns without re-arming the receive.
                try { received = client.EndReceive(result); }
                catch (ObjectDisposedException)
                {
                    if (VerboseLogging)
                    {
                        Toolkit.Logger.LogMessageWithColor(App.Text.StringTable.LookupString285() + server.LogPrefix + App.Text.StringTable.LookupString199(), 200, 200, 0);
                    }
                    return;
                }

                // The buffer handlers run for every completion, including a count of zero when the
                // peer closed, and before the per-byte and line handling. The array is passed by
                // ref, so an array the handler assigns replaces receiveBuffer for the byte loop
                // and for the next BeginReceive.
                BufferReceivedHandler bufferHandler = server.BufferReceived;
                if (bufferHandler != null)
                {
                    try
                    {
                        bufferHandler(ref server.receiveBuffer, received);
                    }
                    catch (Exception handlerEx)
                    {
                        Toolkit.Logger.LogExceptionDetails(
                            App.Text.StringTable.LookupString233() + server.LogPrefix + App.Text.StringTable.LookupString263(), handlerEx);
                    }
                }
                ClientBufferHandler clientBufferHandler = server.ClientBufferReceived;
                if (clientBufferHandler != null)
                {
                    try
                    {
                        clientBufferHandler(server, ref server.receiveBuffer, received);
                    }
                    catch (Exception handlerEx)
                    {
                        Toolkit.Logger.LogExceptionDetails(
                            App.Text.StringTable.LookupString233() + server.LogPrefix + App.Text.StringTable.LookupString264(), handlerEx);
                    }
                }

                if (received > 0)
                {
                    // Each handler is read once for the whole buffer, so a handler assigned or
                    // cleared mid-loop takes effect from the next receive.
                    ByteReceivedHandler byteHandler = server.ByteReceived;
                    ClientByteHandler clientByteHandler = server.ClientByteReceived;
                    LineReceivedHandler lineHandler = server.LineReceived;
                    ClientLineHandler clientLineHandler = server.ClientLineReceived;

                    bool hasByteHandlers = byteHandler != null || clientByteHandler != null;
                    bool hasLineHandlers = lineHandler != null || clientLineHandler != null;
                    // Read once per receive. When the logger's ErrorEnabled is on, each completed
                    // line is also written through LogErrorWithColor.
                    bool logLines = Toolkit.Logger.ErrorEnabled;

                    // With no byte or line handler set, the bytes are not scanned at all and
                    // nothing is added to lineBuffer.
                    if (hasByteHandlers | hasLineHandlers)
                    {
                        // For each byte the byte handler runs first, then the client byte handler,
                        // then the line step. A line handler therefore sees a line only after the
                        // byte handlers have seen its LF.
                        for (int i = 0; i < received; i++)
                        {
                            byte value = server.receiveBuffer[i];
                            if (byteHandler != null)
                            {
                                try
                                {
                                    byteHandler(value);
                                }
                                catch (Exception handlerEx)
                                {
                                    Toolkit.Logger.LogExceptionDetails(
                                        App.Text.StringTable.LookupString233() + server.LogPrefix
                                        + App.Text.StringTable.LookupString265(), handlerEx);
                                }
                            }
                            if (clientByteHandler != null)
                            {
                                try
                                {
                                    clientByteHandler(server, value);
                                }
                                catch (Exception handlerEx)
                                {
                                    Toolkit.Logger.LogExceptionDetails(
                                        App.Text.StringTable.LookupString233() + server.LogPrefix
                                        + App.Text.StringTable.LookupString266(), handlerEx);
                                }
                            }
                            if (hasLineHandlers)
                            {
                                // Bytes of 32 and above are appended one char each. LF (10) ends a
                                // line, and every other control byte, including CR and tab, is
                                // dropped. For example, "AB\r\n" gives "AB"; "HE" in one receive
                                // and "LLO\n" in the next give "HELLO"; a lone "\n" gives an empty
                                // line. The finished line is decoded with TextEncoding, so UTF-8
                                // bytes C3 A9 give one char.
                                if (value < 32)
                                {
                                    // Only LF completes a line. A last line without LF stays in
                                    // lineBuffer until more data arrives or Disconnect clears it.
                                    if (value == 10)
                                    {
                                        string line;
                                        lock (server.lineLock)
                                        {
                                            // Reading and emptying the buffer happen under one
                                            // lineLock, so no byte is appended between them. The
                                            // line handlers are then called outside the lock.
                                            line = TcpServer.DecodeLine(server.lineBuffer.ToString(), server.TextEncoding);
                                            server.lineBuffer.Length = 0;
                                        }

                                        if (lineHandler != null)
                                        {
                                            try
                                            {
                                                lineHandler(line);
                                            }
                                            catch (Exception handlerEx)
                                            {
                                                Toolkit.Logger.LogExceptionDetails(
                                                    App.Text.StringTable.LookupString233() + server.LogPrefix
                                                    + App.Text.StringTable.LookupString267(), handlerEx);
                                            }
                                        }
                                        if (clientLineHandler != null)
                                        {
                                            try
                                            {
                                                clientLineHandler(server, line);
                                            }
                                            catch (Exception handlerEx)
                                            {
                                                Toolkit.Logger.LogExceptionDetails(
                                                    App.Text.StringTable.LookupString233() + server.LogPrefix
                                                    + App.Text.StringTable.LookupString268(), handlerEx);
                                            }
                                        }

                                        if (logLines)
                                        {
                                            Toolkit.Logger.LogErrorWithColor(
                                                App.Text.StringTable.LookupString233() + server.LogPrefix
                                                + App.Text.StringTable.LookupString269() + line, 200, 200, 0);
                                        }
                                    }
                                }
                                else
                                {
                                    lock (server.lineLock)
                                    {
                                        server.lineBuffer.Append((char)value);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Zero bytes is the peer's orderly close: a connected server disconnects and
                    // returns without re-arming. If it is already disconnected, it falls through,
                    // and the IsConnected check below also skips the re-arm.
                    if (server.IsConnected)
                    {
                        if (VerboseLogging)
                        {
                            Toolkit.Logger.LogMessageWithColor(
                                App.Text.StringTable.LookupString280() + server.LogPrefix + App.Text.StringTable.LookupString204(),
                                200, 200, 0);
                        }
                        server.Disconnect();
                        return;
                    }
                }

                // The receive is re-armed only while connected. An ObjectDisposedException here
                // means the socket was closed in the meantime and is ignored.
                if (server.IsConnected)
                {
                    try
                    {
                        client.BeginReceive(server.receiveBuffer, 0, 65536, SocketFlags.None, new AsyncCallback(ReceiveCallback), server);
                    }
                    catch (ObjectDisposedException) { }
                }
            }
            catch (SocketException socketEx)
            {
                SocketError error = socketEx.SocketErrorCode;
                int errorCode = (int)error;

                // Reset and abort by the peer, and an aborted operation, are logged as plain
                // messages. Every other error is logged with the SocketError number and the native
                // code.
                if (error == SocketError.ConnectionReset
                    || error == SocketError.ConnectionAborted)
                {
                    Toolkit.Logger.LogMessage(
                        App.Text.StringTable.LookupString285() + server.LogPrefix
                        + App.Text.StringTable.LookupString208() + error.ToString() + App.Text.StringTable.LookupString209());
                }
                else if (error == SocketError.OperationAborted)
                {
                    Toolkit.Logger.LogMessage(App.Text.StringTable.LookupString285() + server.LogPrefix + App.Text.StringTable.LookupString210());
                }
                else
                {
                    Toolkit.Logger.LogExceptionDetails(
                        App.Text.StringTable.LookupString285() + server.LogPrefix
                        + App.Text.StringTable.LookupString211() + errorCode.ToString()
                        + App.Text.StringTable.LookupString212() + socketEx.NativeErrorCode.ToString(), socketEx);
                }

                // Disconnect runs only while still connected. Neither catch re-arms the receive,
                // so this completion is the last one for the client.
                if (server.IsConnected)
                {
                    server.Disconnect();
                }
            }
            catch (Exception ex)
            {
                if (VerboseLogging)
                {
                    Toolkit.Logger.LogExceptionDetails(App.Text.StringTable.LookupString285() + server.LogPrefix + App.Text.StringTable.LookupString214(), ex);
                }
                if (server.IsConnected)
                {
                    server.Disconnect();
                }
            }
        }

        /// <summary>
        /// State is swapped under socketLock, so only the caller that saw IsConnected true fires
        /// the disconnect handlers, once per connection. The method can be called with no client.
        /// Its finally re-arms the accept unless stopping, and only when this call took the client.
        /// </summary>
        public void Disconnect()
        {
            bool wasConnected; Socket client;
            lock (socketLock)
            {
                wasConnected = IsConnected;
                client = ClientSocket;
                ClientSocket = null;
                IsConnected = false;
            }

            try
            {
                // Shutdown is tried only while the socket reports connected. Shutdown and Close
                // each swallow their own error so the cleanup below always runs.
                if (client != null)
                {
                    try
                    {
                        if (client.Connected)
                        {
                            client.Shutdown(SocketShutdown.Both);
                        }
                    }
                    catch { }
                    try { client.Close(); } catch { }
                }

                // The line buffer and the remote address fields are reset even when no client was
                // held.
                lock (lineLock)
                {
                    lineBuffer.Length = 0;
                }
                RemoteAddress = App.Text.StringTable.LookupString2();
                RemotePort = App.Text.StringTable.LookupString2();

                if (wasConnected)
                {
                    DisconnectedHandler disconnectedHandler = Disconnected;
                    if (disconnectedHandler != null)
                    {
                        try
                        {
                            disconnectedHandler();
                        }
                        catch (Exception handlerEx)
                        {
                            Toolkit.Logger.LogExceptionDetails(
                                App.Text.StringTable.LookupString233() + LogPrefix + App.Text.StringTable.LookupString261(), handlerEx);
                        }
                    }
                    ClientDisconnectedHandler clientDisconnectedHandler = ClientDisconnected;
                    if (clientDisconnectedHandler != null)
                    {
                        try
                        {
                            clientDisconnectedHandler(this);
                        }
                        catch (Exception handlerEx)
                        {
                            Toolkit.Logger.LogExceptionDetails(
                                App.Text.StringTable.LookupString233() + LogPrefix + App.Text.StringTable.LookupString262(), handlerEx);
                        }
                    }
                }

                if (VerboseLogging)
                {
                    Toolkit.Logger.LogMessageWithColor(App.Text.StringTable.LookupString233() + LogPrefix + App.Text.StringTable.LookupString196(), 200, 200, 0);
                }
            }
            catch (Exception ex)
            {
                if (VerboseLogging)
                {
                    Toolkit.Logger.LogExceptionDetails(App.Text.StringTable.LookupString285() + LogPrefix + App.Text.StringTable.LookupString197(), ex);
                }
            }
            finally
            {
                if (!stopping && client != null)
                {
                    BeginAcceptNext();
                }
            }
        }

        /// <summary>
        /// Stops accepting and drops any client. Errors are logged only when verbose.
        /// </summary>
        public void StopListening()
        {
            try
            {
                if (VerboseLogging)
                {
                    Toolkit.Logger.LogMessageWithColor(App.Text.StringTable.LookupString233() + LogPrefix + App.Text.StringTable.LookupString291(), 200, 200, 0);
                }

                // stopping is set before Disconnect so that call skips re-arming the accept.
                // listening is cleared so that a later StartListening goes ahead.
                stopping = true;
                listening = false;
                Disconnect();

                Socket listener = ListenSocket;
                if (listener != null)
                {
                    // Closing the listener completes the outstanding BeginAccept. Its EndAccept
                    // then throws ObjectDisposedException, and the callback returns.
                    try { listener.Close(); } catch { }
                    ListenSocket = null;
                }

                RemoteAddress = App.Text.StringTable.LookupString2();
                RemotePort = App.Text.StringTable.LookupString2();
            }
            catch (Exception ex)
            {
                if (VerboseLogging)
                {
                    Toolkit.Logger.LogExceptionDetails(App.Text.StringTable.LookupString285() + LogPrefix + App.Text.StringTable.LookupString292(), ex);
                }
            }
            finally
            {
                // stopping is reset in every case so that a later Disconnect re-arms normally. The
                // closed listener and null ListenSocket keep accepts stopped.
                stopping = false;
            }
        }

        public void SendBuffer(ref byte[] buffer, int offset, int count)
        {
            // The quick IsConnected test skips the lock when nothing is connected. The client is
            // still re-read under socketLock and checked for null, because Disconnect may run in
            // between.
            if (!IsConnected)
            {
                return;
            }
            Socket client;
            lock (socketLock)
            {
                client = ClientSocket;
            }

            if (client == null)
            {
                return;
            }

            try
            {
                // A synchronous Send of count bytes from offset. The buffer is passed by ref but
                // not replaced here. Any failure ends with Disconnect while still connected, which
                // also re-arms the accept.
                client.Send(buffer, offset, count, SocketFlags.None);
            }
            catch (SocketException socketEx)
            {
                SocketError error = socketEx.SocketErrorCode;
                int errorCode = (int)error;
                if (error == SocketError.ConnectionReset || error == SocketError.ConnectionAborted)
                {
                    Toolkit.Logger.LogMessage(App.Text.StringTable.LookupString285() + LogPrefix + App.Text.StringTable.LookupString293() + error.ToString() + App.Text.StringTable.LookupString209());
                }
                else if (error == SocketError.OperationAborted)
                {
                    Toolkit.Logger.LogMessage(App.Text.StringTable.LookupString285() + LogPrefix + App.Text.StringTable.LookupString294());
                }
                else
                {
                    Toolkit.Logger.LogExceptionDetails(App.Text.StringTable.LookupString285() + LogPrefix + App.Text.StringTable.LookupString295() + errorCode.ToString() + App.Text.StringTable.LookupString212() + socketEx.NativeErrorCode.ToString(), socketEx);
                }

                if (IsConnected)
                {
                    Disconnect();
                }
            }
            catch (Exception ex)
            {
                if (VerboseLogging)
                {
                    Toolkit.Logger.LogExceptionDetails(App.Text.StringTable.LookupString285() + LogPrefix + App.Text.StringTable.LookupString226() + count.ToString(), ex);
                }
                if (IsConnected)
                {
                    Disconnect();
                }
            }
        }

        public void SendText(string text)
        {
            if (!IsConnected)
            {
                return;
            }
            if (text == null)
            {
                return;
            }

            Socket client;
            lock (socketLock)
            {
                client = ClientSocket;
            }
            if (client == null)
            {
                return;
            }

            try
            {
                // A null TextEncoding falls back to UTF-8 here. For example, with UTF-8 the text
                // "é" goes out as the two bytes C3 A9.
                byte[] data = (TextEncoding ?? Encoding.UTF8).GetBytes(text);
                client.Send(data);
            }
            catch (SocketException socketEx)
            {
                SocketError error = socketEx.SocketErrorCode;
                int errorCode = (int)error;
                if (error == SocketError.ConnectionReset || error == SocketError.ConnectionAborted)
                {
                    Toolkit.Logger.LogMessage(App.Text.StringTable.LookupString285() + LogPrefix + App.Text.StringTable.LookupString296() + error.ToString() + App.Text.StringTable.LookupString209());
                }
                else if (error == SocketError.OperationAborted)
                {
                    Toolkit.Logger.LogMessage(App.Text.StringTable.LookupString285() + LogPrefix + App.Text.StringTable.LookupString297());
                }
                else
                {
                    Toolkit.Logger.LogExceptionDetails(App.Text.StringTable.LookupString285() + LogPrefix + App.Text.StringTable.LookupString298() + errorCode.ToString() + App.Text.StringTable.LookupString212() + socketEx.NativeErrorCode.ToString(), socketEx);
                }

                if (IsConnected)
                {
                    Disconnect();
                }
            }
            catch (Exception ex)
            {
                if (VerboseLogging)
                {
                    Toolkit.Logger.LogExceptionDetails(App.Text.StringTable.LookupString285() + LogPrefix + App.Text.StringTable.LookupString224() + text, ex);
                }
                if (IsConnected)
                {
                    Disconnect();
                }
            }
        }

        public void SendByte(byte value)
        {
            if (!IsConnected)
            {
                return;
            }
            Socket client;
            lock (socketLock)
            {
                client = ClientSocket;
            }
            if (client == null)
            {
                return;
            }

            try
            {
                // Each call sends a one-byte array, so sending many bytes this way costs one
                // socket send per byte.
                byte[] data = new byte[]{ value };
                client.Send(data);
            }
            catch (SocketException socketEx)
            {
                SocketError error = socketEx.SocketErrorCode;
                int errorCode = (int)error;
                if (error == SocketError.ConnectionReset || error == SocketError.ConnectionAborted)
                {
                    Toolkit.Logger.LogMessage(App.Text.StringTable.LookupString285() + LogPrefix + App.Text.StringTable.LookupString299() + error.ToString() + App.Text.StringTable.LookupString209());
                }
                else if (error == SocketError.OperationAborted)
                {
                    Toolkit.Logger.LogMessage(App.Text.StringTable.LookupString285() + LogPrefix + App.Text.StringTable.LookupString300());
                }
                else
                {
                    Toolkit.Logger.LogExceptionDetails(App.Text.StringTable.LookupString285() + LogPrefix + App.Text.StringTable.LookupString301() + errorCode.ToString() + App.Text.StringTable.LookupString212() + socketEx.NativeErrorCode.ToString(), socketEx);
                }

                if (IsConnected)
                {
                    Disconnect();
                }
            }
            catch (Exception ex)
            {
                if (VerboseLogging)
                {
                    Toolkit.Logger.LogExceptionDetails(App.Text.StringTable.LookupString285() + LogPrefix + App.Text.StringTable.LookupString229() + value.ToString(), ex);
                }
                if (IsConnected)
                {
                    Disconnect();
                }
            }
        }

        public void SendLine(string text)
        {
            // Appends StringTable.LookupString37 and goes through SendText, so the same connection
            // checks, encoding and error handling apply. A null text still sends the appended
            // part, because concatenating null gives the other operand.
            SendText(text + App.Text.StringTable.LookupString37());
        }

        /// <summary>
        /// The Client variants also receive the server, and the buffer variants take the array by
        /// ref together with the received count.
        /// </summary>
        public delegate void ByteReceivedHandler(byte p0);

        public delegate void BufferReceivedHandler(ref byte[] p0, int p1);

        public delegate void LineReceivedHandler(string p0);

        public delegate void ConnectedHandler();

        public delegate void DisconnectedHandler();

        public delegate void ClientByteHandler(TcpServer2 p0, byte p1);

        public delegate void ClientBufferHandler(TcpServer2 p0, ref byte[] p1, int p2);

        public delegate void ClientLineHandler(TcpServer2 p0, string p1);

        public delegate void ClientConnectedHandler(TcpServer2 p0);

        public delegate void ClientDisconnectedHandler(TcpServer2 p0);
    }
}
