/*
 * Holds the user's settings; file loading and the path are handled by the base settings class. New
 * instances start with first start, camera icon, autostart and print key set to true and a text
 * size of 12. ProgramDefaultDirectory starts empty and is filled by
 * PrepareProgramDefaultDirectory.
 */
using AbCommons.Models;
using Schirmfoto.Commons.Model.Enums;

namespace Schirmfoto.Commons.Model
{
    public class AppSettings : BaseSettings
    {
        public DefaultCaptureAction DefaultAction { get; set; }
        public bool DoNotShowIntro { get; set; }
        public int NotificationVersion { get; set; }
        public int OutputFormat { get; set; }
        public bool PlayCameraSoundEnabled { get; set; }
        public string ProgramDefaultDirectory { get; set; }
        public string TextColor { get; set; }
        public string WebscreenshotPath { get; set; }
        public bool IsFirstStart { get; set; } = true;
        public bool ShowCameraIconEnabled { get; set; } = true;
        public bool StartOnStartup { get; set; } = true;
        public double TextSize { get; set; } = 12;
        public bool UsePrintKey { get; set; } = true;

        public AppSettings(string path) : base(path)
        {
        }

        public AppSettings()
        {
        }

        public static AppSettings Load(string filePath)
        {
            // Delegates to the generic base loader so the result is typed as AppSettings.
            return Load<AppSettings>(filePath);
        }
    }
}
