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
            string file = Path.Combine(LocalPeer.TempDir(), "counts.json");
            var store = new DailyCounterStore(file);
            store.MapPathsToKey("home", "/count");
            int port = LocalPeer.FreePort();
            var server = new SocketServer(port) { Logger = store };
            try
            {
                LocalPeer.Http(port, "GET /count");
                LocalPeer.Http(port, "GET /count");
                LocalPeer.Http(port, "GET /count", "User-Agent: Googlebot\r\n");
                LocalPeer.Http(port, "GET /other");
            }
            finally { await server.DisposeAsync(); }
            store.Shutdown();

            DailyCounterStore.DayStat today = new DailyCounterStore(file).GetDailyStats("home", 2)[1];
            Assert.Equal(2, today.Hits);
            Assert.Equal(1, today.UniqueHits);
        }
    }
}
