/*
 * Names editing steps: adding or removing forms, cropping and inserting watermarks.
 */
namespace Schirmfoto.Model.Enums
{
    public enum ProcessType
    {
        AddForm,
        RemoveForm,
        CropImage,
        InsertWatermark,
    }
}
