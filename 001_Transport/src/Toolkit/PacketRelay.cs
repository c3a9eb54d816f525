/*
 * Serves Modbus TCP requests on one port through a TcpServer, answering each one from a DataModel
 * via RequestProcessor. Start wires the listener callbacks. Each accepted client gets a
 * ReceiveState that buffers bytes until a whole MBAP frame is present, and clients beyond
 * MaxClients are disconnected. Each complete frame is validated, counted in Session, and answered
 * with the request's transaction and protocol bytes and the same unit id. Connection changes and
 * raw frames are reported through events, and exceptions from their handlers are only logged.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using Transport;
using App.Text;

namespace Toolkit
{
    /// <summary>Serveur TCP Modbus.</summary>
    public sealed class PacketRelay : System.IDisposable
    {
        /// <summary>Port d'écoute effectif.</summary>
        public int LocalPort { get { TcpServer current = this.server; var socket = current?.ListenSocket; if (current == null || socket == null) return this.port; System.Net.IPEndPoint ep = socket.LocalEndPoint as System.Net.IPEndPoint; return ep != null ? ep.Port : this.port; } }

        /// <summary>Nombre courant de connexions clientes.</summary>
        public int GetPendingCount { get { lock (sync) { return clientCount; } } }

        /// <summary>Sur connexion cliente ouverte + IP.</summary>
        public event System.Action<System.Net.EndPoint> Connected;
        /// <summary>Sur connexion cliente fermée + IP.</summary>
        public event System.Action<System.Net.EndPoint> Disconnected;
        /// <summary>Sur trame brute (false=reçue, true=émise) + présentation + données.</summary>
        public event System.Action<string, bool, byte[]> FrameCaptured;
        /// <summary>
        /// clientCount is only read and changed while holding sync.
        /// </summary>
        private readonly DataModel model; private readonly int port; private TcpServer server; private int clientCount; private readonly object sync = new(); private int maxClients = 10; private byte mode = 1; private bool enabled = true; private int timeout; private bool keepAlive = true; private string logPrefix; private ChannelState channelState;
        /// <summary>
        /// 260 bytes hold the largest frame ProcessFrames accepts: 6 header bytes plus a length of
        /// at most 254. IsPending marks a client that was counted in clientCount.
        /// </summary>
        private sealed class ReceiveState { public readonly byte[] Buffer = new byte[260]; public int BufferedLength; public bool IsPending; }

        /// <summary>Max clients simultanés (défaut 10).</summary>
        public int MaxClients { get => maxClients; set => maxClients = value; }
        /// <summary>UnitId esclave virtuel (défaut 1).</summary>
        public byte Mode { get => mode; set => mode = value; }
        /// <summary>Traite les requêtes de tout UnitId, sinon erreur contrôlée.</summary>
        public bool Enabled { get => enabled; set => enabled = value; }
        /// <summary>Timeout client (défaut 0).</summary>
        public int Timeout { get => timeout; set => timeout = value; }
        /// <summary>
        /// Copied to the listener's LoggingEnabled once in Start, so changing it afterwards does
        /// not reach the running listener.
        /// </summary>
        public bool KeepAlive { get => keepAlive; set => keepAlive = value; }
        /// <summary>Libellé logs/erreurs.</summary>
        public string LogPrefix { get => logPrefix; set => logPrefix = value; }
        public ChannelState Session { get => channelState; private set => channelState = value; }

        /// <summary>
        /// Throws on a null model. The default port 502 is the registered Modbus TCP port.
        /// </summary>
        public PacketRelay(DataModel model, int port = 502)
        {
            this.model = model ?? throw new System.ArgumentNullException(nameof(model));
            this.port = port;
            LogPrefix = "[MbusTcpSrv:" + port.ToString();
            Session = new ChannelState();
        }

        /// <summary>Démarre l'écoute (idempotent).</summary>
        public void Start()
        {
            // A second Start while running does nothing. Stop sets server to null, so Start can
            // run again.
            if (server != null) return;
            TcpServer listener = new TcpServer();
            listener.NoDelay = true;
            listener.LoggingEnabled = KeepAlive;
            listener.ClientAccepting = OnClientAccepting;
            listener.ClientAccepted = OnClientAccepted;
            listener.ClientDisconnected = OnClientDisconnected;
            listener.DataReceived = OnDataReceived;
            // Binding is verified afterwards through ListenSocket and ListenPort. On a mismatch
            // the listener is stopped and an IOException is thrown, leaving server null.
            listener.Start2(port, 0, Timeout);
            if (listener.ListenSocket == null || listener.ListenPort != port)
            {
                listener.Stop();
                throw new System.IO.IOException("bind/listen en echec sur le port " + port.ToString() + ".");
            }
            server = listener;
            Logger.LogMessage(LogPrefix + StringTable.GetCachedString864() + LocalPort.ToString());
        }

        /// <summary>Arrête l'écoute (idempotent).</summary>
        public void Stop() { var listener = server; if (listener == null) return; server = null; listener.Stop(); Logger.LogMessage(LogPrefix + " Serveur arrete."); }

        /// <summary>
        /// Each client gets its own ReceiveState before it is accepted, so the later callbacks can
        /// find it in userState.
        /// </summary>
        private void OnClientAccepting(ConnectionSession client) { client.protocolName = "[MbusTcpSrv]"; client.userState = new ReceiveState(); }

        private void OnClientAccepted(ConnectionSession client)
        {
            var state = client.userState as ReceiveState; if (state == null) return;
            // The limit check and the increment happen under one lock, so two accepts cannot both
            // take the last slot. Refused clients keep IsPending false.
            bool refused; lock (sync) { refused = clientCount >= MaxClients; if (!refused) { clientCount++; state.IsPending = true; } }
            if (refused) { Logger.LogMessage(LogPrefix + " Connexion refusee pour " + client.banner + ": max clients atteint (" + MaxClients.ToString() + ")."); client.handler.DisconnectClientSafely(client.retryCount, "Max clients atteint"); return; }
            NotifyConnection(Connected, client);
        }

        private void OnClientDisconnected(ConnectionSession client)
        {
            // Only counted clients are uncounted. IsPending is reset first, so a second callback
            // for the same client returns early.
            var state = client.userState as ReceiveState; if (state == null || !state.IsPending) return; state.IsPending = false;
            lock (sync) { clientCount--; }
            NotifyConnection(Disconnected, client);
        }

        private void OnDataReceived(ConnectionSession client, ref byte[] data, int count)
        {
            var state = client.userState as ReceiveState; if (state == null || count <= 0) return;
            int offset = 0;
            while (offset < count)
            {
                // Copies no more than the free space in the buffer, then lets ProcessFrames
                // consume complete frames to make room. Example: 300 bytes arriving in an empty
                // buffer copy 260, get processed, then the remaining 40 are copied.
                int chunk = System.Math.Min(count - offset, state.Buffer.Length - state.BufferedLength);
                System.Buffer.BlockCopy(data, offset, state.Buffer, state.BufferedLength, chunk); state.BufferedLength += chunk; offset += chunk;
                // false means the client was disconnected for a bad header, so the rest of the
                // data is dropped.
                if (!ProcessFrames(client, state)) return;
            }
        }

        private bool ProcessFrames(ConnectionSession client, ReceiveState state)
        {
            // The first 7 bytes are the MBAP header: transaction id, protocol id, length and unit
            // id.
            while (state.BufferedLength >= 7)
            {
                // The protocol id must be 0, and the length, which counts the unit id plus the
                // PDU, must be 2 to 254. Otherwise the buffer is cleared and the client is
                // disconnected.
                int length = FrameCodec.ReadUInt16(state.Buffer, 4); if (FrameCodec.ReadUInt16(state.Buffer, 2) != 0 || length < 2 || length > 254) { TraceFrame(client, false, state.Buffer, 0, System.Math.Min(state.BufferedLength, 7)); Logger.LogMessage(LogPrefix + " Trame TCP invalide de " + client.banner + ": proto=" + FrameCodec.ReadUInt16(state.Buffer, 2).ToString() + " longueur=" + length.ToString() + "."); state.BufferedLength = 0; client.handler.DisconnectClientSafely(client.retryCount, "Trame MBAP invalide"); return false; }
                // Example: a length of 6 gives a 12-byte frame with a 5-byte PDU starting at
                // offset 7. With fewer bytes buffered, the method waits for more data.
                int frameLength = 6 + length; if (state.BufferedLength < frameLength) return true;
                TraceFrame(client, false, state.Buffer, 0, frameLength);
                Session.Counters.IncrementBusMessageCount(); Session.Counters.IncrementServerMessageCount();
                byte unitId = state.Buffer[6]; byte[] pdu = FrameCodec.SubArray(state.Buffer, 7, length - 1);
                // With Enabled true every unit id is handled. Otherwise only Mode is handled, and
                // other ids get exception code 0x0B with the high bit of the function code set.
                byte[] response = Enabled || unitId == Mode ? RequestProcessor.HandleRequest(model, Session, unitId, pdu, LogPrefix) : new byte[] { (byte)(pdu[0] | 0x80), 0x0B };
                if (!Enabled && unitId != Mode) Session.Counters.IncrementServerNoResponseCount();
                // The reply reuses the request's first 4 bytes so the client can match it by
                // transaction id. Its length field is the response size plus the unit id byte.
                byte[] reply = new byte[7 + response.Length]; System.Buffer.BlockCopy(state.Buffer, 0, reply, 0, 4); FrameCodec.WriteUInt16(reply, 4, (ushort)(response.Length + 1)); reply[6] = unitId; System.Buffer.BlockCopy(response, 0, reply, 7, response.Length);
                // Bytes left after the frame are moved to the front, so the loop can parse the
                // next pipelined request.
                client.ProcessBuffer(ref reply, 0, reply.Length); TraceFrame(client, true, reply, 0, reply.Length); System.Buffer.BlockCopy(state.Buffer, frameLength, state.Buffer, 0, state.BufferedLength - frameLength); state.BufferedLength -= frameLength;
            }
            return true;
        }

        /// <summary>
        /// Subscribers get a copy of the frame bytes along with the client's banner and target.
        /// Their exceptions are logged, so frame handling continues.
        /// </summary>
        private void TraceFrame(ConnectionSession client, bool sent, byte[] data, int offset, int count) { var handler = FrameCaptured; if (handler == null) return; try { handler(client.banner + " " + client.target, sent, FrameCodec.SubArray(data, offset, count)); } catch (System.Exception ex) { Logger.LogExceptionDetails(LogPrefix + " Echec diffusion trame.", ex); } }

        /// <summary>
        /// An unparsable banner becomes IPAddress.None, and an unparsable target port becomes 0.
        /// </summary>
        private void NotifyConnection(System.Action<System.Net.EndPoint> handler, ConnectionSession client) { if (handler == null) return; try { System.Net.IPAddress address; if (!System.Net.IPAddress.TryParse(client.banner, out address)) address = System.Net.IPAddress.None; int remotePort; int.TryParse(client.target, out remotePort); handler(new System.Net.IPEndPoint(address, remotePort)); } catch (System.Exception ex) { Logger.LogExceptionDetails(LogPrefix + " Echec notification connexion.", ex); } }

        /// <summary>
        /// Dispose only stops the listener.
        /// </summary>
        public void Dispose() { Stop(); }
    }
}
