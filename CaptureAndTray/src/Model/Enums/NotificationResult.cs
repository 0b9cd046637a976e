/*
 * Outcome values for a notification; Close is the only one defined.
 */
namespace CaptureAndTray.Model.Enums
{
    public enum NotificationResult
    {
        Close,
    }
}
