using App.Text;
using Toolkit;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Net.Http.Headers;
using System.Web;
namespace Transport;

/// <summary>
/// Accepts TLS connections on one port and hands each one to a ClientSession, which receives the
/// server's settings when the client connects.
/// </summary>
public sealed class SecureServer : IAsyncDisposable
{
    private readonly int _port;
    private bool _verbose;
    private readonly List<string> _allowedClients;
    private readonly List<string> _blockedClients;
    private readonly HandlerRegistry _settings;
    private MessageRouter.MessageHandler _authenticator;
    private DailyCounterStore _callback;
    private readonly X509Certificate2 _certificate;
    private TcpListener _listener;
    private CancellationTokenSource _cts;
    private CancellationToken _token;
    private Task _acceptTask;

    public int GetPort() => _port;
    public bool IsVerbose() => _verbose;
    public void SetVerbose(bool value) => _verbose = value;
    public List<string> GetAllowedClients() => _allowedClients;
    public List<string> GetBlockedClients() => _blockedClients;
    public HandlerRegistry GetSettings() => _settings;

    public MessageRouter.MessageHandler Authenticator
    {
        get => _authenticator;
        set => _authenticator = value;
    }

    public DailyCounterStore Callback
    {
        get => _callback;
        set => _callback = value;
    }

    private bool _enabled = true;
    public bool IsEnabled() => _enabled;
    public void SetEnabled(bool value) => _enabled = value;

    private int _readTimeout = 5000;
    public int GetReadTimeout() => _readTimeout;
    public void SetReadTimeout(int value) => _readTimeout = value;

    private int _bufferSize = 100;
    public int GetBufferSize() => _bufferSize;
    public void SetBufferSize(int value) => _bufferSize = value;

    /// <summary>
    /// Starts listening before returning. Pass autoStart false to set lists and options before the
    /// first connection can arrive.
    /// </summary>
    public SecureServer(int port, string certificatePath, string password) : this(port, certificatePath, password, true)
    {
    }

    public SecureServer(int port, string certificatePath, string password,bool autoStart)
    {
        _port = port;
        _allowedClients = [];
        _blockedClients = [];
        _settings = new HandlerRegistry();
        _certificate = new X509Certificate2(certificatePath, password,
            X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
        if (autoStart)
        {
            Start();
        }
    }

    public SecureServer(int port, X509Certificate2 certificate ) : this(port, certificate, true)
    {
    }
    public SecureServer(int port, X509Certificate2 certificate ,bool autoStart)
    {
        _port = port;
        _allowedClients = [];
        _blockedClients = [];
        _settings = new HandlerRegistry();
        // The server takes ownership: DisposeAsync disposes this certificate, so the caller must
        // not use it afterwards.
        _certificate = certificate;
        if (autoStart)
        {
            Start();
        }
    }

    public void Start()
    {
        // A call while the accept loop is still running is ignored, so no second listener binds
        // the same port. After a stop, even one the loop has not yet seen, Start opens a fresh
        // listener.
        if (_acceptTask is { IsCompleted: false } && !_token.IsCancellationRequested)
            return;
        
        // A cancelled token source cannot be reset, so each start gets a new one.
        _cts = new CancellationTokenSource();
        _token = _cts.Token;

        _listener = CreateListener(GetPort());

        _listener.Start();
        _acceptTask = Task.Run(AcceptLoopAsync);
        
        Logger.LogMessage(StringTable.GetString418()+GetPort().ToString());
    }

    private static TcpListener CreateListener(int port)
    {
        try {
            // An IPv6 socket in dual mode also accepts IPv4 clients as mapped addresses. If that
            // fails, the fallback listens on IPv4 only.
            var listener = new TcpListener(IPAddress.IPv6Any, port);
            listener.Server.DualMode = true;
            return listener;
        }
        catch (Exception ex) {
            Logger.LogMessage(StringTable.GetString417()+ex.Message);
            return  new TcpListener(IPAddress.Any, port);
        }
    }

    public void Stop3()
    {
        // Cancel before stopping the listener. The loop then sees cancellation and ends, instead
        // of retrying accept on a closed socket. Connections already handed off are not closed
        // here.
        _cts?.Cancel();
        _listener?.Stop();
        Logger.LogMessage(StringTable.GetString419());
    }

    public async Task StopAsync()
    {
        Stop3();
        
        // Waits only for the accept loop. Sessions already running continue until their clients
        // finish.
        if (_acceptTask != null)
        {
            try
            {
                await _acceptTask;
            }
            catch (OperationCanceledException)
            {
            }
        }
    }

    private async Task AcceptLoopAsync()
    {
        // Local copies, so this loop keeps using the listener and token it was started with.
        var listener = _listener;
        var token = _token;
        if (listener == null)
            return;

        try
        {
            while (!token.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync().WaitAsync(token);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    Logger.LogMessage(StringTable.CachedText1556()+ex.Message);
                    // Any other accept failure is logged, and the loop waits for the next client.
                    continue;
                }
                
                // Fire-and-forget. HandleAsync catches exceptions from the handshake and the
                // session, so the discarded task does not carry them.
                _ = Task.Run(new ClientHandler(client, this).HandleAsync);
            }
        }
        catch (Exception ex)
        {
            Logger.LogMessage(StringTable.CachedText1557()+ex.Message);
        }
    }
    
