using System.IO;
using Transport;
using Xunit;

namespace Tests.Transport
{
    [Collection("http")]
    public class DailyCounterStoreTests
    {
        [Fact]
        public async Task CountsHitsPerDayAndReloadsWhatItSaved()
        {
            string file = Path.Combine(Peer.TempDir(), "counts.json");
            var store = new DailyCounterStore(file);
            store.MapPathsToKey("home", "/count");
            int port = Peer.FreePort();
            var server = new SocketServer(port) { Logger = store };
            try
            {
                Peer.Http(port, "GET /count");
                Peer.Http(port, "GET /count");
                Peer.Http(port, "GET /count", "User-Agent: Googlebot\r\n");
                Peer.Http(port, "GET /other");
            }
            finally { await server.DisposeAsync(); }
            store.Shutdown();

            DailyCounterStore.DayStat today = new DailyCounterStore(file).GetDailyStats("home", 2)[1];
            Assert.Equal(2, today.Hits);
            Assert.Equal(1, today.UniqueHits);
        }
    }
}
