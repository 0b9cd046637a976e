/*
 * Data for one shown notification: the type is fixed at construction, while NotificationService
 * stamps the UTC time, a new Guid and the value just before display.
 */
using CaptureAndTray.Model.Enums;

namespace CaptureAndTray.Model
{
    public class NotificationModel
    {
        public NotificationType NotificationType { get; }

        public System.Guid Guid { get; set; }

        public System.DateTime DateTime { get; set; }

        public bool IsRead { get; set; }

        public object Value { get; set; }


        public NotificationModel(NotificationType notificationType)
        {
            NotificationType = notificationType;
        }
    }
}
