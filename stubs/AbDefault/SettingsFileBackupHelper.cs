// Stand-in for the maker's host framework, which is not served: moves a settings file that could not be read aside.
using System;
using System.IO;
using AbLog.Commons.Interfaces;

namespace AbDefault.Helper
{
    public static class SettingsFileBackupHelper
    {
        public static void BackupInvalidSettingsFile(IAbLog log, string path)
        {
            try
            {
                File.Move(path, path + ".invalid", true);
                log?.Info($"Invalid settings file moved to {path}.invalid");
            }
            catch (Exception ex)
            {
                log?.Error("Could not back up the invalid settings file", ex);
            }
        }
    }
}
