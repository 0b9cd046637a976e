
namespace CaptureAndTray.View.Controls
{
    /// <summary>
    /// Interaktionslogik für NotificationControl.xaml
    /// </summary>
    public partial class NotificationControl : BaseNotification
    {
        /// <summary>
        /// Behaviour comes from BaseNotification; this class only attaches the layout from
        /// NotificationControl.xaml.
        /// </summary>
        public NotificationControl()
        {
            // Without this call the markup is never loaded and the panel shows nothing.
            InitializeComponent();
        }
    }
}
