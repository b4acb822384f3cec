/*
 * Converts a Base64 string from a binding into a frozen WPF BitmapImage for display; converting
 * back is not supported.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace PeldeRel.Converters
{
    /// <summary>
    /// Base64文字列を画像（BitmapImage）に変換します。画像として読めない場合は例外になります。
    /// </summary>
    public class Base64ImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string value throws at the cast, and text that is not valid Base64 throws
            // FormatException.
            var bytes = System.Convert.FromBase64String((string)value);
            using (var stream = new MemoryStream(bytes))
            {
                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad makes EndInit read the whole stream, so the image stays valid after the
                // using block disposes the MemoryStream.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                // Freezing makes the image read-only so it can be used from threads other than the
                // one that created it.
                image.Freeze();
                return image;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
