using System;
using System.IO;
using AbCommons.Helper;
using AbCommons.Models;
using AbDefault.Helper;
using AbLog.Commons.Interfaces;
using Schirmfoto.Commons.Model;

namespace Schirmfoto.Commons.Helper
{
    /// <summary>
    /// Both programs read the one settings file of the application through this.
    /// </summary>
    public static class AppSettingsHelper
    {
        public static AppSettings LoadAppSettings(IAbLog log, AppInformation appInformation)
        {
            var settingsPath = ApplicationPathHelper.GetApplicationJsonSettingsPath(appInformation);
            // Start from a fresh instance bound to the path, so a missing or unreadable file still
            // yields usable settings.
            var settings = new AppSettings(settingsPath);

            try {
                if (File.Exists(settingsPath)) {
                    // A null result from Load keeps the fresh instance.
                    settings = AppSettings.Load(settingsPath) ?? settings;
                }
            }
            catch (Exception ex) {
                // A broken file is logged and backed up, and startup goes on with default settings
                // instead of failing.
                log?.Error("Loading settings failed!", ex);
                SettingsFileBackupHelper.BackupInvalidSettingsFile(log, settingsPath);
            }

            return settings;
        }
    }
}
