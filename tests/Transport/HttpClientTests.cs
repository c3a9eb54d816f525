using Transport;
using Xunit;

namespace Tests.Transport
{
    [Collection("http")]
    public class HttpClientTests
    {
        [Fact]
        public async Task SyncAndAsyncGetAndPostAgainstTheLocalServerAndNullOnARefusedPort()
        {
            int port = LocalPeer.FreePort();
            var server = new SocketServer(port);
            server.GetLimits().Register("/echo", s =>
            {
                s.SendBinaryPayload(200, "OK", "text/plain", s.CommandLine.Split(' ')[0] + ":" + s.ReceivedText);
                return true;
            });
            string url = "http://127.0.0.1:" + port + "/echo";
            try
            {
                Assert.Equal("GET:", SyncHttp.GetText(url));
                Assert.Equal("POST:a=1", SyncHttp.PostTextWithType(url, "text/plain", "a=1"));
                Assert.Equal("GET:", await AsyncHttp.GetAsync(url));
                Assert.Equal("POST:{\"a\":1}", await AsyncHttp.PostAsync(url, "{\"a\":1}"));
            }
            finally { await server.DisposeAsync(); }

            string refused = "http://127.0.0.1:" + LocalPeer.FreePort() + "/";
            Assert.Null(SyncHttp.GetText(refused));
            Assert.Null(await AsyncHttp.GetAsync(refused));
        }
    }
}
