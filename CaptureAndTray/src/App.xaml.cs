using AbCommons.Factories;
using AbCommons.Interfaces;
using AbCommons.Models;
using AbDefault;
using AbLanguage;
using AbLanguage.Interface;
using AbLanguage.Model;
using AbLog.Commons.Interfaces;
using AbNotification;
using Autofac;
using CaptureAndTray.Helper;
using CaptureAndTray.Model.Enums;
using CaptureAndTray.Model.Messages;
using CaptureAndTray.Services;
using CaptureAndTray.View.Windows;
using CaptureAndTray.ViewModel.ViewModels;
using Easy.MessageHub;
using Schirmfoto.Commons.Helper;
using Schirmfoto.Commons.Model;
using System.ComponentModel;
using System.Windows;

namespace CaptureAndTray
{
    /// <summary>
    /// The tray program: tray icon and menu, the camera icon as its main window, and the Print key.
    /// </summary>
    public partial class App : AbstractApplication
    {
        public static new AppSettings Settings => AbstractApplication.Settings as AppSettings;

        public static Autofac.IContainer Container { get; private set; }

        protected override string LogFileName => StringConstants.CaptureAndTrayLogFileName;

        /// <summary>
        /// The editor's program information, so both programs share one settings file.
        /// </summary>
        protected override AppInformation CreateAppInformation()
        {
            return AppInformationFactory.Create(Schirmfoto.Properties.Settings.Default.Properties);
        }

        protected override ISettings InitializeSettings(AppInformation appInformation)
        {
            return AppSettingsHelper.LoadAppSettings(Log, appInformation);
        }

        protected override LanguageMeta InitializeLanguage(string language = null, IAbLog logger = null)
        {
            Language = new Language(language, logger, "Schirmfoto.Commons");

            return Language.SelectedLanguage;
        }

        /// <summary>
        /// Building the container starts CService and NotificationService, which shows the tray icon.
        /// </summary>
        protected override void AppInitialization()
        {
            ProgramDefaultDirectoryHelper.PrepareProgramDefaultDirectory(Log, Settings);
            ProgramDefaultDirectoryHelper.FlushOutputFolderFromCaptureAndTray(Log, Settings.ProgramDefaultDirectory);

            var builder = new ContainerBuilder();
            builder.RegisterInstance(Log).As<IAbLog>();
            builder.RegisterInstance(Settings);
            builder.RegisterInstance(Language).As<ILanguage>();
            builder.RegisterInstance(Dispatcher);
            builder.RegisterType<MessageHub>().As<IMessageHub>().SingleInstance();
            builder.RegisterType<NotificationManager>().SingleInstance();
            builder.RegisterType<CService>().AsSelf().As<IStartable>().SingleInstance();
            builder.RegisterType<NotificationService>().AsSelf().As<IStartable>().SingleInstance();
            builder.RegisterType<CameraViewModel>().SingleInstance();
            builder.RegisterType<SettingsViewModel>().SingleInstance();
            Container = builder.Build();
        }

        protected override Window CreateMainWindow()
        {
            var cService = Container.Resolve<CService>();
            var cameraViewModel = Container.Resolve<CameraViewModel>();
            cService.CameraInstance = new Camera { DataContext = cameraViewModel };

            if (Settings.UsePrintKey)
            {
                cService.HookInstance = new KeyboardHandler(cService.CameraInstance, cameraViewModel);
            }

            if (!Settings.DoNotShowIntro)
            {
                new Intro().Show();
            }

            Container.Resolve<IMessageHub>().Publish(new ShowNotification(NotificationType.SchirmfotoStarted));

            return cService.CameraInstance;
        }

        /// <summary>
        /// The camera closes when the program ends: the tray icon and the Print key go with it.
        /// </summary>
        protected override void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            Container.Resolve<NotificationService>().Close();
            Container.Resolve<CService>().HookInstance?.Dispose();
        }
    }
}
