using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Resources;
using Toolkit;

namespace App.Tiles
{
    /// <summary>
    /// Holds one background image built from 256-pixel tiles, together with its geographic bounds,
    /// the tile range it was cut from and the pixel offset of the first tile. Every pixel
    /// conversion below maps linearly between these bounds, so they must describe Picture.
    /// </summary>
    public class TileMap2
    {
        //-----------------------------------------------------------------------
        // Class attributes

        // -1- dados para montar a imagem de fundo dos mapas
        public Image Picture;    // imagem
        public double MaxLatitude;    // latitude maior
        public double MinLatitude;    // latitude menor
        public double MinLongitude;   // Longitude menor
        public double MaxLongitude;   // Longitude maior
        public int TileCountX;    // numero de tiles na horizontal
        public int TileCountY;    // numero de tiles na vertical
        public int ZoomLevel;     // zoom
        public double Resolution;    // resolução
                             // -2- dados para o redimensionamento do mapa
        public int WidthPx;    // tamanho da nova imagem
        public int HeightPx;    // tamanho da nova imagem
        public int MinTileX;     // tile inicial na horizontal
        public int MinTileY;     // tile inicial na vertical
        public int MaxTileX;     // tile final na horizontal
        public int MaxTileY;     // tile final na vertical
        public float OffsetX;    // offset
        public float OffsetY;    // offset
        public double LatitudePerPixel = 0;  // graus de latitude por pixel
        public double LongitudePerPixel = 0;  // graus de longitude por pixel
        public Graphics Canvas;  // display grafico do mapa

        //-----------------------------------------------------------------------
        // Construtor
        public TileMap2()
        {
            // Each folder is created only when missing, so building many instances or rerunning is
            // harmless.
            if (!Directory.Exists(Strings.GetString67()))
            {
                Directory.CreateDirectory(Strings.GetString67());
            }
            if (!Directory.Exists(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString68()))
            {
                Directory.CreateDirectory(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString68());
            }
            if (!Directory.Exists(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString69()))
            {
                Directory.CreateDirectory(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString69());
            }
            if (!Directory.Exists(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString70()))
            {
                Directory.CreateDirectory(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString70());
            }
            if (!Directory.Exists(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString71()))
            {
                Directory.CreateDirectory(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString71());
            }
            if (!Directory.Exists(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString72()))
            {
                Directory.CreateDirectory(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString72());
            }
            if (!Directory.Exists(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString73()))
            {
                Directory.CreateDirectory(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString73());
            }
            if (!Directory.Exists(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString74()))
            {
                Directory.CreateDirectory(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString74());
            }
            if (!Directory.Exists(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString75()))
            {
                Directory.CreateDirectory(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString75());
            }
            if (!Directory.Exists(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString76()))
            {
                Directory.CreateDirectory(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString76());
            }
            if (!Directory.Exists(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString77()))
            {
                Directory.CreateDirectory(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString77());
            }
            if (!Directory.Exists(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString78()))
            {
                Directory.CreateDirectory(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString78());
            }
            if (!Directory.Exists(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString79()))
            {
                Directory.CreateDirectory(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString79());
            }
            if (!Directory.Exists(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString80()))
            {
                Directory.CreateDirectory(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString80());
            }
            if (!Directory.Exists(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString81()))
            {
                Directory.CreateDirectory(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString81());
            }
            if (!Directory.Exists(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString82()))
            {
                Directory.CreateDirectory(Strings.GetString67() + Path.DirectorySeparatorChar + Strings.GetString82());
            }
        }

        //-----------------------------------------------------------------------
        // Verifica se um ponto Lat,Lon está no mapa

        public bool Contains(double latitude, double longitude)
        {

            // The comparisons are strict, so a point lying exactly on an edge counts as outside.
            if (latitude > MinLatitude && latitude < MaxLatitude && longitude > MinLongitude && longitude < MaxLongitude)
            {
                return true;
            }

            return false;

        }


        //-----------------------------------------------------------------------
        // Grava os dados de KML e imagem

