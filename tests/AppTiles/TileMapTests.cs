using System;
using System.Drawing;
using App.Tiles;
using Xunit;

namespace Tests.AppTiles
{
    public class TileMapTests : IClassFixture<TileServerFixture>
    {
        private readonly TileServerFixture server;
        // Tiles no earlier run has cached.
        private readonly int tileX = new Random().Next(1000, 60000), tileY = new Random().Next(1000, 60000);
        private const int Zoom = 16;

        public TileMapTests(TileServerFixture server)
        {
            this.server = server;
        }

        static Color TileColor(int x, int y, int z)
        {
            return Color.FromArgb(x % 256, y % 256, z);
        }

        static Color Pixel(Image image, int x, int y)
        {
            return Color.FromArgb(((Bitmap)image).GetPixel(x, y).ToArgb() | unchecked((int)0xFF000000));
        }

        // The stand-in's colour for a keyed request, from the centre that DownloadTileWithKey asks for.
        static Color KeyedColor(TileMap map, int x, int y, int z)
        {
            PointF corner = map.TileToLatLon(x, y, z), opposite = map.TileToLatLon(x + 1, y + 1, z);
            double longitude = corner.X + (opposite.X - corner.X) / 2.0;
            double latitude = (corner.Y + ((opposite.Y - corner.Y) * 1.09765625 + corner.Y)) / 2.0;
            return Color.FromArgb((int)((latitude + 90) / 180 * 255), (int)((longitude + 180) / 360 * 255), z);
        }

        TileMap2 BuildAtTileCentre()
        {
            PointF centre = TileMap2.TileToLatLon(tileX + 0.5, tileY + 0.5, Zoom);
            return TileMap2.Build(centre.Y, centre.X, Zoom, 300, 200);
        }

        [Fact]
        public void RendersThroughTheStandInAndCachesEachSource()
        {
            TileMap2 map = BuildAtTileCentre();
            int before = server.Served.Count;
            int tiles = map.TileCountX * map.TileCountY;

            map.Render();
            Assert.Equal(new Size(300, 200), map.Picture.Size);
            Assert.Equal(TileColor(tileX, tileY, Zoom), Pixel(map.Picture, 150, 100));
            Assert.Contains(Zoom + " " + tileX + " " + tileY, server.Served);
            Assert.Equal(before + tiles, server.WaitFor(before + tiles));

            map.Render();
            Assert.Equal(before + tiles, server.WaitFor(before + tiles));

            map.Render(1);
            Assert.Equal(before + 2 * tiles, server.WaitFor(before + 2 * tiles));
        }

        [Fact]
        public void SavedMapLoadsAndRendersTheSame()
        {
            TileMap2 map = BuildAtTileCentre();
            map.Render();
            string name = "map" + Guid.NewGuid().ToString("N");
            map.Save2(name);

            var loaded = new TileMap2();
            Assert.True(loaded.Load(name));
            Assert.True(loaded.Render());
            Assert.Equal(new[] { map.MaxLatitude, map.MinLatitude, map.MinLongitude, map.MaxLongitude, map.Resolution },
                new[] { loaded.MaxLatitude, loaded.MinLatitude, loaded.MinLongitude, loaded.MaxLongitude, loaded.Resolution });
            Assert.Equal(new[] { map.MinTileX, map.MinTileY, map.MaxTileX, map.MaxTileY, map.ZoomLevel },
                new[] { loaded.MinTileX, loaded.MinTileY, loaded.MaxTileX, loaded.MaxTileY, loaded.ZoomLevel });
            Assert.Equal(map.OffsetX, loaded.OffsetX);
            Assert.Equal(Pixel(map.Picture, 150, 100), Pixel(loaded.Picture, 150, 100));
        }

        [Fact]
        public void ZoomForBoundsFitsTheSpanIntoTheImage()
        {
            // At zoom 8 a 256-pixel tile spans 1.4 degrees, at zoom 9 only 0.7.
            Assert.Equal(8, TileMap2.ZoomForBounds(0, 10, 1, 11, 256, 256));
        }

        [Fact]
        public void BuildMapStitchesTheTilesOfABox()
        {
            var tileMap = new TileMap();
            tileMap.BuildMap("box", 45.0, 9.0, 45.5, 9.5, 1, new Bitmap(2048, 2048));

            PointF first = tileMap.LatLonToTilePoint(tileMap.minLongitude, tileMap.minLatitude, tileMap.zoomLevel);
            int left = (int)Math.Round(first.X), top = (int)Math.Round(first.Y);
            Assert.Equal(TileColor(left, top, tileMap.zoomLevel), Pixel(tileMap.mapImage, 128, 128));
            Assert.Equal(TileColor(left + tileMap.tileColumns - 1, top + tileMap.tileRows - 1, tileMap.zoomLevel),
                Pixel(tileMap.mapImage, tileMap.imageWidth - 128, tileMap.imageHeight - 128));

            var keyed = new TileMap();
            keyed.BuildMap("box", 45.0, 9.0, 45.5, 9.5, 2, new Bitmap(2048, 2048));
            Assert.Equal(KeyedColor(keyed, left, top, keyed.zoomLevel), Pixel(keyed.mapImage, 128, 128));
            Assert.Equal(KeyedColor(keyed, left + keyed.tileColumns - 1, top + keyed.tileRows - 1, keyed.zoomLevel),
                Pixel(keyed.mapImage, keyed.imageWidth - 128, keyed.imageHeight - 128));
        }
    }
}
