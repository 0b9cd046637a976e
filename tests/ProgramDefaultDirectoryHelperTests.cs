/*
 * Tests ProgramDefaultDirectoryHelper against a random folder under the system temp directory.
 * xUnit builds a new class instance for each test, so each test gets its own folder, and Dispose
 * removes it afterwards. The flush tests create files with CreateFile and hold one file open
 * exclusively during the flush, then check which files survive. The last test points HOME at the
 * temp folder to check where a blank default directory ends up.
 */
using System;
using System.IO;
using Schirmfoto.Commons.Helper;
using Schirmfoto.Commons.Model;
using Xunit;

namespace Schirmfoto.Tests
{
    public class ProgramDefaultDirectoryHelperTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public void Dispose()
        {
            if (Directory.Exists(_folder))
            {
                // Recursive delete is needed because the tests leave nested subfolders, and a
                // non-recursive delete throws on a folder that isn't empty.
                Directory.Delete(_folder, true);
            }
        }

        private string CreateFile(string relativePath)
        {
            var path = Path.Combine(_folder, relativePath);
            // For "nested/deeper/c.png" this creates both folder levels, and it does nothing if
            // they already exist.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "capture");
            return path;
        }

        [Fact]
        public void FlushFromCaptureAndTray_EmptiesFolderAndDirectSubfolders_KeepsDeeperLevelsAndLockedFiles()
        {
            var top = CreateFile("top.png");
            var inSubfolder = CreateFile("sub/a.png");
            var besideDeeper = CreateFile("nested/b.png");
            var deeper = CreateFile("nested/deeper/c.png");
            var locked = CreateFile("locked.png");

            // The handle stays open for the whole flush, so locked.png is held exclusively while
            // the helper runs.
            using (File.Open(locked, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                ProgramDefaultDirectoryHelper.FlushOutputFolderFromCaptureAndTray(null, _folder);
            }

            Assert.False(File.Exists(top));
            Assert.False(File.Exists(inSubfolder));
            // The direct subfolder "sub" is expected to be gone, not just emptied.
            Assert.False(Directory.Exists(Path.GetDirectoryName(inSubfolder)));
            Assert.False(File.Exists(besideDeeper));
            // b.png is deleted but nested/deeper/c.png stays, so only one level below the top
            // folder is flushed.
            Assert.True(File.Exists(deeper));
            Assert.True(File.Exists(locked));
        }

        [Fact]
        public void FlushFromSchirmfoto_DeletesOnlyUnlockedTopLevelFiles()
        {
            var top = CreateFile("top.png");
            var inSubfolder = CreateFile("sub/a.png");
            var locked = CreateFile("locked.png");

            using (File.Open(locked, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                ProgramDefaultDirectoryHelper.FlushOutputFolderFromSchirmfoto(null, _folder);
            }

            Assert.False(File.Exists(top));
            // Here subfolders are not touched at all.
            Assert.True(File.Exists(inSubfolder));
            Assert.True(File.Exists(locked));
        }

        [Fact]
        public void Prepare_CreatesTheGivenDirectory_AndFillsABlankOneWithThePicturesFolder()
        {
            var settings = new AppSettings { ProgramDefaultDirectory = Path.Combine(_folder, "output") };
            ProgramDefaultDirectoryHelper.PrepareProgramDefaultDirectory(null, settings);
            Assert.True(Directory.Exists(settings.ProgramDefaultDirectory));

            var pictures = Directory.CreateDirectory(Path.Combine(_folder, "Pictures")).FullName;
            var home = Environment.GetEnvironmentVariable("HOME");
            Environment.SetEnvironmentVariable("HOME", _folder);
            try
            {
                // A single space counts as blank.
                var blank = new AppSettings { ProgramDefaultDirectory = " " };
                ProgramDefaultDirectoryHelper.PrepareProgramDefaultDirectory(null, blank);

                Assert.Equal(Path.Combine(pictures, StringConstants.DefaultProgramFolderName), blank.ProgramDefaultDirectory);
                Assert.True(Directory.Exists(blank.ProgramDefaultDirectory));
            }
            finally
            {
                // Restored in finally so a failed assert doesn't leak the changed HOME into other
                // tests. A null value removes the variable.
                Environment.SetEnvironmentVariable("HOME", home);
            }
        }
    }
}