        public void Save2(string name)
        {

            string folder = Strings.GetString65() + Path.DirectorySeparatorChar;

            // cria a pasta caso não exista
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            string dataPath = folder + name + Strings.GetString66();
            string imagePath = folder + name + Strings.GetString55();

            // apaga a imagem anterior caso exista
            File.Delete(imagePath);

            // Any older image with this name is deleted first and then replaced.
            Picture.Save(imagePath, ImageFormat.Png);


            // grava os dados em disco 
            StreamWriter writer = new StreamWriter(dataPath);
            // Load reads these sixteen lines back by position, so this order and Load's order must
            // change together.
            writer.WriteLine(MaxLatitude.D());
            writer.WriteLine(MinLatitude.D());
            writer.WriteLine(MinLongitude.D());
            writer.WriteLine(MaxLongitude.D());
            writer.WriteLine(TileCountX.ToString() ?? "");
            writer.WriteLine(TileCountY.ToString() ?? "");
            writer.WriteLine(ZoomLevel.ToString() ?? "");
            writer.WriteLine(Resolution.D());
            writer.WriteLine(WidthPx.ToString() ?? "");
            writer.WriteLine(HeightPx.ToString() ?? "");
            writer.WriteLine(MinTileX.ToString() ?? "");
            writer.WriteLine(MinTileY.ToString() ?? "");
            writer.WriteLine(MaxTileX.ToString() ?? "");
            writer.WriteLine(MaxTileY.ToString() ?? "");
            writer.WriteLine(OffsetX.ToString() ?? "");
            writer.WriteLine(OffsetY.ToString() ?? "");
            writer.Close();

        }


        //-----------------------------------------------------------------------
        // Obter uma imagem, KML

        public bool Load(string name)
        {

            string folder = Strings.GetString65() + Path.DirectorySeparatorChar;

            string dataPath = folder + name + Strings.GetString66();
            string imagePath = folder + name + Strings.GetString55();

            // se o arquivo KML não existe sai
            if (File.Exists(dataPath))
            {

                // le os parametros da imagem de fundo
                StreamReader reader = new StreamReader(dataPath);
                // Reads the lines in the same order Save2 wrote them. A shorter file yields null
                // strings here.
                string maxLatitude = reader.ReadLine();
                string minLatitude = reader.ReadLine();
                string minLongitude = reader.ReadLine();
                string maxLongitude = reader.ReadLine();
                string tileCountX = reader.ReadLine();
                string tileCountY = reader.ReadLine();
                string zoomLevel = reader.ReadLine();
                string resolution = reader.ReadLine();
                string widthPx = reader.ReadLine();
                string heightPx = reader.ReadLine();
                string minTileX = reader.ReadLine();
                string minTileY = reader.ReadLine();
                string maxTileX = reader.ReadLine();
                string maxTileY = reader.ReadLine();
                string offsetX = reader.ReadLine();
                string offsetY = reader.ReadLine();
                reader.Close();


                // Fields are assigned only when both the data file and the image exist, so a false
                // result leaves the current map untouched.
                if (File.Exists(imagePath))
                {

                    MaxLatitude = maxLatitude.De();
                    MinLatitude = minLatitude.De();
                    MinLongitude = minLongitude.De();
                    MaxLongitude = maxLongitude.De();
                    TileCountX = tileCountX.I();
                    TileCountY = tileCountY.I();
                    ZoomLevel = zoomLevel.I();
                    Resolution = resolution.De();
                    WidthPx = widthPx.I();
                    HeightPx = heightPx.I();
                    MinTileX = minTileX.I();
                    MinTileY = minTileY.I();
                    MaxTileX = maxTileX.I();
                    MaxTileY = maxTileY.I();
                    OffsetX = offsetX.Fl();
                    OffsetY = offsetY.Fl();


                    FileStream stream = new FileStream(imagePath, FileMode.Open, FileAccess.Read);
                    // The stream is copied into a new Bitmap so the file can be closed without
                    // invalidating Picture.
                    Picture = new Bitmap(Image.FromStream(stream));
                    stream.Close();
                    Picture = (Image)Picture.Clone();
                    Canvas = Graphics.FromImage(Picture);

                    return true;

                }

            }
            return false;


        }


        // -----------------------------------------------------------------------
        // Responsavel pelo download do tile.
        public static Image FetchTile(int zoom, int tileX, int tileY)
        {
            // mapType 0 selects the default tile source.
            return FetchTile(zoom, tileX, tileY, 0);
        }

