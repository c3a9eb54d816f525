using System.Net;
using System.Net.Sockets;
using Transport;
using Xunit;

namespace Tests.Transport
{
    public class UdpMessengerTests
    {
        [Fact]
        public void DatagramSentToLoopbackRaisesTextReceived()
        {
            var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            int port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            probe.Close();
            var got = new TaskCompletionSource<string>();
            var messenger = new UdpMessenger();
            messenger.TextReceived = t => got.TrySetResult(t);
            messenger.StartListening(port);
            try
            {
                UdpMessenger.BroadcastText("127.0.0.1", port, "ping 42");
                Assert.True(got.Task.Wait(5000));
                Assert.Equal("ping 42", got.Task.Result);
            }
            finally { messenger.StopListening(); }
        }
    }
}
