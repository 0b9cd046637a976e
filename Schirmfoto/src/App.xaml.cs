/*
 * Fills in the startup hooks of AbstractApplication for this program. The app information comes
 * from the settings properties, and EvaluateCompilerFeatureFlags then fixes its purpose and
 * feature flags. The language selected in InitializeLanguage later decides which splash image is
 * shown. AppInitialization builds the Autofac container from the log, app information and settings
 * that the base class already holds, then prepares the default directory. Closing the main window
 * flushes the output folder and stores the window size and position, unless the shutdown comes
 * from single-instance handling.
 */
using AbCommons.Factories;
using AbCommons.Helper;
using AbCommons.Interfaces;
using AbCommons.Models;
using AbDefault;
using AbDefault.Helper;
using AbLanguage;
using AbLanguage.Model;
using AbLog.Commons.Interfaces;
using AbRegistration;
using Autofac;
using Autofac.Core;
using Schirmfoto.Properties;
using Schirmfoto.View.Dialogs;
using Schirmfoto.View.Windows;
using Schirmfoto.ViewModel.ViewModels;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Schirmfoto.Commons.Helper;
using Schirmfoto.Commons.Model;

namespace Schirmfoto
{
    public partial class App : AbstractApplication
    {
        /// <summary>
        /// Yields null rather than throwing when the stored settings object is not an AppSettings.
        /// </summary>
        public static AppSettings Settings => AbstractApplication.Settings as AppSettings;
        protected override bool IsAccessToControlledFolderEnabled => true;
        protected override bool IsSplashScreenEnabled => true;


        protected override AppInformation CreateAppInformation()
        {
            // The flags set in EvaluateCompilerFeatureFlags overwrite whatever the factory derived
            // from the settings properties.
            return EvaluateCompilerFeatureFlags(AppInformationFactory.Create(Schirmfoto.Properties.Settings.Default.Properties));
        }

        protected override LanguageMeta InitializeLanguage(string language = null, IAbLog logger = null)
        {
            // Kept on the application so that GetSplashScreenResourcePath can later ask for
            // IsGermanSelected.
            Language = new Language(language, logger, "Schirmfoto.Commons");
            Log?.Info("Language initialized");

            return Language.SelectedLanguage;
        }


        protected override string GetSplashScreenResourcePath()
        {
            // Any selection other than German falls back to the English image.
            if (Language.IsGermanSelected) {
                return "/Resources/Images/splashscreen_de.png";
            }
            return "/Resources/Images/splashscreen_en.png";
        }


        protected override Window CreateMainWindow()
        {
            return new MainWindow();
        }

        protected override void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // A shutdown caused by single-instance handling skips the folder flush, the window
            // persistence and the tip screen.
            if (!IsShuttingDownFromSingleInstance) {
                ProgramDefaultDirectoryHelper.FlushOutputFolderFromSchirmfoto(Log, Settings.ProgramDefaultDirectory);
                StoreWindowSizeAndPosition(sender as Window);
                // EvaluateCompilerFeatureFlags sets TipScreen to false, so this call is not
                // reached with that configuration.
                if (AppInformation.Features.TipScreen) ShowTipScreen();
            }
        }

        protected override ISettings InitializeSettings(AppInformation appInformation)
        {
            return AppSettingsHelper.LoadAppSettings(Log, appInformation);
        }

        protected override void AppInitialization()
        {
            // The container registers App.Settings, so settings must be initialized before this
            // runs.
            Bootstrapper.BuildDiContainer();

            ProgramDefaultDirectoryHelper.PrepareProgramDefaultDirectory(Log, Settings);
        }

        protected override IList<string> ListExecutableForControlledFolderAccess()
        {
            List<string> executables = new List<string>();


            // The running executable and CaptureAndTray.exe in the application directory are the
            // two paths offered for controlled folder access.
            executables.Add(Process.GetCurrentProcess().MainModule.FileName);
            executables.Add(Path.Combine(ApplicationPathHelper.GetApplicationPath(), "CaptureAndTray.exe"));
            return executables;
        }


        private static AppInformation EvaluateCompilerFeatureFlags(AppInformation appInformation)
        {
            // Hard-coded values replace anything the factory set for these fields.
            appInformation.Purpose = Purpose.OpenSource;

            appInformation.Features.LiteRegistration = true;
            appInformation.Features.Advertisements = false;
            appInformation.Features.TipScreen = false;
            appInformation.Features.Expires = true;

            return appInformation;
        }
    }


    internal static class Bootstrapper
    {
        /// <summary>
        /// Null until BuildDiContainer runs; a second call replaces the container.
        /// </summary>
        internal static Autofac.IContainer Container { get; private set; }

        /// <summary>
        /// The message hub is a single instance, activated (and so set up) when the container is built.
        /// </summary>
        public static void BuildDiContainer()
        {
            var builder = new ContainerBuilder();
            builder.RegisterInstance(AbstractApplication.Log).As<IAbLog>();
            builder.RegisterInstance(AbstractApplication.AppInformation);
            builder.RegisterInstance(App.Settings);
            // AutoActivate makes Autofac create the hub during Build, so SetupMessageHub runs
            // then; SingleInstance gives every resolve that same configured hub.
            builder.RegisterType<Easy.MessageHub.MessageHub>().As<Easy.MessageHub.IMessageHub>().SingleInstance().OnActivated(SetupMessageHub).AutoActivate();
            Container = builder.Build();
        }

        private static void SetupMessageHub(IActivatedEventArgs<Easy.MessageHub.MessageHub> args)
        {
            Easy.MessageHub.MessageHub messageHub = args.Instance;
            // Resolved from the activation context, which supplies the instances registered just
            // above.
            AppInformation appInformation = args.Context.Resolve<AppInformation>();
            IAbLog log = args.Context.Resolve<IAbLog>();
            log?.Debug("Setting up MessageHub");

            // Only in debug mode does a global handler log the type and object of every published
            // message.
            if (appInformation.DebugMode) {

                messageHub.RegisterGlobalHandler((type, eventObject) =>
                {
                    log?.Debug($"Type: {type} - Event: {eventObject}");
                });
            }

            log?.Debug("MessageHub set up.");
        }
    }
}