        public static Image FetchTile(int zoom, int tileX, int tileY, int mapType)
        {

            // Criar pasta GoogleMaps, caso não exista.
            if (!Directory.Exists(Strings.GetString67()))
            {
                Directory.CreateDirectory(Strings.GetString67());
            }

            // Caminho de onde será gravado o arquivo que veio do GoogleMaps |\MeusDocumentos\GoogleMaps\16\40153_26436_0.jpg
            // The map type is part of the name, so each source keeps its own tiles.
            string filePath = Strings.GetString67() + Path.DirectorySeparatorChar + zoom + Path.DirectorySeparatorChar + tileX + Strings.GetString83() + tileY + Strings.GetString83() + mapType + Strings.GetString55();

            // Se o arquivo já existir no disco não fazer download novamente
            if (File.Exists(filePath))
            {
                // A cached tile is read from disk and nothing is downloaded.
                using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                using (Image cached = Image.FromStream(stream))
                {
                    return new Bitmap(cached);
                }
            }
            else
            {

                try
                {
                    // Link corrigido do GoogleMaps.
                    string url = Strings.GetString53() + zoom + Strings.GetString54() + tileX + Strings.GetString54() + tileY + Strings.GetString55();
                    // Only values 1 to 5 replace the default address; any other mapType keeps the
                    // default source and extension.
                    if (mapType == 1)
                    {
                        url = Strings.GetString84() + zoom + Strings.GetString54() + tileX + Strings.GetString54() + tileY + Strings.GetString85();
                    }
                    if (mapType == 2)
                    {
                        url = Strings.GetString86() + zoom + Strings.GetString54() + tileX + Strings.GetString54() + tileY + Strings.GetString85();
                    }
                    if (mapType == 3)
                    {
                        url = Strings.GetString87() + zoom + Strings.GetString54() + tileX + Strings.GetString54() + tileY + Strings.GetString85();
                    }
                    if (mapType == 4)
                    {
                        url = Strings.GetString88() + zoom + Strings.GetString54() + tileX + Strings.GetString54() + tileY + Strings.GetString85();
                    }
                    if (mapType == 5)
                    {
                        url = Strings.GetString89() + zoom + Strings.GetString54() + tileX + Strings.GetString54() + tileY + Strings.GetString85();
                    }


                    // Recebe os bytes do tile
                    Bitmap tile = TileMap.FetchBitmap(url, Strings.GetString90());

                    // Seleciona o diretorio final onde o arquivo será gravado
                    string directory = Path.GetDirectoryName(filePath);

                    // Verifica se o diretorio existe, caso não cria-o
                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    // Caso já exista o arquivo no diretorio, apaga-o
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }

                    // Gravando o arquivo. exemplo. |\MyDocuments\GoogleMaps\16\40153_26436_0.jpg
                    tile.Save(filePath, ImageFormat.Png);


                    // The bitmap returned is the same one just written to the cache.
                    return tile;

                }
                catch (Exception ex) { Logger.Error(Strings.GetString91(), ex); }

            }

            // Reached only after a failed download. The blank tile keeps the 256-pixel grid
            // intact, and because it is not cached, the next call tries again.
            return new Bitmap(256, 256);


        }

        // -----------------------------------------------------------------------
        // Determinar a posição do tile para lat/Lon
        public static PointF ToTileFraction(double longitude, double latitude, int zoom)
        {
            PointF result = new();
            // Web Mercator tile coordinates. The integer part is the tile index and the fraction
            // is the position inside it. Example: longitude 0, latitude 0, zoom 1 gives (1.0,
            // 1.0). 1 << zoom is an int, so zoom must stay between 0 and 30, and latitude ±90
            // sends Y to infinity.
            result.X = (float)((((longitude + 180D) / 360.0D) * (1 << zoom)));
            result.Y = (float)((((1.0D - Math.Log(Math.Tan(((latitude * Math.PI) / 180.0D)) +
                1.0D / Math.Cos((latitude * Math.PI) / 180.0D)) / Math.PI) / 2.0D) * (1 << zoom)));
            return result;

        }

