using System.IO;
using System.Net.Sockets;
using Transport;
using Xunit;

namespace Tests.Transport
{
    public class TcpServer2Tests
    {
        [Fact]
        public void ServesOneClientLinesBothWaysAndReportsItsDisconnect()
        {
            int port = LocalPeer.FreePort();
            var server = new TcpServer2();
            var line = new TaskCompletionSource<string>();
            var gone = new TaskCompletionSource<bool>();
            server.LineReceived = l => line.TrySetResult(l);
            server.Disconnected = () => gone.TrySetResult(true);
            server.StartListening(port);
            try
            {
                using (var client = new TcpClient("127.0.0.1", port))
                {
                    var stream = client.GetStream();
                    var writer = new StreamWriter(stream) { AutoFlush = true };
                    writer.Write("hello\r\n");
                    Assert.True(line.Task.Wait(5000));
                    Assert.Equal("hello", line.Task.Result);
                    Assert.True(server.IsConnected);
                    server.SendLine("hi");
                    Assert.Equal("hi", new StreamReader(stream).ReadLine());
                }
                Assert.True(gone.Task.Wait(5000));
            }
            finally { server.StopListening(); }
        }
    }
}
