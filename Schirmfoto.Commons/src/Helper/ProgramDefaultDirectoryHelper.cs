/*
 * Deletes leftover files from output folders and makes sure a default save directory exists. The
 * capture-and-tray sweep stops early if either of two named processes is running. Otherwise it
 * deletes every unlocked file in each direct subfolder, removes subfolders left without files,
 * then deletes unlocked top-level files; the other sweep handles only top-level files.
 * IsFileLocked decides which files are skipped, and the public methods log failures through the
 * optional log instead of rethrowing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using AbLog.Commons.Interfaces;
using Schirmfoto.Commons.Model;

namespace Schirmfoto.Commons.Helper
{
    public static class ProgramDefaultDirectoryHelper
    {
        public static void FlushOutputFolderFromCaptureAndTray(IAbLog log, string folder, string directoryToFlush = null)
        {
            try
            {
                // While any instance with either name is running, the folder is left untouched, so
                // files it may still be writing are not removed.
                if (IsProgramInstanceRunning("schirmfoto") || IsProgramInstanceRunning("screenphoto"))
                {
                    return;
                }

                if (Directory.Exists(folder))
                {
                    DirectoryInfo directory = new DirectoryInfo(folder);
                    foreach (DirectoryInfo dir in directory.GetDirectories())
                    {
                        foreach (FileInfo file in dir.GetFiles())
                        {
                            // Check if file is open or locked by another process
                            if (!IsFileLocked(file))
                            {
                                file.Delete();
                            }
                        }

                        // Delete the directory if it's empty
                        if (!dir.GetFiles().Any())
                        {
                            try
                            {
                                dir.Delete();
                            }
                            catch
                            {
                                // No logging needed here, because this is done in the background and everything else still works.
                            }
                        }
                    }

                    foreach (FileInfo file in directory.GetFiles())
                    {
                        if (!IsFileLocked(file))
                        {
                            file.Delete();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other failure, such as access being denied when IsFileLocked opens a file,
                // is not an IOException and ends the whole sweep at that point; files already
                // deleted stay deleted.
                log?.Error("Could not flush temp directories", ex);
            }
        }

        public static void FlushOutputFolderFromSchirmfoto(IAbLog log, string folder)
        {
            try
            {
                if (Directory.Exists(folder))
                {
                    DirectoryInfo directory = new DirectoryInfo(folder);
                    foreach (FileInfo file in directory.GetFiles())
                    {
                        if (!IsFileLocked(file))
                        {
                            file.Delete();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log?.Error("Could not flush temp directories", ex);
            }
        }

        public static void PrepareProgramDefaultDirectory(IAbLog log, AppSettings appSettings)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(appSettings.ProgramDefaultDirectory))
                {
                    // Only the passed settings object is changed; nothing here saves it.
                    appSettings.ProgramDefaultDirectory = GetProgramDefaultDir(log);
                }

                if (!Directory.Exists(appSettings.ProgramDefaultDirectory))
                {
                    Directory.CreateDirectory(appSettings.ProgramDefaultDirectory);
                }
            }
            catch (Exception ex)
            {
                log?.Error("Error while setting up default directory", ex);
            }
        }

        private static bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;
            try
            {
                // An exclusive read open fails with IOException while another handle is open,
                // which counts as locked; other exceptions reach the caller's catch. The finally
                // closes the probe stream so the check itself does not keep the file busy.
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                return true;
            }
            finally
            {
                stream?.Close();
            }

            return false;
        }

        private static bool IsProgramInstanceRunning(string processName)
        {
            return Process.GetProcessesByName(processName).Any();
        }

        private static string GetProgramDefaultDir(IAbLog log)
        {
            try
            {
                DirectoryInfo defaultDir = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));

                var fullName = defaultDir.FullName;
                if (!Directory.Exists(fullName))
                {
                    Directory.CreateDirectory(fullName);
                }

                return Path.Combine(fullName, StringConstants.DefaultProgramFolderName);
            }
            catch (Exception ex)
            {
                log?.Error("Error while getting default directory", ex);
                // Fallback when the Pictures path can't be resolved or created: the folder name
                // under the root of the system drive, for example C:\ plus the folder name when
                // the system directory is C:\Windows.
                return Path.Combine(Path.GetPathRoot(Environment.SystemDirectory), StringConstants.DefaultProgramFolderName);
            }
        }
    }
}
