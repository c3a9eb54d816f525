/*
 * Builds a map picture from web tiles for a latitude/longitude box and keeps its georeference.
 * BuildMap reshapes the box, picks a zoom with CalculateZoom and turns the corners into tile
 * numbers with LatLonToTilePoint. It then fetches every tile of the covering grid through
 * DownloadTile or DownloadTileWithKey, both of which go through FetchBitmap, draws them onto a
 * caller's image and records the grid's corners and sizes in the fields. SaveToDisk writes the
 * image and those fields to a PNG and a ten-line text file, and LoadFromDisk, also run by the
 * String constructor, reads them back by position. ToImagePoint uses the stored fields to turn a
 * coordinate into a pixel.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Http;
using Resources;
using Toolkit;
namespace App.Tiles
{
   public class TileMap
   {
      private static readonly HttpClient httpClient = new HttpClient();
      /// <summary>
      /// When set (scheme://host:port, e.g. a tile server on this machine), every tile request
      /// goes there instead, with its path and query kept. Read from TILE_SERVER at start.
      /// </summary>
      public static String TileServer = Environment.GetEnvironmentVariable("TILE_SERVER");
      /// <summary>
      /// Holds the image BuildMap drew on or the one LoadFromDisk read. mapImageCopy is a clone of
      /// it, and that clone is what SaveToDisk writes.
      /// </summary>
      public Image mapImage;
      public Image mapImageCopy;
      /// <summary>
      /// BuildMap sets the min fields from the grid's top-left corner and the max fields from its
      /// far bottom-right corner, so minLatitude holds the northern edge.
      /// </summary>
      public double minLatitude;
      public double maxLatitude;
      public double minLongitude;
      public double maxLongitude;
      public int tileColumns;
      public int tileRows;
      public int zoomLevel;
      public double resolution;
      public int imageWidth;
      public int imageHeight;
      public String fileName = Strings.GetString0();
      /// <summary>
      /// fileName is set before loading because LoadFromDisk builds both file paths from it.
      /// </summary>
      public TileMap(String _maptype, ref Image map)
      {
         fileName = _maptype;
         LoadFromDisk(ref map);
      }

      public TileMap()
      {
      }

      internal static Bitmap FetchBitmap(String _url, String _ref)
      {
         if (!String.IsNullOrEmpty(TileServer))
         {
            Uri _server = new Uri(TileServer);
            _url = new UriBuilder(_url) { Scheme = _server.Scheme, Host = _server.Host, Port = _server.Port }.Uri.AbsoluteUri;
         }
         using (HttpRequestMessage _requestMessage = new HttpRequestMessage(HttpMethod.Get, _url))
         {
            if (_ref != null && _ref.Length > 0)
            {
               _requestMessage.Headers.TryAddWithoutValidation(Strings.GetString52(), _ref);
            }

            // Blocks until the response arrives. A non-success status makes
            // EnsureSuccessStatusCode throw an HttpRequestException, which is not caught here.
            using (HttpResponseMessage _responseMessage = httpClient.SendAsync(_requestMessage).GetAwaiter().GetResult())
            {
               _responseMessage.EnsureSuccessStatusCode();
               byte[] _memoryBuffer = _responseMessage.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
               // The MemoryStream stays open because a Bitmap made from a stream reads it over its
               // lifetime.
               Bitmap _bitmap = new Bitmap(new MemoryStream(_memoryBuffer));
               return _bitmap;
            }
         }
      }

      public Bitmap DownloadTile(int _zoom, int _X, int _Y)
      {
         // Any download failure propagates to the caller, unlike in DownloadTileWithKey.
         String _url = Strings.GetString53() + _zoom.ToString() + Strings.GetString54() + _X.ToString() + Strings.GetString54() + _Y.ToString() + Strings.GetString55();
         return FetchBitmap(_url, Strings.GetString0());
      }

      public Bitmap DownloadTileWithKey(int _zoom, int _X, int _Y, String _reference)
      {
         // The tile is sent to the server as a centre point rather than as tile numbers. The
         // longitude is the midpoint of the tile's two corners.
         var _corner = TileToLatLon(_X, _Y, _zoom);
         var _oppositeCorner = TileToLatLon(_X + 1, _Y + 1, _zoom);
         double _longitudeCenter = (_corner.X + (_oppositeCorner.X - _corner.X) / 2.0);
         // Extends the bottom to 1.09765625 times the tile's latitude span below its top, so the
         // latitude centre falls a little south of the tile's own middle.
         double _latitudeBottom = (_oppositeCorner.Y - _corner.Y) * 1.09765625 + _corner.Y;
         double _latitudeCenter = (_corner.Y + _latitudeBottom) / 2.0;
         // ToString follows the current culture, which may write a decimal comma, so commas are
         // replaced to keep dots in the query.
         string _lat = (_latitudeCenter.ToString() ?? Strings.GetString0()).Replace(',', '.');
         string _lon = (_longitudeCenter.ToString() ?? Strings.GetString0()).Replace(',', '.');
         string _url = Strings.GetString56() + _lat + Strings.GetString57() + _lon + Strings.GetString58() + _zoom.ToString() + Strings.GetString59();
         Console.WriteLine(_url);
         // BuildMap's map type 2 passes this same value, so it gets no suffix.
         if (_reference != Strings.GetString0())
         {
            _url = _url + Strings.GetString60() + _reference;
         }

         // A blank 256x256 bitmap is the fallback. On success it is disposed and replaced, and on
         // any exception it is returned, so the result is never null.
         Bitmap _map = new Bitmap(256, 256);
         try
         {
            Bitmap _blank = _map;
            _map = FetchBitmap(_url, Strings.GetString0());
            _blank.Dispose();
         }
         catch (Exception _exception)
         {
            Console.WriteLine(_exception);
         }

         return _map;
      }

      public PointF LatLonToTilePoint(double _Longitude, double _Latitude, int _zoom)
      {
         PointF _P = default(Point);
         // Gives Web Mercator tile coordinates with the fraction kept: longitude 0 and latitude 0
         // at zoom 1 give X 1 and Y 1.
         _P.X = (float)((_Longitude + 180) / 360 * (1 << _zoom));
         _P.Y = (float)((1 - Math.Log(Math.Tan(_Latitude * Math.PI / 180) + 1 / Math.Cos(_Latitude * Math.PI / 180)) / Math.PI) / 2 * (1 << _zoom));
         return _P;
      }

      public PointF TileToLatLon(double _X, double _Y, int _zoom)
      {
         // Inverse of LatLonToTilePoint, returning longitude in X and latitude in Y. Tile 1,1 at
         // zoom 1 gives 0,0, and whole numbers give a tile's top-left corner.
         PointF latlng = default(Point);
         double n = Math.PI - 2.0 * Math.PI * _Y / Math.Pow(2.0, _zoom);
         latlng.X = (float)((_X / Math.Pow(2.0, _zoom) * 360.0) - 180);
         latlng.Y = (float)(180.0 / Math.PI * Math.Atan(Math.Sinh(n)));
         return latlng;
      }

      public int CalculateZoom(Double _latitudeNorth, Double _longitudeWest, Double _latitudeSouth, Double _longitudeEast, int _imageWidth, int _imageHeight)
      {
         // Each axis takes the zoom at which 360 degrees fit its degrees per pixel. For example,
         // 90 degrees over width 3 is 30 per pixel, and log2(360/30) is about 3.58. A zero span
         // gives an infinite zoom, which the cap turns into 16.
         double _longitutdeDegreesToPixelsScalingFactor = ((_longitudeEast - _longitudeWest) / (_imageWidth));
         double _zoomX = Math.Log(360.0 / Math.Abs(_longitutdeDegreesToPixelsScalingFactor), 2);
         double _longitudeDegreesToPixelsScalingFactor = ((_latitudeSouth - _latitudeNorth) / (_imageHeight));
         double _zoomY = Math.Log(360.0 / Math.Abs(_longitudeDegreesToPixelsScalingFactor), 2);
         if (_zoomX > 16) _zoomX = 16;
         if (_zoomY > 16) _zoomY = 16;
         // The smaller zoom wins so the box fits on both axes, and it is truncated: 3.58 and 5.2
         // give 3.
         if (_zoomX < _zoomY) return (int)_zoomX;
         return (int)_zoomY;
      }

      public Double GetResolution(int _zoom, Double _latitude)
      {
         // Halves with each zoom step and scales with the cosine of latitude. Latitude 0 gives
         // 156543.034 at zoom 0 and 78271.517 at zoom 1.
         return 156543.034 * Math.Cos(Math.PI * _latitude / 180.0) / Math.Pow(2, _zoom);
      }

      public PointF ToImagePoint(Double _north, Double _east, int _height, int _width)
      {
         PointF _point = new PointF();
         // Scales linearly between the stored min and max fields using imageWidth and imageHeight,
         // while the edge tests below use the _width and _height arguments.
         _point.X = (float)((_east - minLongitude) / (maxLongitude - minLongitude) * imageWidth);
         _point.Y = (float)((_north - minLatitude) / (maxLatitude - minLatitude) * imageHeight);
         // A value within 10 pixels of an edge, or beyond it, becomes -1. X and Y are tested
         // separately, so one can be -1 while the other is kept.
         if (_point.X <= 10 | _point.X >= _width - 10)
         {
            _point.X = -1;
         }

         if (_point.Y <= 10 | _point.Y >= _height - 10)
         {
            _point.Y = -1;
         }

         return _point;
      }

      public void BuildMap(String _maptype, Double _latitude, Double _longitude, Double _latitude2, Double _longitude2, int _maptipus, Image map0)
      {
         // Reshapes the box around its centre. When the latitude span over the longitude span
         // exceeds 0.77, longitude becomes centre ± 1.3 × latitude span, so latitudes 0 to 10 with
         // longitudes 0 to 10 give longitudes -8 to 18. Otherwise latitude becomes centre ± 0.77 ×
         // longitude span. The results are clamped to valid degrees.
         if ((Math.Abs(_latitude2 - _latitude) / Math.Abs(_longitude2 - _longitude)) > 0.77)
         {
            double _longitudecenter = (_longitude + _longitude2) / 2;
            double _dy = (Math.Abs(_latitude2 - _latitude)) * 1.3;
            _longitude = _longitudecenter - _dy;
            _longitude2 = _longitudecenter + _dy;
            if (_longitude < -180) _longitude = -180;
            if (_longitude > 180) _longitude = 180;
            if (_longitude2 < -180) _longitude2 = -180;
            if (_longitude2 > 180) _longitude2 = 180;
         }
         else
         {
            double _latitudecenter = (_latitude + _latitude2) / 2;
            double _dx = (Math.Abs(_longitude2 - _longitude)) * 0.77;
            _latitude = _latitudecenter - _dx;
            _latitude2 = _latitudecenter + _dx;
            if (_latitude < -90) _latitude = -90;
            if (_latitude > 90) _latitude = 90;
            if (_latitude2 < -90) _latitude2 = -90;
            if (_latitude2 > 90) _latitude2 = 90;
         }

         // The zoom is computed for a nominal 3 by 2 image, so it depends only on the box's spans.
         zoomLevel = CalculateZoom(_latitude, _longitude, _latitude2, _longitude2, 3, 2);
         var _PA = LatLonToTilePoint(_longitude, _latitude, zoomLevel);
         var _PB = LatLonToTilePoint(_longitude2, _latitude2, zoomLevel);
         float _centerX = (_PB.X + _PA.X) / 2;
         float _centerY = (_PB.Y + _PA.Y) / 2;
         float _magnitudeX = (float)Math.Abs(_PB.X - _PA.X);
         float _magnitudeY = (float)Math.Abs(_PB.Y - _PA.Y);
         // At least two tiles are covered per axis. Left and top truncate, while right and bottom
         // get one extra, so centre X 10.3 with span 2 gives left 9, right 12 and four columns.
         if (_magnitudeX < 2) _magnitudeX = 2;
         if (_magnitudeY < 2) _magnitudeY = 2;
         int _left = (int)(_centerX - _magnitudeX / 2);
         int _top = (int)(_centerY - _magnitudeY / 2);
         int _right = (int)(_centerX + _magnitudeX / 2 + 1);
         int _bottom = (int)(_centerY + _magnitudeY / 2 + 1);
         int _tilesX = _right - _left + 1;
         int _tilesY = _bottom - _top + 1;
         // Corners come from the grid's outer edges: the top-left of tile left,top and the edge
         // just past tile right,bottom.
         var _latlng1 = TileToLatLon(_left, _top, zoomLevel);
         var _latlng2 = TileToLatLon(_right + 1, _bottom + 1, zoomLevel);
         imageWidth = _tilesX * 256;
         imageHeight = _tilesY * 256;
         resolution = GetResolution(zoomLevel, _latitude);
         // map0 is drawn on in place, with each tile at 256 times its grid position. It must be at
         // least imageWidth by imageHeight for every tile to show.
         Graphics _graphics = Graphics.FromImage(map0);
         for (int _X = 0; _X < _tilesX; _X++)
         {
            for (int _Y = 0; _Y < _tilesY; _Y++)
            {
               Bitmap bitmap = null;
               // Type 1 uses DownloadTile and types 2 to 6 use DownloadTileWithKey with different
               // references. Any other value draws nothing. A failed type 1 download throws out of
               // BuildMap, while types 2 to 6 fall back to a blank tile.
               if (_maptipus == 1)
               {
                  bitmap = DownloadTile(zoomLevel, _left + _X, _top + _Y);
                  _graphics.DrawImage(bitmap, _X * 256, _Y * 256);
               }

               if (_maptipus == 2)
               {
                  bitmap = DownloadTileWithKey(zoomLevel, _left + _X, _top + _Y, Strings.GetString0());
                  _graphics.DrawImage(bitmap, _X * 256, _Y * 256);
               }

               if (_maptipus == 3)
               {
                  bitmap = DownloadTileWithKey(zoomLevel, _left + _X, _top + _Y, Strings.GetString61());
                  _graphics.DrawImage(bitmap, _X * 256, _Y * 256);
               }

               if (_maptipus == 4)
               {
                  bitmap = DownloadTileWithKey(zoomLevel, _left + _X, _top + _Y, Strings.GetString62());
                  _graphics.DrawImage(bitmap, _X * 256, _Y * 256);
               }

               if (_maptipus == 5)
               {
                  bitmap = DownloadTileWithKey(zoomLevel, _left + _X, _top + _Y, Strings.GetString63());
                  _graphics.DrawImage(bitmap, _X * 256, _Y * 256);
               }

               if (_maptipus == 6)
               {
                  bitmap = DownloadTileWithKey(zoomLevel, _left + _X, _top + _Y, Strings.GetString64());
                  _graphics.DrawImage(bitmap, _X * 256, _Y * 256);
               }

               // Each tile is disposed once drawn, leaving its pixels only in map0.
               bitmap?.Dispose();
            }
         }

         // mapImage is map0 itself, so drawing on either changes both. mapImageCopy is a separate
         // clone.
         mapImage = map0;
         mapImageCopy = (Image)mapImage.Clone();
         minLatitude = _latlng1.Y;
         maxLatitude = _latlng2.Y;
         minLongitude = _latlng1.X;
         maxLongitude = _latlng2.X;
         tileColumns = _tilesX;
         tileRows = _tilesY;
      }

      public void SaveToDisk()
      {
         // Both save and load build the same directory and file names from fileName, so a map
         // loads only under the name it was saved with.
         String _directory = Strings.GetString65() + Path.DirectorySeparatorChar;
         if (!Directory.Exists(_directory))
         {
            Directory.CreateDirectory(_directory);
         }

         String _detailName = _directory + fileName + Strings.GetString66();
         String _fileName = _directory + fileName + Strings.GetString55();
         // File.Delete does nothing when the file is absent.
         File.Delete(_fileName);
         mapImageCopy.Save(_fileName, ImageFormat.Png);
         StreamWriter _streamWriter = new StreamWriter(_detailName);
         // Writes ten lines in a fixed order that LoadFromDisk reads back by position, so any
         // change must be made in both. Doubles go through InvariantConverter so the text does not
         // depend on the culture.
         _streamWriter.WriteLine(InvariantConverter.ToInvariantString(minLatitude));
         _streamWriter.WriteLine(InvariantConverter.ToInvariantString(maxLatitude));
         _streamWriter.WriteLine(InvariantConverter.ToInvariantString(minLongitude));
         _streamWriter.WriteLine(InvariantConverter.ToInvariantString(maxLongitude));
         _streamWriter.WriteLine(tileColumns.ToString() ?? Strings.GetString0());
         _streamWriter.WriteLine(tileRows.ToString() ?? Strings.GetString0());
         _streamWriter.WriteLine(zoomLevel.ToString() ?? Strings.GetString0());
         _streamWriter.WriteLine(InvariantConverter.ToInvariantString(resolution));
         _streamWriter.WriteLine(imageWidth.ToString() ?? Strings.GetString0());
         _streamWriter.WriteLine(imageHeight.ToString() ?? Strings.GetString0());
         _streamWriter.Close();
      }

      public void LoadFromDisk(ref Image map)
      {
         String _directory = Strings.GetString65() + Path.DirectorySeparatorChar;
         String _detailName = _directory + fileName + Strings.GetString66();
         String _fileName = _directory + fileName + Strings.GetString55();
         // Fields and map change only when both files exist. With the text file present but no
         // PNG, the file is read and then ignored.
         if (File.Exists(_detailName))
         {
            StreamReader _streamReader = new StreamReader(_detailName);
            String textLine0 = _streamReader.ReadLine();
            String textLine1 = _streamReader.ReadLine();
            String textLine2 = _streamReader.ReadLine();
            String textLine3 = _streamReader.ReadLine();
            String textLine4 = _streamReader.ReadLine();
            String textLine5 = _streamReader.ReadLine();
            String textLine6 = _streamReader.ReadLine();
            String textLine7 = _streamReader.ReadLine();
            String textLine8 = _streamReader.ReadLine();
            String textLine9 = _streamReader.ReadLine();
            _streamReader.Close();
            if (File.Exists(_fileName))
            {
               minLatitude = InvariantConverter.ToDouble(textLine0);
               maxLatitude = InvariantConverter.ToDouble(textLine1);
               minLongitude = InvariantConverter.ToDouble(textLine2);
               maxLongitude = InvariantConverter.ToDouble(textLine3);
               tileColumns = ValueConverter.ParseInt(textLine4);
               tileRows = ValueConverter.ParseInt(textLine5);
               zoomLevel = ValueConverter.ParseInt(textLine6);
               resolution = InvariantConverter.ToDouble(textLine7);
               imageWidth = ValueConverter.ParseInt(textLine8);
               imageHeight = ValueConverter.ParseInt(textLine9);
               // The decoded image is copied into a new Bitmap so the file stream can be closed.
               FileStream _file = new FileStream(_fileName, FileMode.Open, FileAccess.Read);
               mapImage = new Bitmap(Image.FromStream(_file));
               _file.Close();
               mapImageCopy = (Image)mapImage.Clone();
               // The caller's variable now refers to mapImage itself, not to the clone.
               map = mapImage;
            }
         }
      }
   }
}
