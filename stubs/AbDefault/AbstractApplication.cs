// Stand-in for the maker's host framework, which is not served and is not rebuilt: a plain start-up of a WPF program
// in the order its App classes expect, one instance per program, and the expiry check through AbRegistration.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Windows;
using AbCommons.Helper;
using AbCommons.Interfaces;
using AbCommons.Models;
using AbLanguage;
using AbLanguage.Model;
using AbLog;
using AbLog.Commons.Interfaces;
using AbRegistration;

namespace AbDefault
{
    public abstract class AbstractApplication : Application
    {
        private Mutex _singleInstanceMutex;
        private string _dataFolder;

        public static IAbLog Log { get; protected set; }

        public static AppInformation AppInformation { get; protected set; }

        public static ISettings Settings { get; protected set; }

        public static Language Language { get; protected set; }

        protected bool IsShuttingDownFromSingleInstance { get; private set; }

        protected virtual bool IsAccessToControlledFolderEnabled => false;

        protected virtual bool IsSplashScreenEnabled => false;

        protected virtual string LogFileName => ProgramName + ".log";

        private string ProgramName => GetType().Assembly.GetName().Name;

        private string WindowPlacementPath => Path.Combine(_dataFolder, ProgramName + ".window.json");

        protected abstract AppInformation CreateAppInformation();

        protected abstract ISettings InitializeSettings(AppInformation appInformation);

        protected abstract LanguageMeta InitializeLanguage(string language = null, IAbLog logger = null);

        protected abstract void AppInitialization();

        protected abstract Window CreateMainWindow();

        protected abstract void MainWindow_Closing(object sender, CancelEventArgs e);

        protected virtual string GetSplashScreenResourcePath() => null;

        protected virtual IList<string> ListExecutableForControlledFolderAccess() => new List<string> { Environment.ProcessPath };

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            AppInformation = CreateAppInformation();
            _dataFolder = Path.GetDirectoryName(ApplicationPathHelper.GetApplicationJsonSettingsPath(AppInformation));
            Log = new FileLog(Path.Combine(_dataFolder, LogFileName));

            // One instance per program: a new start asks the running one to give way and waits until it has ended,
            // which leaves the mutex abandoned to this one.
            var instanceName = $"{AppInformation.CompanyName}.{ProgramName}";
            var giveWay = new EventWaitHandle(false, EventResetMode.AutoReset, instanceName + ".GiveWay");
            _singleInstanceMutex = new Mutex(true, instanceName, out bool isFirstInstance);
            if (!isFirstInstance)
            {
                Log.Info($"{ProgramName} is already running: it gives way");
                giveWay.Set();
                try
                {
                    _singleInstanceMutex.WaitOne();
                }
                catch (AbandonedMutexException)
                {
                }

                giveWay.Reset();
            }

            ThreadPool.RegisterWaitForSingleObject(giveWay, (state, timedOut) => Dispatcher.InvokeAsync(GiveWay), null, Timeout.Infinite, true);

            Settings = InitializeSettings(AppInformation);
            InitializeLanguage(null, Log);

            if (AppInformation.Features.Expires && !AbRegistrationFacade.IsLicenceValid(AppInformation))
            {
                Log.Info("The licence was refused");
                MessageBox.Show($"This version of {AppInformation.Title} has expired.", AppInformation.Title, MessageBoxButton.OK, MessageBoxImage.Stop);
                Shutdown();
                return;
            }

            var splashScreen = IsSplashScreenEnabled ? new SplashScreen(GetSplashScreenResourcePath().TrimStart('/')) : null;
            splashScreen?.Show(false);

            if (IsAccessToControlledFolderEnabled)
            {
                AllowControlledFolderAccess(ListExecutableForControlledFolderAccess());
            }

            AppInitialization();

            MainWindow = CreateMainWindow();
            MainWindow.Closing += MainWindow_Closing;
            RestoreWindowSizeAndPosition(MainWindow);
            MainWindow.Show();
            splashScreen?.Close(TimeSpan.Zero);
        }

        /// <summary>
        /// Another start of this program asked this one to shut down in its favour.
        /// </summary>
        private void GiveWay()
        {
            Log.Info($"{ProgramName} shuts down for a new instance");
            IsShuttingDownFromSingleInstance = true;
            Shutdown();
        }

        protected void StoreWindowSizeAndPosition(Window window)
        {
            File.WriteAllText(WindowPlacementPath, JsonSerializer.Serialize(new[] { window.Left, window.Top, window.Width, window.Height }));
        }

        protected void ShowTipScreen()
        {
            MessageBox.Show($"Thank you for using {AppInformation.Title}.", AppInformation.Title);
        }

        private void RestoreWindowSizeAndPosition(Window window)
        {
            if (File.Exists(WindowPlacementPath))
            {
                var placement = JsonSerializer.Deserialize<double[]>(File.ReadAllText(WindowPlacementPath));
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                (window.Left, window.Top, window.Width, window.Height) = (placement[0], placement[1], placement[2], placement[3]);
            }
        }

        /// <summary>
        /// Asks Windows Defender to let the executables write to protected folders; this needs administrator rights.
        /// </summary>
        private void AllowControlledFolderAccess(IList<string> executables)
        {
            try
            {
                var paths = string.Join(",", executables.Select(x => $"'{x}'"));
                Process.Start(new ProcessStartInfo("powershell.exe", $"-NoProfile -Command Add-MpPreference -ControlledFolderAccessAllowedApplications {paths}") { CreateNoWindow = true });
            }
            catch (Exception ex)
            {
                Log.Error("Could not allow controlled folder access", ex);
            }
        }
    }
}
