// Stand-in for Silverlight's image sources and bitmaps and the phone's PictureDecoder and SaveJpeg, done for real with SkiaSharp.
using System;
using System.IO;
using System.Windows.Media.Imaging;
using SkiaSharp;

namespace System.Windows.Media
{
    public abstract class ImageSource
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        internal SKBitmap Bitmap { get; set; }

        public int PixelWidth
        {
            // With no source set, Bitmap is null and this throws, unlike Silverlight, which gives
            // 0.
            get { return Bitmap.Width; }
        }

        public int PixelHeight
        {
            get { return Bitmap.Height; }
        }

        internal static SKBitmap Decode(Stream source)
        {
            SKBitmap bitmap = SKBitmap.Decode(source);
            if (bitmap == null)
            {
                throw new InvalidOperationException("The stream does not hold a picture that can be decoded.");
            }
            return bitmap;
        }

        /// <summary>
        /// A copy scaled down to fit inside maxWidth by maxHeight, keeping the aspect ratio.
        /// </summary>
        internal static SKBitmap ScaleToFit(SKBitmap bitmap, int maxWidth, int maxHeight)
        {
            double scale = Math.Min(1.0, Math.Min((double)maxWidth / bitmap.Width, (double)maxHeight / bitmap.Height));
            SKSizeI size = new SKSizeI(Math.Max(1, (int)Math.Round(bitmap.Width * scale)), Math.Max(1, (int)Math.Round(bitmap.Height * scale)));
            return bitmap.Resize(size, new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear));
        }
    }

    public class BitmapImage : BitmapSource
    {
        public void SetSource(Stream streamSource)
        {
            Bitmap = Decode(streamSource);
        }
    }

    public class WriteableBitmap : BitmapSource
    {
        internal WriteableBitmap(SKBitmap bitmap)
        {
            Bitmap = bitmap;
        }
    }

    public static class Extensions
    {
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            using (SKBitmap scaled = BitmapSource.ScaleToFit(bitmap.Bitmap, targetWidth, targetHeight))
            {
                scaled.Encode(targetStream, SKEncodedImageFormat.Jpeg, quality);
            }
        }
    }
}

namespace Microsoft.Phone
{
    public static class PictureDecoder
    {
        public static WriteableBitmap DecodeJpeg(Stream source, int maxPixelWidth, int maxPixelHeight)
        {
            using (SKBitmap decoded = BitmapSource.Decode(source))
            {
                return new WriteableBitmap(BitmapSource.ScaleToFit(decoded, maxPixelWidth, maxPixelHeight));
            }
        }
    }
}
