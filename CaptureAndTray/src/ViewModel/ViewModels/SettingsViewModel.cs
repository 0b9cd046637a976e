/*
 * Backs the settings window with properties that write straight into the shared AppSettings, save
 * them and raise PropertyChanged. Some setters also act at once: StartOnStartup updates the
 * scheduled-task autostart entry, and UsePrintKey creates or removes the keyboard hook kept in
 * CService. Print key registration is guarded by two flags, the static
 * KeyboardHandler._isRegistered and CService.IsPrintKeyRegistered. Closing is requested through
 * the hub, and NotificationService then closes the window.
 */
using AbAutostartManager.Model;
using AbCommons.Commands;
using AbCommons.Interfaces;
using AbDefault.ViewModel.ViewModels.Settings;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using CaptureAndTray.Helper;
using CaptureAndTray.Model.Messages;
using CaptureAndTray.Services;
using Easy.MessageHub;
using Schirmfoto.Commons.Helper;
using Schirmfoto.Commons.Model;
using Schirmfoto.Commons.Model.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace CaptureAndTray.ViewModel.ViewModels
{
    public class SettingsViewModel : SettingsViewModelBase
    {
        private readonly IAbLog _log;
        private readonly AppSettings _appSettings;
        private readonly IMessageHub _messageHub;
        private readonly CService _cService;


        public List<DefaultCaptureActionViewModel> DefaultCaptureActionViewModels { get; private set; }


        public bool PlayCameraSoundEnabled
        {
            get => _appSettings.PlayCameraSoundEnabled;
            set
            {
                _appSettings.PlayCameraSoundEnabled = value;
                SaveSettings();

                InvokePropertyChanged();
            }
        }

        public DefaultCaptureActionViewModel SelectedDefaultCaptureAction
        {
            // Returns the entry whose value matches the saved action, or null if none does.
            get => DefaultCaptureActionViewModels.FirstOrDefault(x => x.Value == _appSettings.DefaultAction);
            set
            {
                // Expects a non-null selection; null throws NullReferenceException here.
                _appSettings.DefaultAction = value.Value;
                SaveSettings();

                InvokePropertyChanged();
            }
        }

        public bool StartOnStartup
        {
            get => _appSettings.StartOnStartup;
            set
            {
                _appSettings.StartOnStartup = value;
                // The entry is updated before saving; a failure there is only logged, and the
                // setting is saved anyway.
                UpdateAutostartEntryInternal(value);
                SaveSettings();

                InvokePropertyChanged();
            }
        }

        public bool UsePrintKey
        {
            get => _appSettings.UsePrintKey;
            set
            {
                _appSettings.UsePrintKey = value;

                if (value)
                {
                    RegisterPrintKey();
                }
                else
                {
                    UnregisterPrintKey();
                }

                SaveSettings();

                InvokePropertyChanged();
            }
        }

        public ICommand CloseSettingsWindowCommand { get; }


        public SettingsViewModel(IAbLog log, AppSettings appSettings, IMessageHub messageHub, CService cService) : base(AbDefault.AbstractApplication.AppInformation, appSettings, log, AbDefault.AbstractApplication.Language, AbRegistration.AbRegistrationFacade.GetUserEmail())
        {
            _log = log;
            _appSettings = appSettings;
            _messageHub = messageHub;
            _cService = cService;


            // Registers the hook at construction when the saved setting asks for it.
            if(_appSettings.UsePrintKey)
            {
                RegisterPrintKey();
            }

            // One entry per DefaultCaptureAction value, in declaration order.
            DefaultCaptureActionViewModels = Enum.GetValues(typeof(DefaultCaptureAction)).Cast<DefaultCaptureAction>().Select(x => new DefaultCaptureActionViewModel(x)).ToList();

            CloseSettingsWindowCommand = new RelayCommand(CloseSettingsWindow);
        }

        


        /// <summary>
        /// Acts only when the wanted state differs from the task's current one: enabling while
        /// autostart is already on, or disabling while it is off, changes nothing. Errors are
        /// logged.
        /// </summary>
        public void UpdateAutostartEntryInternal(bool enable)
        {
            try
            {

                var taskSchedulerEntry = TaskSchedulerHelper.GetTaskSchedulerEntry(AppInformation);

                if (enable && !taskSchedulerEntry.IsAutostartEnabled)
                {
                    Logger?.Info("Creating autostart entry");
                    taskSchedulerEntry.CreateEntry();
                }

                if (!enable && taskSchedulerEntry.IsAutostartEnabled)
                {
                    Logger?.Info("Removing autostart entry");
                    taskSchedulerEntry.DeleteEntry();
                }

            }
            catch (Exception exc)
            {
                Logger?.Error($"Error while updating autostart entry ({enable})", exc);
            }
        }

        private void CloseSettingsWindow(object obj)
        {
            _messageHub.Publish(new CloseSettingsWindow());
        }

        /// <summary>
        /// Proceeds only while both flags are false, and sets both before building the handler. If
        /// the camera window's DataContext is not a CameraViewModel, the flags stay set without a
        /// handler; if CameraInstance is null, the exception is logged and the flags stay set.
        /// </summary>
        private void RegisterPrintKey()
        {
            try
            {
                if(!KeyboardHandler._isRegistered && !_cService.IsPrintKeyRegistered)
                {

                    KeyboardHandler._isRegistered = true;
                    _cService.IsPrintKeyRegistered = true;

                    var viewModel = _cService.CameraInstance.DataContext as CameraViewModel;

                    if (viewModel != null)
                    {
                        _cService.HookInstance = new KeyboardHandler(_cService.CameraInstance, viewModel);
                    }
                }
            }
            catch(Exception exc)
            {
                _log?.Error("Failed to register print key", exc);
            }
        }

        private void UnregisterPrintKey()
        {
            try
            {
                // The flag is cleared first, so it stays false even if the unhooking or disposal
                // below throws; a null HookInstance ends in a logged exception.
                _cService.IsPrintKeyRegistered = false;
                KeyboardHandler.UnregisterHotKey();
                _cService.HookInstance.Dispose();
                _cService.HookInstance = null;
            }
            catch (Exception exc)
            {
                _log?.Error("Failed to unregister print key", exc);
            }
        }
    }
}
