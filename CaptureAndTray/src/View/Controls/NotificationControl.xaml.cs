using CaptureAndTray.ViewModel.ViewModels;

namespace CaptureAndTray.View.Controls
{
    /// <summary>
    /// Interaktionslogik für NotificationControl.xaml
    /// </summary>
    public partial class NotificationControl : BaseNotification
    {
        /// <summary>
        /// Behaviour comes from BaseNotification; this class attaches the layout from
        /// NotificationControl.xaml and closes the notification when its view model reports a result.
        /// </summary>
        public NotificationControl()
        {
            // Without this call the markup is never loaded and the panel shows nothing.
            InitializeComponent();
            DataContextChanged += (s, e) =>
            {
                if (e.NewValue is NotificationViewModel viewModel)
                    viewModel.Result += _ => OnClose();
            };
        }
    }
}
