/*
 * Shared run-time state for the tray app, started by Autofac through IStartable. Start copies the
 * saved camera icon setting into ShowCameraIcon, which the tray menu then toggles.
 * NotificationService and SettingsViewModel set and read the other flags and instances, for
 * example IsFromContextMenu before each capture command.
 */
using AbLog.Commons.Interfaces;
using CaptureAndTray.Helper;
using CaptureAndTray.View.Windows;
using CaptureAndTray.ViewModel.ViewModels;
using Schirmfoto.Commons.Model;
using System;

namespace CaptureAndTray.Services
{
    public class CService : Autofac.IStartable
    {
        private readonly IAbLog _log;
        private readonly AppSettings _appSettings;

        public Camera CameraInstance { get; set; }

        public KeyboardHandler HookInstance { get; set; }

        public bool ShowCameraIcon { get; set; }

        public bool IsHiddenToDraw { get; set; }

        public bool IsFromContextMenu { get; set; }

        public static nint PreviousHandle { get; set; }

        /// <summary>
        /// SettingsViewModel registers the print key only while this is false; its
        /// UnregisterPrintKey sets it false.
        /// </summary>
        public bool IsPrintKeyRegistered { get; set; } = true;

        public CService(IAbLog log, AppSettings appSettings)
        {
            _log = log;
            _appSettings = appSettings;
        }

        public void Start()
        {
            ShowCameraIcon = _appSettings.ShowCameraIconEnabled;

            _log?.Debug($"CService started");
        }
    }
}