        // -----------------------------------------------------------------------
        // Determinar a posição em lat e Lon do X,Y
        public static PointF TileToLatLon(double tileX, double tileY, int zoom)
        {

            PointF result = new();
            // Inverse of ToTileFraction. Example: tile (1, 1) at zoom 1 gives n = 0, so longitude
            // 0 and latitude 0.
            double n = Math.PI - ((2.0D * Math.PI * tileY) / Math.Pow(2.0D, zoom));

            // The result holds X = longitude and Y = latitude, the reverse of the usual argument
            // order.
            result.X = (float)((tileX / Math.Pow(2.0D, zoom) * 360.0D) - 180.0D);
            result.Y = (float)(180.0D / Math.PI * Math.Atan(Math.Sinh(n)));

            return result;

        }

        public static int ZoomForBounds(double latitude1, double longitude1, double latitude2, double longitude2, int width, int height)
        {
            return ZoomForBounds(latitude1, longitude1, latitude2, longitude2, width, height, 0);
        }
        public static int ZoomForBounds(double latitude1, double longitude1, double latitude2, double longitude2, int width, int height, int mapType)
        {

            // The world is 256 pixels wide at zoom 0. Example: a span of 0.01 degrees over 100 px
            // gives 0.0001 degrees per pixel and log2(3 600 000 / 256) ≈ 13.8. Equal coordinates
            // give infinity here, which the cap below turns into maxZoom.
            double longitudePerPixel = (longitude2 - longitude1) / width;
            double zoomX = Math.Log(360.0 / 256.0 / Math.Abs(longitudePerPixel), 2);

            double latitudePerPixel = (latitude2 - latitude1) / height;
            double zoomY = Math.Log(360.0 / 256.0 / Math.Abs(latitudePerPixel), 2);

            // Type 0 and any unknown type are capped at 19, and types 1 to 5 at 22.
            int maxZoom = 19;
            if (mapType == 1) { maxZoom = 22; }
            if (mapType == 2) { maxZoom = 22; }
            if (mapType == 3) { maxZoom = 22; }
            if (mapType == 4) { maxZoom = 22; }
            if (mapType == 5) { maxZoom = 22; }

            if (zoomX > maxZoom)
            {
                zoomX = maxZoom;
            }

            if (zoomY > maxZoom)
            {
                zoomY = maxZoom;
            }

            // The smaller zoom is used so that both spans fit, and the cast truncates toward zero.
            if (zoomX < zoomY)
            {
                return (int)zoomX;
            }

            return (int)zoomY;

        }

        // -----------------------------------------------------------------------
        // Obter a Imagem do mapa no centro do Lat/Lon passado, com resolução e
        // tamanho desejado
        public void Recenter(int x, int y, int zoom)
        {
            this.Recenter(x, y, zoom, 0);
        }
        public void Recenter(int x, int y, int zoom, int mapType)
        {

            // obtem os parametros de inicialização
            int offsetX = x - (WidthPx / 2);
            int offsetY = y - (HeightPx / 2);
            // x and y are read against the current bounds, so Compose or Load must have run first.
            // offsetX and offsetY are the point's distance from the image center.
            PointF mouse = FromPixel(x, y);  // lat/Lon do ponto do mouse no mapa atual

            PointF tile = ToTileFraction(mouse.X, mouse.Y, zoom); // X,Y do tile para este Lat, Lon na nova resolução

            // agora calcula a posição em latitude e longitude dos cantos do tile
            // à partir do seu X,Y
            PointF corner = TileToLatLon((int)tile.X, (int)tile.Y, zoom);
            // The degrees per pixel come from the tile containing the point at the new zoom.
            PointF nextCorner = TileToLatLon((int)tile.X + 1, (int)tile.Y + 1, zoom);

            // Compose overwrites both fields later; here they only drive the shift below.
            LatitudePerPixel = (corner.Y - nextCorner.Y) / 256D; // cálculo de quantos graus cada pixel de latitude representa
            LongitudePerPixel = (nextCorner.X - corner.X) / 256D; // cálculo de quantos graus cada pixel de longitude representa


            // atualiza coordenadas do mouse relativo à imagem anterior para o centro
            // da imagem atual baseado na resolução do mapa anterior
            double longitude = mouse.X - offsetX * LongitudePerPixel;
            // Pixel Y grows downward while latitude grows upward, hence the opposite sign. The new
            // center is chosen so that the clicked point stays under the same pixel after the zoom
            // change.
            double latitude = mouse.Y + offsetY * LatitudePerPixel;

            // The image size is kept and only the center and zoom change.
            this.Compose(latitude, longitude, zoom, WidthPx, HeightPx);
            this.Render(mapType);
        }

