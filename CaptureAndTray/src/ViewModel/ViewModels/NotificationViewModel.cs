using AbCommons.Commands;
using AbCommons.ViewModels;
using AbDefault;
using AbLog.Commons.Interfaces;
using CaptureAndTray.Model;
using CaptureAndTray.Model.Enums;
using Easy.MessageHub;
using System;
using System.Windows.Input;

namespace CaptureAndTray.ViewModel.ViewModels
{
    /// <summary>
    /// The text of a notification, and its close button, which reports the result.
    /// </summary>
    public class NotificationViewModel : BaseViewModel
    {
        public NotificationViewModel(IAbLog log, IMessageHub messageHub, NotificationModel notificationModel)
        {
            var language = AbstractApplication.Language;
            // The key comes from the notification type. The program name fills {0}, and a
            // translation with a higher placeholder throws FormatException.
            Text = string.Format(language.GetTranslation($"Schirmfoto.Notification.{notificationModel.NotificationType}"), language.GetTranslation("Schirmfoto.ProgramName"));
            CloseCommand = new RelayCommand(_ =>
            {
                log?.Debug($"Notification {notificationModel.Guid} closed");
                // With no subscriber, closing reports nothing.
                Result?.Invoke(NotificationResult.Close);
            });
        }

        public event Action<NotificationResult> Result;

        public string Text { get; }

        public ICommand CloseCommand { get; }
    }
}
