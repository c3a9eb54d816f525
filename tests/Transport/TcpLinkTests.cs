using System.Collections.Concurrent;
using Transport;
using Xunit;

namespace Tests.Transport
{
    public class TcpLinkTests
    {
        [Fact]
        public void LinesAndBytesBothWaysAndReconnectAfterTheServerDropsTheClient()
        {
            int port = LocalPeer.FreePort();
            var server = new TcpServer();
            var accepted = new BlockingCollection<ConnectionSession>();
            var serverLines = new BlockingCollection<string>();
            var serverBytes = new BlockingCollection<byte>();
            server.ClientAccepted = s => accepted.Add(s);
            server.LineReceived = (s, l) => serverLines.Add(l);
            server.ByteReceived = (s, b) => serverBytes.Add(b);
            server.StartOnPort(port);

            var client = new TcpConnection { AutoReconnect = true };
            var clientLines = new BlockingCollection<string>();
            var clientBytes = new BlockingCollection<byte>();
            var closed = new BlockingCollection<bool>();
            client.OnLineReceived = l => clientLines.Add(l);
            client.OnByteReceived = b => clientBytes.Add(b);
            client.OnClosed = () => closed.Add(true);
            try
            {
                client.Connect("127.0.0.1", port);
                Assert.True(client.WaitForConnection(5000));
                Assert.True(accepted.TryTake(out ConnectionSession session, 5000));

                client.SendLine("to server");
                Assert.True(serverLines.TryTake(out string line, 5000));
                Assert.Equal("to server", line);
                server.SendLineToClient(session, "to client");
                Assert.True(clientLines.TryTake(out line, 5000));
                Assert.Equal("to client", line);
                client.SendLine("grüße");
                Assert.True(serverLines.TryTake(out line, 5000));
                Assert.Equal("grüße", line);
                server.SendLineToClient(session, "grüße");
                Assert.True(clientLines.TryTake(out line, 5000));
                Assert.Equal("grüße", line);

                byte[] up = { 0x00, 0x7F, 0xFF };
                DrainAndSend(serverBytes, () => client.SendBytes(ref up, 0, up.Length));
                Assert.Equal(up, Take(serverBytes, 3));
                byte[] down = { 0x01, 0x80, 0xFE };
                DrainAndSend(clientBytes, () => server.SendBytesToClient(session, ref down, 0, down.Length));
                Assert.Equal(down, Take(clientBytes, 3));

                server.DisconnectClientSafely(session.retryCount, "test drop");
                Assert.True(closed.TryTake(out _, 5000));
                Assert.True(accepted.TryTake(out ConnectionSession again, 10000));
                Assert.True(client.WaitForConnection(5000));
                server.SendLineToClient(again, "back again");
                Assert.True(clientLines.TryTake(out line, 5000));
                Assert.Equal("back again", line);
            }
            finally
            {
                client.Shutdown();
                server.Stop();
            }
        }

        [Fact]
        public void ConnectIsTakenAgainAfterARefusedConnect()
        {
            int port = LocalPeer.FreePort();
            var server = new TcpServer();
            var client = new TcpConnection();
            var closed = new BlockingCollection<bool>();
            client.OnClosed = () => closed.Add(true);
            try
            {
                client.Connect("127.0.0.1", port);
                Assert.True(closed.TryTake(out _, 5000));
                server.StartOnPort(port);
                client.Connect("127.0.0.1", port);
                Assert.True(client.WaitForConnection(5000));
            }
            finally
            {
                client.Shutdown();
                server.Stop();
            }
        }

        // The byte handlers also see the bytes of the lines sent before.
        static void DrainAndSend(BlockingCollection<byte> bytes, System.Action send)
        {
            while (bytes.TryTake(out _, 200)) { }
            send();
        }

        static byte[] Take(BlockingCollection<byte> bytes, int n)
        {
            var got = new byte[n];
            for (int i = 0; i < n; i++) Assert.True(bytes.TryTake(out got[i], 5000));
            return got;
        }
    }
}
