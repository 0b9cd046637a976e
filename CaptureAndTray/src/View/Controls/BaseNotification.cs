using AbNotification.Interface;
using System;
using System.Windows;
using System.Windows.Controls;

namespace CaptureAndTray.View.Controls
{
    public class BaseNotification : UserControl, ICustomNotification
    {
        /// <summary>
        /// Exposes this control itself as the UserControl required by ICustomNotification.
        /// </summary>
        public UserControl UserControl => this;

        public static readonly DependencyProperty TitleProperty
            = DependencyProperty.Register("Title", typeof(string), typeof(BaseNotification),
                new PropertyMetadata(string.Empty));

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public event EventHandler Close;

        /// <summary>
        /// Raises Close, which tells the notification manager to remove this notification; an event can only be
        /// raised by the class that declares it, so derived controls call this.
        /// </summary>
        protected void OnClose()
        {
            Close?.Invoke(this, EventArgs.Empty);
        }
    }
}
