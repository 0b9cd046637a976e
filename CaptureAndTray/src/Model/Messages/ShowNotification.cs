/*
 * Hub message asking NotificationService to show a notification of a given type, with an optional
 * value copied into the notification's model.
 */
using CaptureAndTray.Model.Enums;

namespace CaptureAndTray.Model.Messages
{
    public class ShowNotification
    {
        public NotificationType NotificationType { get; }

        public object Value { get; }

        public ShowNotification(NotificationType notificationType, object value = null)
        {
            NotificationType = notificationType;
            Value = value;
        }
    }
}
