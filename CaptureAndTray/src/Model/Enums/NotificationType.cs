/*
 * Kinds of notification, carried by ShowNotification into NotificationModel; one value is defined.
 */
namespace CaptureAndTray.Model.Enums
{
    public enum NotificationType
    {
        SchirmfotoStarted,
    }
}
