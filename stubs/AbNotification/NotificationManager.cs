// Stand-in for the maker's notification library, which is not served: shows one notification at a time in a small
// topmost window at the bottom right of the work area.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AbNotification.Interface;
using AbNotification.Model;

namespace AbNotification.Interface
{
    public interface ICustomNotification
    {
        UserControl UserControl { get; }

        event EventHandler Close;
    }
}

namespace AbNotification.Model
{
    public class NotificationClosedEventArgs : EventArgs
    {
        public NotificationClosedEventArgs(int messageId)
        {
            MessageId = messageId;
        }

        public int MessageId { get; }
    }
}

namespace AbNotification
{
    public class NotificationManager
    {
        private Window _window;

        public event EventHandler<NotificationClosedEventArgs> NotificationClosed;

        /// <summary>
        /// Replaces the notification shown; the new one closes after duration milliseconds, or stays when it is null.
        /// </summary>
        public void AddNotification(ICustomNotification notification, int? duration, int messageId)
        {
            ClearCurrentNotification();

            var window = new Window
            {
                Content = notification.UserControl,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                Topmost = true,
                ShowInTaskbar = false,
                ShowActivated = false
            };
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(duration ?? 0) };
            timer.Tick += (s, e) => window.Close();
            notification.Close += (s, e) => window.Close();
            window.Loaded += (s, e) =>
            {
                window.Left = SystemParameters.WorkArea.Right - window.ActualWidth;
                window.Top = SystemParameters.WorkArea.Bottom - window.ActualHeight;
            };
            window.Closed += (s, e) =>
            {
                timer.Stop();
                if (_window == window)
                {
                    _window = null;
                }

                NotificationClosed?.Invoke(this, new NotificationClosedEventArgs(messageId));
            };

            _window = window;
            window.Show();
            if (duration.HasValue)
            {
                timer.Start();
            }
        }

        public void ClearCurrentNotification()
        {
            _window?.Close();
        }
    }
}
