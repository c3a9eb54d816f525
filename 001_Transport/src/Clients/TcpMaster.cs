/*
 * Runs request and response transactions over an auto-reconnecting TCP connection, putting each
 * PDU behind a 7-byte header of transaction id, zero protocol id, length and unit id. Connection
 * callbacks push received bytes into receiveBuffer, and Transact reads them back through ReadExact
 * within one Timeout budget. EnsureStarted opens the connection once under startLock, and Stop
 * clears that flag so a later call opens it again. Replies with another transaction id are logged
 * and skipped, while bad headers or timeouts close the connection before throwing.
 */
using System;
using System.Diagnostics;
using System.IO;
using App.Text;
using Toolkit;
using Transport;

namespace Clients
{
    public sealed class TcpMaster : ProtocolMaster
    {
        private readonly string host;
        private readonly int port;
        private readonly TcpConnection connection;
        private readonly ByteRingBuffer receiveBuffer;
        private readonly object startLock;
        private bool started;
        private ushort transactionId;
        /// <summary>
        /// Bounds only the wait for a connection; reading a reply uses the base Timeout.
        /// </summary>
        private int responseTimeout;

        public event Action Connected;

        public event Action Disconnected;

        public event Action<bool, byte[]> FrameTraffic;

        public int ResponseTimeout
        {
            get { return responseTimeout; }
            set { responseTimeout = value; }
        }

        public bool IsConnected
        {
            get { return connection.IsConnected; }
        }

        public TcpConnection Client
        {
            get { return connection; }
        }

        public TcpMaster(string aHost, int aPort = 502)
        {
            connection = new TcpConnection();
            receiveBuffer = new ByteRingBuffer(8192);
            startLock = new object();
            responseTimeout = 3000;
            host = aHost;
            port = aPort;
            ConnectionName = string.Concat(StringTable.CachedText1628(), aHost, StringTable.LookupString183(), aPort.ToString());
            connection.LogPrefix = string.Concat(StringTable.CachedText1629(), aHost, StringTable.LookupString183(), aPort.ToString());
            connection.AutoReconnect = true;
            connection.OnBufferReceived = new TcpConnection.BufferHandler(HandleBufferReceived);
            connection.OnConnected = new TcpConnection.ConnectHandler(HandleConnected);
            connection.OnClosed = new TcpConnection.ClosedHandler(HandleClosed);
        }

        public bool Connect()
        {
            EnsureStarted();
            return connection.WaitForConnection(ResponseTimeout);
        }

        public void Start()
        {
            EnsureStarted();
        }

        public void Stop()
        {
            lock (startLock)
            {
                if (!started) return;
                started = false;
            }
            connection.Shutdown();
        }

        /// <summary>
        /// The flag is set under the lock while Connect runs outside it, so only the first caller
        /// after construction or Stop starts the connection.
        /// </summary>
        private void EnsureStarted()
        {
            lock (startLock)
            {
                if (started) return;
                started = true;
            }
            connection.Connect(host, port, true);
        }

        /// <summary>
        /// Bytes stay here until ReadExact takes them, and empty deliveries are ignored.
        /// </summary>
        private void HandleBufferReceived(ref byte[] data, int count)
        {
            if (count > 0) receiveBuffer.Write(data, 0, count);
        }

        private void HandleConnected()
        {
            // The buffer is cleared before Connected is raised and canceled before Disconnected;
            // each handler is copied to a local first, so an unsubscribe between test and call
            // can't leave it null.
            receiveBuffer.Clear();
            Action handler = Connected;
            if (handler != null) handler();
        }

        private void HandleClosed()
        {
            receiveBuffer.Cancel();
            Action handler = Disconnected;
            if (handler != null) handler();
        }

