/*
 * Keeps decoded images in one static Hashtable shared by all callers, keyed by path or by path
 * plus scale, and offers helpers that write images as PNG, JPEG or BMP and that read or write
 * single pixels of 24-bit bitmaps. LoadImage fills the cache on a miss, and the Save...FromCache
 * methods read through it at scale 1. Pixel access on BitmapData needs a fixed order: call
 * LockBitmap, then make any number of GetPixelBytes or SetPixel calls on that data, then call
 * UnlockBitmap.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Resources;
using Toolkit;
namespace App.Tiles
{
   public class TileCache
   {
      public TileCache()
      {
      }

      public static Hashtable imageCache = new Hashtable();
      public static void StoreImage(String key, Image image)
      {
         // The indexer yields null for a missing key and Add throws on a duplicate key, so an
         // existing entry is removed first and the new image replaces it.
         if (imageCache[key] != null) imageCache.Remove(key);
         imageCache.Add(key, image);
         Logger.Write(Strings.GetString48() + key + Strings.GetString49() + image.PixelFormat + Strings.GetString50() + image.Size);
      }

      public static void SaveAsPng(Image image, String path)
      {
         image.Save(path, ImageFormat.Png);
      }

      public static void SavePngFromCache(String path)
      {
         // Reads the image through the cache at scale 1 and writes it back to the same path. A
         // path that is neither cached nor on disk makes LoadImage return null, so Save throws a
         // NullReferenceException.
         Image image = LoadImage(path, 1);
         image.Save(path, ImageFormat.Png);
      }

      public static void SaveAsJpeg(Image image, String path)
      {
         image.Save(path, ImageFormat.Jpeg);
      }

      public static void SaveJpegFromCache(String path)
      {
         Image image = LoadImage(path, 1);
         image.Save(path, ImageFormat.Jpeg);
      }

      public static void SaveAsBmp(Image image, String path)
      {
         image.Save(path, ImageFormat.Bmp);
      }

      public static void SaveBmpFromCache(String path)
      {
         Image image = LoadImage(path, 1);
         image.Save(path, ImageFormat.Bmp);
      }

      /// <summary>
      /// Returns the cached image for path and scale, or else loads it from disk, scales it and
      /// caches it. Returns null when neither the cache nor the disk has it. Nothing is cached
      /// then, so a later call tries the disk again.
      /// </summary>
      public static Image LoadImage(String path, float scale)
      {
         // A scaled copy is kept apart from the image itself, which stays under the plain path.
         String key = scale == 1 ? path : path + "|" + scale;
         Image result = (Image)imageCache[key];
         if (result == null)
         {
            if (File.Exists(path))
            {
               // Reading all bytes first means the Image decodes from memory and does not hold the
               // file open.
               MemoryStream memoryStream = new MemoryStream(File.ReadAllBytes(path));
               result = Image.FromStream(memoryStream, true);
            }
            else
            {
               Logger.Write(Strings.GetString51() + path);
            }

            if (result != null)
            {
               if (scale != 1)
               {
                  // Sizes truncate toward zero, so scale 0.5 on 301x200 gives 150x100. Only this
                  // scaled Bitmap is cached; the unscaled image read from disk is not stored.
                  int width = (int)(scale * result.Width);
                  int height = (int)(scale * result.Height);
                  result = new Bitmap(result, new Size(width, height));
               }

               imageCache.Add(key, result);
               Logger.Write(Strings.GetString48() + path + Strings.GetString49() + result.PixelFormat + Strings.GetString50() + result.Size);
            }
         }

         return result;
      }

      public static unsafe Byte[] GetPixelBytes(Bitmap bitmap, int x, int y)
      {
         // Each call locks and unlocks the whole image as 24 bits per pixel, so reading many
         // pixels costs one lock per pixel.
         BitmapData bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
         byte* scan0 = (byte*)bitmapData.Scan0.ToPointer();
         int stride = bitmapData.Stride;
         byte* row = scan0 + y * stride;
         int offset = x * 3;
         // 24bpp memory holds each pixel as blue, green, red, so the bytes are reversed to return
         // red, green, blue.
         Byte[] pixel = new Byte[]
         {
            row[offset + 2],
            row[offset + 1],
            row[offset]
         };
         bitmap.UnlockBits(bitmapData);
         return pixel;
      }

      public static BitmapData LockBitmap(Bitmap bitmap)
      {
         BitmapData result = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
         return result;
      }

      public static void UnlockBitmap(Bitmap bitmap, BitmapData bitmapData)
      {
         bitmap.UnlockBits(bitmapData);
      }

      /// <summary>
      /// The data must come from LockBitmap and still be locked, and x and y are not range-checked.
      /// For example, x 2, y 1 and stride 12 read bytes 18 to 20, with red at 20.
      /// </summary>
      public static unsafe Byte[] GetPixelBytes(BitmapData bitmapData, int x, int y)
      {
         byte* scan0 = (byte*)bitmapData.Scan0.ToPointer();
         int stride = bitmapData.Stride;
         byte* row = scan0 + y * stride;
         int offset = x * 3;
         Byte[] pixel = new Byte[]
         {
            row[offset + 2],
            row[offset + 1],
            row[offset]
         };
         return pixel;
      }

      public static unsafe void SetPixel(BitmapData bitmapData, int x, int y, Byte red, Byte green, Byte blue)
      {
         byte* scan0 = (byte*)bitmapData.Scan0.ToPointer();
         int stride = bitmapData.Stride;
         byte* row = scan0 + y * stride;
         int offset = x * 3;
         // Writes in the same blue, green, red memory order, and the change reaches the Bitmap
         // when UnlockBitmap is called.
         row[offset + 2] = red;
         row[offset + 1] = green;
         row[offset] = blue;
      }
   }
}
