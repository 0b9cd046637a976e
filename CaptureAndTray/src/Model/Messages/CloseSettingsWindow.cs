/*
 * Empty hub message that SettingsViewModel publishes and NotificationService answers by closing
 * the settings window.
 */
namespace CaptureAndTray.Model.Messages
{
    public class CloseSettingsWindow
    {
    }
}
