/*
 * Hub message that NotificationService publishes, carrying the model of each notification it is
 * about to show.
 */
namespace CaptureAndTray.Model.Messages
{
    public class NotificationShown
    {
        public NotificationModel NotificationModel { get; }

        public NotificationShown(NotificationModel notificationModel)
        {
            NotificationModel = notificationModel;
        }
    }
}
