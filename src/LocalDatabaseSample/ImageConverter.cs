/*
 * Value converter that turns a byte-array binding value into an image: the bytes are decoded as
 * JPEG by PictureDecoder.DecodeJpeg, scaled to fit within 200 by 200 pixels. Any other value,
 * including null, gives null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.IO;
using Microsoft.Phone;

namespace LocalDatabaseSample
{
    public class ImageConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value is byte[])
            {
                MemoryStream ms = new MemoryStream(value as byte[]);
                return PictureDecoder.DecodeJpeg(ms, 200, 200);
            }
            return null;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting an image back to bytes is not supported, so bindings using this converter
            // must be one-way.
            throw new NotSupportedException();
        }
    }
}
