/*
 * Checks ImageFormatConverter in both directions between list index, ImageFormat and file filter
 * extension, including the fallbacks for out-of-range indexes and unmapped formats.
 */
using System.Drawing.Imaging;
using Schirmfoto.Helper;
using Xunit;

namespace Schirmfoto.Tests
{
    public class ImageFormatConverterTests
    {
        [Fact]
        public void OutputFormat_MapsIndexFormatAndExtension_AndFallsBackToPng()
        {
            Assert.Equal(ImageFormat.Jpeg, ImageFormatConverter.ConvertToImageFormat(1));
            Assert.Equal(3, ImageFormatConverter.ConvertToInt(ImageFormat.Gif));
            Assert.Equal("*.bmp", ImageFormatConverter.ConvertToExtension(ImageFormat.Bmp));

            // Indexes 4 and -1 fall outside the mapping and give PNG. TIFF and Icon are unmapped,
            // so they give index 0 and the PNG extension.
            Assert.Equal(ImageFormat.Png, ImageFormatConverter.ConvertToImageFormat(4));
            Assert.Equal(ImageFormat.Png, ImageFormatConverter.ConvertToImageFormat(-1));
            Assert.Equal(0, ImageFormatConverter.ConvertToInt(ImageFormat.Tiff));
            Assert.Equal("*.png", ImageFormatConverter.ConvertToExtension(ImageFormat.Icon));
        }
    }
}