        protected override byte[] Transact(byte unitId, byte[] pdu)
        {
            EnsureStarted();
            // When not already connected, this waits up to ResponseTimeout and throws IOException
            // if no connection comes.
            if (!connection.IsConnected && !connection.WaitForConnection(ResponseTimeout))
                throw new IOException(string.Concat(new string[] { StringTable.CachedText1630(), host, StringTable.LookupString183(), port.ToString(), StringTable.CachedText1611() }));

            // ++ on a ushort wraps 65535 to 0 in an unchecked context.
            ushort id = ++transactionId;
            // The length field counts unit id plus PDU, so a 5-byte PDU gives a 12-byte request
            // with length 6.
            byte[] request = new byte[7 + pdu.Length];
            FrameCodec.WriteUInt16(request, 0, id);
            FrameCodec.WriteUInt16(request, 2, (ushort)0);
            FrameCodec.WriteUInt16(request, 4, (ushort)(pdu.Length + 1));
            request[6] = unitId;
            Buffer.BlockCopy(pdu, 0, request, 7, pdu.Length);

            // Clearing before the send means that only bytes arriving after this request are read
            // as its reply.
            receiveBuffer.Clear();
            connection.SendBytes(ref request, 0, request.Length);
            RaiseTraffic(true, request, request.Length);
            // A send that left the connection closed fails here at once and does not wait out the
            // read timeout.
            if (!connection.IsConnected)
                throw new IOException(string.Concat(StringTable.CachedText1631(), host, StringTable.LookupString183(), port.ToString()));

            Stopwatch sw = Stopwatch.StartNew();
            byte[] header = new byte[7];
            int length;
            byte[] body;
            while (true)
            {
                ReadExact(header, 7, sw);
                length = FrameCodec.ReadUInt16(header, 4);
                // A nonzero protocol id or a length outside 2 to 254 loses the frame boundary, so
                // the connection is closed before MismatchException.
                if (FrameCodec.ReadUInt16(header, 2) != 0 || length < 2 || length > 254)
                {
                    RaiseTraffic(false, header, header.Length);
                    connection.CloseWithReason(StringTable.CachedText1632());
                    throw new MismatchException(string.Concat(new string[]
                    {
                        StringTable.CachedText1633(),
                        FrameCodec.ReadUInt16(header, 2).ToString(),
                        StringTable.GetCachedString871(),
                        length.ToString(),
                        StringTable.LookupString209()
                    }));
                }

                // Length includes the unit id already read in the header, so length 6 reads a
                // 5-byte body, which is the PDU returned.
                body = new byte[length - 1];
                ReadExact(body, body.Length, sw);
                if (FrameTraffic != null)
                {
                    byte[] full = new byte[7 + body.Length];
                    Buffer.BlockCopy(header, 0, full, 0, 7);
                    Buffer.BlockCopy(body, 0, full, 7, body.Length);
                    RaiseTraffic(false, full, full.Length);
                }

                ushort responseId = FrameCodec.ReadUInt16(header, 0);
                // A reply with another id is logged, and the loop reads the next frame within the
                // same budget.
                if (responseId == id) break;
                Logger.LogMessage(string.Concat(new string[] { ConnectionName, StringTable.CachedText1634(), responseId.ToString(), StringTable.CachedText1623(), id.ToString() }));
            }

            if (header[6] != unitId)
                throw new MismatchException(string.Concat(StringTable.CachedText1635(), header[6].ToString(), StringTable.CachedText1623(), unitId.ToString()));
            return body;
        }

        private void RaiseTraffic(bool isRequest, byte[] data, int count)
        {
            Action<bool, byte[]> handler = FrameTraffic;
            if (handler == null) return;
            try
            {
                // Handlers get an array of exact length, copied only when count is short. Their
                // exceptions are logged, so a listener can't fail a transaction.
                handler(isRequest, count == data.Length ? data : FrameCodec.SubArray(data, 0, count));
            }
            catch (Exception ex)
            {
                Logger.LogExceptionDetails(string.Concat(ConnectionName, StringTable.GetCachedString874()), ex);
            }
        }

        /// <summary>
        /// An empty read throws IOException when disconnected and simply retries while budget
        /// remains. Once the budget is spent, the connection is closed and ValidationException is
        /// thrown.
        /// </summary>
        private void ReadExact(byte[] buffer, int count, Stopwatch sw)
        {
            int offset = 0;
            while (offset < count)
            {
                int remaining = Timeout - (int)sw.ElapsedMilliseconds;
                int n = remaining > 0 ? receiveBuffer.Read(buffer, offset, count - offset, remaining) : 0;
                if (n > 0)
                {
                    offset += n;
                }
                else
                {
                    if (!connection.IsConnected)
                        throw new IOException(string.Concat(new string[] { StringTable.CachedText1636(), host, StringTable.LookupString183(), port.ToString(), StringTable.CachedText1637() }));
                    if (remaining <= 0)
                    {
                        connection.CloseWithReason(StringTable.CachedText1638());
                        throw new ValidationException(string.Concat(new string[]
                        {
                            StringTable.CachedText1639(),
                            host,
                            StringTable.LookupString183(),
                            port.ToString(),
                            StringTable.CachedText1640(),
                            Timeout.ToString(),
                            StringTable.CachedText1641()
                        }));
                    }
                }
            }
        }

        public override void Dispose()
        {
            // Disposing only calls Stop, which shuts the connection down if it was started.
            Stop();
        }
    }
}
