using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using App.Tiles;

namespace Tests.AppTiles
{
    /// <summary>
    /// Starts stubs/tile_server.py and points TileMap.FetchBitmap at it; Served holds the
    /// "z x y" of each tile it answered ("zoom latitude longitude" for a keyed request).
    /// </summary>
    public class TileServerFixture : IDisposable
    {
        public readonly ConcurrentQueue<string> Served = new ConcurrentQueue<string>();
        private readonly Process server;

        public TileServerFixture()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "tile_server.py")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            var start = new ProcessStartInfo("python3", "\"" + Path.Combine(dir, "stubs", "tile_server.py") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            server = Process.Start(start);
            string port = server.StandardOutput.ReadLine();
            new Thread(() =>
            {
                string line;
                while ((line = server.StandardOutput.ReadLine()) != null)
                    Served.Enqueue(line);
            }) { IsBackground = true }.Start();
            TileMap.TileServer = "http://127.0.0.1:" + port;
        }

        /// <summary>Waits until Served holds count lines (or 5 s) and returns how many it holds.</summary>
        public int WaitFor(int count)
        {
            var clock = Stopwatch.StartNew();
            while (Served.Count < count && clock.ElapsedMilliseconds < 5000)
                Thread.Sleep(10);
            Thread.Sleep(200);
            return Served.Count;
        }

        public void Dispose()
        {
            if (!server.HasExited)
                server.Kill();
            server.Dispose();
        }
    }
}