        public static TileMap2 Build(double latitude, double longitude, int zoom, int width, int height)
        {
            // The map is composed but not rendered, so Picture stays blank until Render is called.
            TileMap2 map = new();
            map.Compose(latitude, longitude, zoom, width, height);
            return map;
        }

        public void Compose(double latitude, double longitude, int zoom, int width, int height)
        {

            // determinar a posição x, y no mapa.
            PointF tile = ToTileFraction(longitude, latitude, zoom);

            // determinar o offset de posição
            int pixelX = (int)(((tile.X - (int)tile.X) * 256));
            // Position of the center inside its tile, 0 to 255. Example: tile.X = 10.25 gives
            // pixelX = 64.
            int pixelY = (int)(((tile.Y - (int)tile.Y) * 256));

            // Calcular com base no offset, a distância em pixels do centro do mapa para 
            // a borda esquerda e o topo, para uma dada dimensão.
            int leftOffset = 256 - ((width / 2 - pixelX) % 256);
            // Number of pixels of the first tile column that fall left of the image. Example:
            // width 800, pixelX 64 gives 400 - 64 = 336, and 336 % 256 = 80, so leftOffset = 176.
            // An exact multiple of 256 yields 256, which adds a column that lies fully off-image.
            int topOffset = 256 - ((height / 2 - pixelY) % 256);

            // Agora descobrir quantos tiles serão necessários para cobrir esta 
            // distância. Nos 4 sentidos
            int firstTileX = (int)tile.X - (((width / 2 - pixelX) / 256) + 1);
            // Example continued: 336 / 256 + 1 = 2, so the first tile is 8. Tile 8 is drawn at
            // -176, tile 9 at 80 and tile 10 at 336, which puts the center at 336 + 64 = 400.
            int firstTileY = (int)tile.Y - (((height / 2 - pixelY) / 256) + 1);
            // Example continued: 400 - 192 = 208, and 208 / 256 + 1 = 1, so the last tile is 11.
            // It is drawn at 592 and reaches past 800.
            int lastTileX = (int)tile.X + ((width / 2 - (256 - pixelX)) / 256 + 1);
            int lastTileY = (int)tile.Y + ((height / 2 - (256 - pixelY)) / 256 + 1);

            // Com estes dados podemos calcular o número de tiles e o tamanho da imagem
            // original (sobrando bastante) Deve-se calcular a longitude e latitude da 
            // imagem original resultante
            PointF firstCorner = TileToLatLon(firstTileX, firstTileY, zoom);
            PointF firstNextCorner = TileToLatLon(firstTileX + 1, firstTileY + 1, zoom);

            // calcular o deslocamento em graus de latitude e longitude na posição do mouse na imagem
            // esquerda
            double left = ((leftOffset / 256.0D) * (firstNextCorner.X - firstCorner.X)) + firstCorner.X;
            // Edges are interpolated linearly in degrees inside the first tile, with latitude
            // treated as linear across the tile.
            double top = ((topOffset / 256.0D) * (firstNextCorner.Y - firstCorner.Y)) + firstCorner.Y;

            PointF lastCorner = TileToLatLon(lastTileX, lastTileY, zoom);
            PointF lastNextCorner = TileToLatLon(lastTileX + 1, lastTileY + 1, zoom);
            // For small sizes this remainder is negative, for example width 100 with pixelX 64
            // gives -142. The fraction then reaches back from the last tile into the previous one
            // and still lands on the image edge.
            int rightRest = (width / 2 - (256 - pixelX)) % 256;
            int bottomRest = (height / 2 - (256 - pixelY)) % 256;
            double right = ((rightRest / 256.0D) * (lastNextCorner.X - lastCorner.X)) + lastCorner.X;
            double bottom = ((bottomRest / 256.0D) * (lastNextCorner.Y - lastCorner.Y)) + lastCorner.Y;

            double resolution = ((firstCorner.Y - firstNextCorner.Y) * 111138) * Math.Cos((Math.PI * latitude) / 180.0D) / 256D;

            // The bitmap is exactly width × height, and tile parts beyond it are clipped when
            // drawn.
            Picture = new Bitmap(width, height);
            MaxLatitude = top;
            MinLatitude = bottom;
            MinLongitude = left;
            MaxLongitude = right;
            TileCountX = lastTileX - firstTileX + 1;
            TileCountY = lastTileY - firstTileY + 1;
            ZoomLevel = zoom;
            Resolution = resolution;
            WidthPx = width;
            HeightPx = height;
            // Render draws column 0 at -OffsetX, so these are the hidden pixels of the first tile.
            OffsetX = leftOffset;
            OffsetY = topOffset;
            MinTileX = firstTileX;
            MaxTileX = lastTileX;
            MinTileY = firstTileY;
            MaxTileY = lastTileY;
            // Taken from the first tile. Further north or south the real span per pixel differs.
            LatitudePerPixel = (firstCorner.Y - firstNextCorner.Y) / 256D;
            LongitudePerPixel = (firstNextCorner.X - firstCorner.X) / 256D;

            // Compose and Load set Canvas, and Render draws through it.
            Canvas = Graphics.FromImage(Picture);
        }