    public async ValueTask DisposeAsync()
    {
        await StopAsync();

        // Disposes the certificate whichever constructor supplied it.
        _cts?.Dispose();
        _certificate.Dispose();
    }

    private sealed class ClientHandler
    {
        private readonly TcpClient _client;
        private readonly SecureServer _owner;

        public ClientHandler(TcpClient client, SecureServer owner)
        {
            _client = client;
            _owner = owner;
        }

        public async Task HandleAsync()
        {
            SslStream sslStream = null;
            try
            {
                // With leaveInnerStreamOpen false, disposing the SslStream also closes the network
                // stream.
                sslStream = new SslStream(_client.GetStream(), leaveInnerStreamOpen: false);

                // Only TLS 1.2 and 1.3 are negotiated, and no client certificate is requested.
                // The handshake is capped at 10 seconds, and a stalled client ends in the catch
                // below. The read timeout applies only afterwards, inside the session.
                await sslStream.AuthenticateAsServerAsync(_owner._certificate, false,
                    System.Security.Authentication.SslProtocols.Tls12 | System.Security.Authentication.SslProtocols.Tls13, false)
                    .WaitAsync(TimeSpan.FromSeconds(10));

                if (_owner.IsVerbose())
                {
                    Logger.LogDebugTagged(StringTable.CachedText1658() + sslStream.SslProtocol + StringTable.CachedText1659() + _client.Client.RemoteEndPoint);
                }

                // Value settings are read once per connection, so later changes affect only new
                // connections. Router and the two callbacks are passed as references.
                var workSession = new ClientSession(_client, sslStream);
                workSession.IsLogging = _owner.IsVerbose();
                workSession.Router = _owner.GetSettings();
                workSession.Callback = _owner.Authenticator;
                workSession.Listener = _owner.Callback;
                workSession.Enabled = _owner.IsEnabled();
                workSession.TimeoutMs = _owner.GetReadTimeout();
                // The buffer size setting becomes the session's header-line limit, 100 by default.
                workSession.MaxHeaderLines = _owner.GetBufferSize();
                for (var i = 0; i < _owner.GetAllowedClients().Count; i++)
                {
                    // Entries are copied into the session's list one by one at connect time.
                    workSession.AllowList.Add(_owner.GetAllowedClients()[i]);
                }

                for (var i = 0; i < _owner.GetBlockedClients().Count; i++)
                {
                    workSession.DenyList.Add(_owner.GetBlockedClients()[i]);
                }
                await workSession.RunReceiveLoopAsync();
            }
            catch (Exception ex)
            {
                // Failures, including a handshake timeout, are logged only in verbose mode.
                if (_owner.IsVerbose())
                {
                    Logger.LogMessage(StringTable.CachedText1660()+ex.Message);
                }
            }
            finally
            {
                // Runs on every path, so each accepted client is always closed.
                sslStream?.Dispose();
                _client.Close();
            }
        }
    }
}
