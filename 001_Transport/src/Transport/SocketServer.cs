/*
 * Runs a TCP server that accepts connections in a background loop and gives each one to a
 * ClientSession on its own task. Start builds a token source, a listener and the accept loop, and
 * Stop2 cancels that token and stops that listener. StopAsync also waits for the loop to end.
 * Server settings are copied into each session when it is accepted, so a change reaches only later
 * connections. The one-argument constructor starts listening at once.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using App.Text;

namespace Transport {
    public sealed class SocketServer : IAsyncDisposable {
        private readonly int _port;
        private bool _verbose;
        private readonly HandlerRegistry _registry;
        private readonly List<string> _allowedHosts;
        private readonly List<string> _deniedHosts;
        private TcpListener _listener;
        private CancellationTokenSource _cts;
        private CancellationToken _token;
        private Task _acceptTask;
        /// <summary>
        /// These defaults are copied into every new session, and _bufferSize becomes the session's
        /// MaxHeaderLines.
        /// </summary>
        private bool _keepAlive = true;
        private int _timeoutMs = 5000;
        private int _bufferSize = 100;

        public int GetListenPort() {
            return _port;
        }
        public bool GetVerbose() {
            return _verbose;
        }
        public void SetVerbose(bool value) {
            _verbose = value;
        }
        public HandlerRegistry GetLimits() {
            return _registry;
        }
        public MessageRouter.MessageHandler Handler { get; set; }
        public DailyCounterStore Logger { get; set; }
        public bool GetKeepAlive() {
            return _keepAlive;
        }
        public void SetKeepAlive(bool value) {
            _keepAlive = value;
        }
        public int GetTimeoutMs() {
            return _timeoutMs;
        }
        public void SetTimeoutMs(int value) {
            _timeoutMs = value;
        }
        public int GetBufferSize() {
            return _bufferSize;
        }
        public void SetBufferSize(int value) {
            _bufferSize = value;
        }
        /// <summary>
        /// Returns the live list, so a caller's edits affect every session created after them.
        /// </summary>
        public List<string> GetAllowedHosts() {
            return _allowedHosts;
        }
        public List<string> GetDeniedHosts() {
            return _deniedHosts;
        }
        public SocketServer(int port) : this(port, true) { }
        public SocketServer(int port, bool autoStart) {
            _port = port;
            _allowedHosts = [];
            _deniedHosts = [];
            _registry = new();
            // Runs after the lists and registry exist, because sessions accepted right away read
            // them.
            if (autoStart) Start();
        }
        public void Start() {
            // Start does nothing while the accept loop is still running. After a stop, even one the
            // loop has not yet seen, Start builds a new token source and listener.
            if (_acceptTask != null && !_acceptTask.IsCompleted && !_token.IsCancellationRequested) return;
            _cts = new CancellationTokenSource();
            _token = _cts.Token;
            _listener = CreateListener(GetListenPort());
            _listener.Start();
            _acceptTask = Task.Run(AcceptLoopAsync);
            Toolkit.Logger.LogMessage(StringTable.GetString415() + GetListenPort().ToString());
        }
        /// <summary>
        /// Does not wait for the loop. Cancelling the token ends the pending WaitAsync with
        /// OperationCanceledException, which breaks the loop.
        /// </summary>
        public void Stop2() {
            _cts?.Cancel();
            _listener?.Stop();
            Toolkit.Logger.LogMessage(StringTable.GetString416());
        }
        public async Task StopAsync() {
            Stop2();
            if (_acceptTask != null) {
                // The loop catches its own exceptions, so this await normally completes quietly
                // once the loop sees the cancellation.
                try { await _acceptTask; } catch (OperationCanceledException) { }
            }
        }
        public void Shutdown() {
            Stop2();
        }
        private async Task AcceptLoopAsync() {
            try {
                // Local copies, so a later Start that replaces _listener and _token does not change
                // the listener and token this loop uses.
                TcpListener listener = _listener;
                CancellationToken token = _token;
                // Only a loop whose listener is null returns here without accepting.
                if (listener == null) return;
                while (!token.IsCancellationRequested) {
                    TcpClient client;
                    try {
                        // The accept call itself takes no token, so WaitAsync is what lets
                        // cancellation end a pending accept.
                        client = await listener.AcceptTcpClientAsync().WaitAsync(token);
                    }
                    catch (OperationCanceledException) { break; }
                    catch (Exception ex) {
                        Toolkit.Logger.LogMessage(StringTable.CachedText1554() + ex.Message);
                        // Any other accept error is logged and the loop keeps accepting.
                        continue;
                    }
                    // Session tasks are not tracked, so StopAsync and DisposeAsync do not wait for
                    // open connections.
                    _ = Task.Run(new ClientRunner(CreateSession(client)).RunAsync);
                }
            }
            catch (Exception ex) {
                Toolkit.Logger.LogMessage(StringTable.CachedText1555() + ex.Message);
            }
        }
        private static TcpListener CreateListener(int port) {
            try {
                // DualMode lets the IPv6 wildcard socket also accept IPv4 clients. If this
                // construction throws, an IPv4-only listener on the same port is used.
                return new TcpListener(IPAddress.IPv6Any, port) { Server = { DualMode = true } };
            }
            catch (Exception ex) {
                Toolkit.Logger.LogMessage(StringTable.GetString417() + ex.Message);
                return new TcpListener(IPAddress.Any, port);
            }
        }
        private ClientSession CreateSession(TcpClient client) {
            ClientSession handler = new ClientSession(client);
            handler.IsLogging = GetVerbose();
            handler.Router = GetLimits();
            handler.Callback = Handler;
            handler.Listener = Logger;
            handler.Enabled = GetKeepAlive();
            handler.TimeoutMs = GetTimeoutMs();
            handler.MaxHeaderLines = GetBufferSize();
            // Entries are added one by one to the session's own list, so later edits to the server
            // list do not reach this session.
            for (int i = 0; i < GetAllowedHosts().Count; i++) {
                handler.AllowList.Add(GetAllowedHosts()[i]);
            }
            for (int i = 0; i < GetDeniedHosts().Count; i++) {
                handler.DenyList.Add(GetDeniedHosts()[i]);
            }
            return handler;
        }
        public async ValueTask DisposeAsync() {
            await StopAsync();
            // The token source is disposed only after the accept loop has finished, because the
            // loop still reads its token.
            _cts?.Dispose();
        }
        /// <summary>
        /// Wraps a session so Task.Run receives a Func&lt;Task&gt; and awaits the session's receive
        /// loop.
        /// </summary>
        private sealed class ClientRunner {
            private readonly ClientSession _session;
            public ClientRunner(ClientSession session) {
                _session = session;
            }
            public Task RunAsync() {
                return _session.RunReceiveLoopAsync();
            }
        }
    }
}