        // -----------------------------------------------------------------------
        // Desenhar o mapa carregado para o objeto grafico do mapa memo que o 
        // campo de trabalho tenhO(X,Y) como (0,0).  Considerar deslocamento
        // Lat/Lon do mouse.
        public bool Render()
        {
            return this.Render(0);
        }
        public bool Render(int mapType)
        {

            // Needs Canvas from Compose or Load. Tiles are fetched one by one and synchronously, from the
            // cache or by download, and a failed fetch draws a blank tile.
            Canvas.Clear(System.Drawing.Color.Blue);
            Canvas.DrawLine(Pens.Black, 100, 100, 200, 200);

            // desenhan os tiles no mapa
            for (int column = 0; column < TileCountX; column++)
            {
                for (int row = 0; row < TileCountY; row++)
                {
                    Image tile = FetchTile(ZoomLevel, MinTileX + column, MinTileY + row, mapType);
                    // Tiles are placed edge to edge on the 256-pixel grid, shifted by the offsets.
                    Canvas.DrawImage(tile, (-OffsetX) + (column * 256), (-OffsetY) + (row * 256));
                    tile.Dispose();
                }
            }

            return true;
        }

        // -----------------------------------------------------------------------
        // Converter Lat/Lon para X/Y no campo
        public PointF ToPixel(double latitude, double longitude)
        {
            PointF result = new();
            // Linear map between the bounds. X grows east and Y grows south, because MaxLatitude
            // maps to 0 and MinLatitude maps to HeightPx. Before Compose or Load every bound is 0
            // and the result is NaN.
            result.X = (float)(((longitude - MinLongitude) / (MaxLongitude - MinLongitude)) * WidthPx);
            result.Y = (float)(((latitude - MaxLatitude) / (MinLatitude - MaxLatitude)) * HeightPx);
            return result;
        }

        public PointF ToPixel(PointF point)
        {
            PointF result = new();
            // point.X is longitude and point.Y is latitude, the layout returned by FromPixel and
            // TileToLatLon.
            result.X = (float)(((point.X - MinLongitude) / (MaxLongitude - MinLongitude)) * WidthPx);
            result.Y = (float)(((point.Y - MaxLatitude) / (MinLatitude - MaxLatitude)) * HeightPx);
            return result;
        }

        public PointF FromPixel(double x, double y)
        {
            PointF result = new();
            // Inverse of ToPixel. Example: (WidthPx / 2, HeightPx / 2) gives the midpoint of the
            // bounds.
            result.X = (float)((x / WidthPx) * (MaxLongitude - MinLongitude) + MinLongitude);
            result.Y = (float)((y / HeightPx) * (MinLatitude - MaxLatitude) + MaxLatitude);
            return result;
        }

        public double PixelYToLatitude(double y)
        {
            // Same as FromPixel's Y, but kept in double without float rounding.
            return ((y / HeightPx) * (MinLatitude - MaxLatitude) + MaxLatitude);
        }

        public double PixelXToLongitude(double x)
        {
            return ((x / WidthPx) * (MaxLongitude - MinLongitude) + MinLongitude);
        }

    }
}
