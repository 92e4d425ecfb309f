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
            get { return Bitmap == null ? 0 : Bitmap.Width; }
        }

        public int PixelHeight
        {
            get { return Bitmap == null ? 0 : Bitmap.Height; }
        }

        internal static SKBitmap Decode(Stream source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            MemoryStream copy = new MemoryStream();
            source.CopyTo(copy);
            using (SKData data = SKData.CreateCopy(copy.ToArray()))
            using (SKCodec codec = SKCodec.Create(data))
            {
                SKBitmap bitmap = codec == null ? null : SKBitmap.Decode(codec);
                if (bitmap == null)
                {
                    throw new InvalidOperationException("The stream does not hold a picture that can be decoded.");
                }
                return bitmap;
            }
        }

        // Returns a copy scaled down to fit inside maxWidth by maxHeight, keeping the aspect ratio; never enlarges.
        internal static SKBitmap ScaleToFit(SKBitmap bitmap, int maxWidth, int maxHeight)
        {
            double scale = Math.Min(1.0, Math.Min((double)maxWidth / bitmap.Width, (double)maxHeight / bitmap.Height));
            int width = Math.Max(1, (int)Math.Round(bitmap.Width * scale));
            int height = Math.Max(1, (int)Math.Round(bitmap.Height * scale));
            if (width == bitmap.Width && height == bitmap.Height)
            {
                return bitmap.Copy();
            }
            return bitmap.Resize(new SKSizeI(width, height), new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear));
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
        // The orientation is ignored, as on the phone.
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            if (bitmap == null)
            {
                throw new ArgumentNullException("bitmap");
            }
            if (targetStream == null)
            {
                throw new ArgumentNullException("targetStream");
            }
            if (targetWidth <= 0 || targetHeight <= 0)
            {
                throw new ArgumentOutOfRangeException("targetWidth");
            }
            using (SKBitmap scaled = BitmapSource.ScaleToFit(bitmap.Bitmap, targetWidth, targetHeight))
            {
                if (!scaled.Encode(targetStream, SKEncodedImageFormat.Jpeg, Math.Max(0, Math.Min(100, quality))))
                {
                    throw new InvalidOperationException("The picture could not be encoded as JPEG.");
                }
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
            if (maxPixelWidth <= 0 || maxPixelHeight <= 0)
            {
                throw new ArgumentOutOfRangeException("maxPixelWidth");
            }
            using (SKBitmap decoded = BitmapSource.Decode(source))
            {
                return new WriteableBitmap(BitmapSource.ScaleToFit(decoded, maxPixelWidth, maxPixelHeight));
            }
        }
    }
}
