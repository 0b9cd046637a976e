/*
 * Maps image formats to and from an index into the parallel arrays Formats and Extensions. Their
 * orders must match, so that index i gives both a format and its file filter.
 */
using System.Drawing.Imaging;

namespace Schirmfoto.Helper
{
    public class ImageFormatConverter
    {
        public static ImageFormat[] Formats = new ImageFormat[]
        {
            ImageFormat.Png, ImageFormat.Jpeg, ImageFormat.Bmp, ImageFormat.Gif
        };

        public static string[] Extensions = new string[]
        {
            "*.png", "*.jpeg", "*.bmp" , "*.gif"
        };

        public static int ConvertToInt(ImageFormat format)
        {
            for (int i = 0; i < Formats.Length; i++)
            {
                if (format.Equals(Formats[i])) return i;
            }

            // An unknown format falls back to index 0, so ConvertToExtension gives it the first
            // extension.
            return 0;
        }

        public static ImageFormat ConvertToImageFormat(int i)
        {
            if (i >= 0 && i < Formats.Length)
                return Formats[i];

            return ImageFormat.Png;
        }

        public static string ConvertToExtension(ImageFormat format)
        {
            int i = ConvertToInt(format);

            return Extensions[i];
        }


    }
}
