/*
 * Capture modes that can be stored as the default capture action.
 */
namespace Schirmfoto.Commons.Model.Enums
{
    public enum DefaultCaptureAction
    {
        CurrentWindow,
        AllDisplays,
        SpecificDisplay,
        CustomArea,
        FreehandArea
    }
}
