using System;
using System.Drawing;
using System.IO;
using App.Tiles;
using Toolkit;
using Xunit;

namespace Tests.AppTiles
{
    // TileCache logs each image it caches; the logger is kept quiet while this runs.
    [Collection("Logger")]
    public class TileCacheTests
    {
        [Fact]
        public void StoresLoadsAndReadsPixelsOfAPng()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "tile.png");
            var bitmap = new Bitmap(4, 3);
            bitmap.SetPixel(2, 1, Color.FromArgb(10, 20, 30));
            Logger.Active = false;
            try
            {
                TileCache.SaveAsPng(bitmap, path);
                // A scaled copy neither stands for the image nor is saved over its file.
                Assert.Equal(new Size(2, 1), TileCache.LoadImage(path, 0.5f).Size);
                TileCache.SavePngFromCache(path);
                using (Image onDisk = Image.FromFile(path)) Assert.Equal(new Size(4, 3), onDisk.Size);
                Image loaded = TileCache.LoadImage(path, 1);
                Assert.Same(loaded, TileCache.LoadImage(path, 1));
                Assert.Equal(new byte[] { 10, 20, 30 }, TileCache.GetPixelBytes((Bitmap)loaded, 2, 1));

                var stored = new Bitmap(2, 2);
                TileCache.StoreImage("stored" + dir, stored);
                Assert.Same(stored, TileCache.LoadImage("stored" + dir, 1));
            }
            finally
            {
                Logger.Active = true;
                Directory.Delete(dir, true);
            }
        }
    }
}
