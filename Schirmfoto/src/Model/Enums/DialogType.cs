/*
 * Lists dialog kinds for watermark choices and the upload notice.
 */
namespace Schirmfoto.Model.Enums
{
    public enum DialogType
    {
        ShowImageWatermark,
        ShowTextWatermark,
        ShowWatermarkSelection,
        ScreenshotUploaded
    }
}
