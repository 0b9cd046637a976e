// Stand-in for the maker's common library, which is not served: what a program says of itself, and where its files are.
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using AbCommons.Models;

namespace AbCommons.Models
{
    public enum Purpose
    {
        OpenSource
    }

    public class Features
    {
        public bool LiteRegistration { get; set; }
        public bool Advertisements { get; set; }
        public bool TipScreen { get; set; }
        public bool Expires { get; set; }
    }

    public class AppInformation
    {
        public string AppName { get; set; }
        public string CompanyName { get; set; }
        public string Title { get; set; }
        public Purpose Purpose { get; set; }
        public Features Features { get; } = new Features();
        public bool DebugMode { get; set; }
    }
}

namespace AbCommons.Factories
{
    public static class AppInformationFactory
    {
        /// <summary>
        /// Takes the names from the default values of the program's application settings.
        /// </summary>
        public static AppInformation Create(SettingsPropertyCollection properties)
        {
            return new AppInformation
            {
                AppName = (string)properties["AppName"].DefaultValue,
                CompanyName = (string)properties["CompanyName"].DefaultValue,
                Title = (string)properties["Title"].DefaultValue,
                DebugMode = Debugger.IsAttached
            };
        }
    }
}

namespace AbCommons.Helper
{
    public static class ApplicationPathHelper
    {
        public static string GetApplicationPath() => AppContext.BaseDirectory;

        public static string GetApplicationJsonSettingsPath(AppInformation appInformation) =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), appInformation.CompanyName, appInformation.AppName, "settings.json");

        /// <summary>
        /// The maker's launcher is not part of this product: the tray program beside this one starts at logon.
        /// </summary>
        public static string GetAbLauncherPath(AppInformation appInformation) => Path.Combine(GetApplicationPath(), "CaptureAndTray.exe");
    }
}
