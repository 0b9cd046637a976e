/*
 * Runs the tray icon, its context menu and the pop-up notifications. The base class owns the
 * taskbar icon and the notification manager. Start calls base.OnStart directly, because the
 * override here is empty; that builds the icon and asks CreateContextMenu for the menu, which
 * fills the menu item fields that the language handler later relabels. Menu items and icon clicks
 * run commands on the camera window's view model, and a single left click does so only after a
 * one-second timer. ShowNotification messages from the hub become NotificationControl instances
 * shown through the manager, and CloseSettingsWindow messages close the settings window opened
 * from the menu.
 */
using AbCommons.Commands;
using AbLanguage.Interface;
using AbLanguage.Model;
using AbLog.Commons.Interfaces;
using AbNotification;
using AbNotification.Interface;
using AbNotification.Model;
using CaptureAndTray.Model;
using CaptureAndTray.Model.Enums;
using CaptureAndTray.Model.Messages;
using CaptureAndTray.View.Controls;
using CaptureAndTray.View.Windows;
using CaptureAndTray.ViewModel.ViewModels;
using Easy.MessageHub;
using H.NotifyIcon;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;

namespace CaptureAndTray.Services
{
    /// <summary>
    /// Autofac calls Start once the container is built; until then the menu item fields are null.
    /// </summary>
    public class NotificationService : BaseNotificationService, Autofac.IStartable
    {
        private readonly IMessageHub _messageHub;
        private readonly Schirmfoto.Commons.Model.AppSettings _appSettings;
        private readonly CService _cService;

        /// <summary>
        /// UI dispatcher, used to create the settings window and the notification controls on the
        /// thread that owns WPF objects.
        /// </summary>
        private readonly System.Windows.Threading.Dispatcher _dispatcher;

        // context menu item controls 
        private MenuItem _showSettingsMenuItem;
        /// <summary>
        /// These fields stay null until CreateContextMenu runs; LanguageChanged reads all eight of
        /// them.
        /// </summary>
        private MenuItem _showCameraIconMenuItem;
        private MenuItem _captureCurrentWindowMenuItem;
        private MenuItem _captureAllDisplaysMenuItem;
        private MenuItem _captureSpecificDisplayMenuItem;
        private MenuItem _captureCustomAreaMenuItem;
        private MenuItem _captureFreehandAreaMenuItem;
        private MenuItem _exitMenuItem;

        /// <summary>
        /// The settings window currently open, or null. The Settings item creates a window only
        /// while this is null, so it opens at most one at a time.
        /// </summary>
        private TraySettings _traySettings;

        /// <summary>
        /// Static so that the static tick handler can stop it; Start replaces it with a new timer
        /// each time it runs.
        /// </summary>
        private static System.Windows.Threading.DispatcherTimer _myClickWaitTimer;


        // For localization
        private static readonly Dictionary<string, string> _notificationTranslationKeys = new Dictionary<string, string>()
        {
            {"SettingsString", "Schirmfoto.Settings"},
            {"ShowCameraIconString", "Schirmfoto.ShowCameraIcon"},
            {"CaptureCurrentWindowString", "Schirmfoto.DefaultCaptureAction.CurrentWindow"},
            {"CaptureAllDisplaysString", "Schirmfoto.DefaultCaptureAction.AllDisplays" },
            {"CaptureSpecificDisplayString", "Schirmfoto.DefaultCaptureAction.SpecificDisplay"},
            {"CaptureCustomAreaString", "Schirmfoto.DefaultCaptureAction.CustomArea" },
            {"CaptureFreehandAreaString", "Schirmfoto.DefaultCaptureAction.FreehandArea" },
            {"AppNameString", "Schirmfoto.ProgramName" },
            {"CloseString", "Schirmfoto.Close" },
        };


        /// <summary>
        /// The base constructor reads the AppNameString key at once, so the translation dictionary
        /// must contain it. That constructor also subscribes its own LanguageChanged handler before
        /// this one, and that handler refreshes the _appName used in the headers here.
        /// </summary>
        public NotificationService(IAbLog log, IMessageHub messageHub, ILanguage language, Schirmfoto.Commons.Model.AppSettings appSettings, NotificationManager notificationManager, CService cService, System.Windows.Threading.Dispatcher dispatcher) : base(log, language, notificationManager, _notificationTranslationKeys)
        {
            _messageHub = messageHub;
            _appSettings = appSettings;
            _cService = cService;
            _dispatcher = dispatcher;

            _language.LanguageChanged += LanguageChanged;
        }

        /// <summary>
        /// Rebuilds all eight headers from the new translations, passing the app name as format
        /// argument {0}; a translation without {0} is used unchanged. The menu items must already
        /// exist, so this relies on Start having built the context menu before any language change.
        /// </summary>
        private void LanguageChanged(LanguageMeta newLanguage)
        {
            _showSettingsMenuItem.Header = string.Format(_language.GetTranslation(_translationKeys["SettingsString"]), _appName);
            _showCameraIconMenuItem.Header = string.Format(_language.GetTranslation(_translationKeys["ShowCameraIconString"]), _appName);
            _captureCurrentWindowMenuItem.Header = string.Format(_language.GetTranslation(_translationKeys["CaptureCurrentWindowString"]), _appName);
            _captureAllDisplaysMenuItem.Header = string.Format(_language.GetTranslation(_translationKeys["CaptureAllDisplaysString"]), _appName);
            _captureSpecificDisplayMenuItem.Header = string.Format(_language.GetTranslation(_translationKeys["CaptureSpecificDisplayString"]), _appName);
            _captureCustomAreaMenuItem.Header = string.Format(_language.GetTranslation(_translationKeys["CaptureCustomAreaString"]), _appName);
            _captureFreehandAreaMenuItem.Header = string.Format(_language.GetTranslation(_translationKeys["CaptureFreehandAreaString"]), _appName);
            _exitMenuItem.Header = string.Format(_language.GetTranslation(_translationKeys["CloseString"]), _appName);
        }

        public void Start()
        {
            // Calls the base implementation directly, because this class overrides OnStart with an
            // empty body; the base version creates the tray icon and, through CreateContextMenu,
            // the menu items.
            base.OnStart();

            _messageHub.Subscribe<ShowNotification>(ShowNotification);
            _messageHub.Subscribe<CloseSettingsWindow>(CloseSettingsWindow);

            // This constructor overload starts the timer at once, which is why the next line stops
            // it again. The one-second interval is the delay between a left click and the capture.
            _myClickWaitTimer = new System.Windows.Threading.DispatcherTimer(new TimeSpan(0, 0, 0, 1), System.Windows.Threading.DispatcherPriority.Background, MouseClick_Tick, _dispatcher); // timer.Tick - button single-click event
            _myClickWaitTimer.Stop();   // don't want to tick, until the mouse button has been clicked on the doc

            _log?.Debug($"NotificationService started");
        }

        /// <summary>
        /// The Closed handler attached when the window was opened also clears the field. Clearing
        /// it here as well lets the Settings item open a fresh window next time.
        /// </summary>
        private void CloseSettingsWindow(CloseSettingsWindow obj)
        {
            _traySettings.Close();
            _traySettings = null;
        }


        /// <summary>
        /// Called by the base class while it creates the tray icon. Each item takes its style from
        /// the application resources, where the as cast yields null for a missing key or a value
        /// that is not a Style. Each item is also kept in a field so that LanguageChanged can
        /// relabel it.
        /// </summary>
        protected override ContextMenu CreateContextMenu()
        {
            ContextMenu contextMenu = new ContextMenu() { Style = Application.Current.Resources["SchirmfotoTrayContextMenuStyle"] as Style };



            // MenuItems
            _showSettingsMenuItem = new MenuItem()
            {
                Header = string.Format(_language.GetTranslation(_translationKeys["SettingsString"]), _appName),
                Style = Application.Current.Resources["SchirmfotoSettingsMenuItemStyle"] as Style
            };
            // Opens the settings window only if none is open; a click while one is open does
            // nothing. The window is created through the dispatcher, shown, and then activated to
            // bring it to the front.
            _showSettingsMenuItem.Click += (e, o) =>
            {
                if (_traySettings == null)
                {
                    _dispatcher.Invoke(() =>
                    {
                        _traySettings = new TraySettings();
                        // Closed by other means than the close button (Alt+F4), the window is forgotten too.
                        _traySettings.Closed += (s, a) => _traySettings = null;
                        _traySettings.Show();

                        _traySettings.Activate();
                    });
                }
            };

            // The check mark starts from the saved setting, the same value that CService.Start
            // copies into ShowCameraIcon.
            _showCameraIconMenuItem = new MenuItem()
            {
                Header = string.Format(_language.GetTranslation(_translationKeys["ShowCameraIconString"]), _appName),
                Style = Application.Current.Resources["SchirmfotoCheckBoxMenuItemStyle"] as Style,
                IsChecked = _appSettings.ShowCameraIconEnabled
            };
            // Flips CService.ShowCameraIcon and copies the new value to the check mark, the saved
            // settings and the camera window. For example, true becomes false: the mark is
            // cleared, false is saved and the window is collapsed.
            _showCameraIconMenuItem.Click += (e, o) =>
            {
                _cService.ShowCameraIcon = !_cService.ShowCameraIcon;
                _showCameraIconMenuItem.IsChecked = _cService.ShowCameraIcon;
                _appSettings.ShowCameraIconEnabled = _cService.ShowCameraIcon;
                _appSettings.Save();

                View.Windows.Camera.CameraWindowHandler.Visibility = _cService.ShowCameraIcon ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            };


            _captureCurrentWindowMenuItem = new MenuItem()
            {
                Header = string.Format(_language.GetTranslation(_translationKeys["CaptureCurrentWindowString"]), _appName),
                Style = Application.Current.Resources["SchirmfotoDefaultMenuItemStyle"] as Style
            };
            // Runs only when the camera window's DataContext is a CameraViewModel; otherwise the
            // click does nothing. The sleep blocks the calling thread for 500 ms, and
            // IsFromContextMenu is set before Execute so that the command sees it. Any exception
            // is logged and not rethrown.
            _captureCurrentWindowMenuItem.Click += (e, o) =>
            {
                try
                {
                    if (View.Windows.Camera.CameraWindowHandler.DataContext is ViewModel.ViewModels.CameraViewModel viewModel)
                    {
                        System.Threading.Thread.Sleep(500);  // waiting a little till context menu dissappears

                        _cService.IsFromContextMenu = true;

                        viewModel.CaptureCurrentWindowCommand.Execute(null);
                    }
                }
                catch (Exception exc)
                {
                    _log?.Error($"Error while trying to capture current window from context menu:", exc);
                }
            };

            _captureAllDisplaysMenuItem = new MenuItem()
            {
                Header = string.Format(_language.GetTranslation(_translationKeys["CaptureAllDisplaysString"]), _appName),
                Style = Application.Current.Resources["SchirmfotoDefaultMenuItemStyle"] as Style
            };
            // Same pattern as the current window item, but it runs CaptureWholeScreenCommand.
            _captureAllDisplaysMenuItem.Click += (e, o) =>
            {
                try
                {
                    if (View.Windows.Camera.CameraWindowHandler.DataContext is ViewModel.ViewModels.CameraViewModel viewModel)
                    {
                        System.Threading.Thread.Sleep(500);  // waiting a little till context menu dissappears

                        _cService.IsFromContextMenu = true;

                        viewModel.CaptureWholeScreenCommand.Execute(null);
                    }
                }
                catch (Exception exc)
                {
                    _log?.Error($"Error while trying to capture current window from context menu:", exc);
                }
            };

            _captureSpecificDisplayMenuItem = new MenuItem()
            {
                Header = string.Format(_language.GetTranslation(_translationKeys["CaptureSpecificDisplayString"]), _appName),
                Style = Application.Current.Resources["SchirmfotoDefaultMenuItemStyle"] as Style
            };
            // Same pattern, but it runs CaptureSpecificMonitorCommand.
            _captureSpecificDisplayMenuItem.Click += (e, o) =>
            {
                try
                {
                    if (View.Windows.Camera.CameraWindowHandler.DataContext is ViewModel.ViewModels.CameraViewModel viewModel)
                    {
                        System.Threading.Thread.Sleep(500);

                        _cService.IsFromContextMenu = true;

                        viewModel.CaptureSpecificMonitorCommand.Execute(null);
                    }
                }
                catch (Exception exc)
                {
                    _log?.Error($"Error while trying to capture current window from context menu:", exc);
                }
            };

            _captureCustomAreaMenuItem = new MenuItem()
            {
                Header = string.Format(_language.GetTranslation(_translationKeys["CaptureCustomAreaString"]), _appName),
                Style = Application.Current.Resources["SchirmfotoDefaultMenuItemStyle"] as Style
            };
            // Same pattern, but it runs CaptureCustomizedAreaCommand.
            _captureCustomAreaMenuItem.Click += (e, o) =>
            {
                try
                {
                    if (View.Windows.Camera.CameraWindowHandler.DataContext is ViewModel.ViewModels.CameraViewModel viewModel)
                    {
                        System.Threading.Thread.Sleep(500);

                        _cService.IsFromContextMenu = true;

                        viewModel.CaptureCustomizedAreaCommand.Execute(null);
                    }
                }
                catch (Exception exc)
                {
                    _log?.Error($"Error while trying to capture current window from context menu:", exc);
                }
            };

            _captureFreehandAreaMenuItem = new MenuItem()
            {
                Header = string.Format(_language.GetTranslation(_translationKeys["CaptureFreehandAreaString"]), _appName),
                Style = Application.Current.Resources["SchirmfotoDefaultMenuItemStyle"] as Style
            };
            // Same pattern, but it runs CaptureFreehandAreaCommand.
            _captureFreehandAreaMenuItem.Click += (e, o) =>
            {
                try
                {
                    if (View.Windows.Camera.CameraWindowHandler.DataContext is ViewModel.ViewModels.CameraViewModel viewModel)
                    {
                        System.Threading.Thread.Sleep(500);

                        _cService.IsFromContextMenu = true;

                        viewModel.CaptureFreehandAreaCommand.Execute(null);
                    }
                }
                catch (Exception exc)
                {
                    _log?.Error($"Error while trying to capture current window from context menu:", exc);
                }
            };

            _exitMenuItem = new MenuItem()
            {
                Header = string.Format(_language.GetTranslation(_translationKeys["CloseString"]), _appName),
                Style = Application.Current.Resources["SchirmfotoLastMenuItemStyle"] as Style
            };
            // Shutdown is queued with BeginInvoke, so it runs after this click handler has
            // returned rather than inside it.
            _exitMenuItem.Click += (e, o) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new System.Threading.ThreadStart(() =>
                {
                    Application.Current.Shutdown();
                }));
            };






            // Build up contextMenu
            contextMenu.Items.Add(_showSettingsMenuItem);
            contextMenu.Items.Add(_showCameraIconMenuItem);
            contextMenu.Items.Add(_captureCurrentWindowMenuItem);
            contextMenu.Items.Add(_captureAllDisplaysMenuItem);
            contextMenu.Items.Add(_captureSpecificDisplayMenuItem);
            contextMenu.Items.Add(_captureCustomAreaMenuItem);
            contextMenu.Items.Add(_captureFreehandAreaMenuItem);
            contextMenu.Items.Add(_exitMenuItem);


            return contextMenu;
        }




        #region TASKBARICON EVENT HANDLER

        /// <summary>
        /// Captures at once with CaptureCommand, the same command the delayed left click runs,
        /// using the same view model check, 500 ms sleep and IsFromContextMenu flag.
        /// </summary>
        protected override void DoubleClick(object obj)
        {
            if (View.Windows.Camera.CameraWindowHandler.DataContext is CameraViewModel viewModel)
            {
                System.Threading.Thread.Sleep(500);

                _cService.IsFromContextMenu = true;

                viewModel.CaptureCommand.Execute(null);
            }
        }

        protected override void LeftClick(object obj)
        {
            try
            {
                // The capture itself happens in MouseClick_Tick once the one-second interval has
                // passed, not here.
                _myClickWaitTimer.Start();
            }
            catch (Exception exc)
            {
                _log?.Error("Error on capturing through left click", exc);
            }
        }


        /// <summary>
        /// Takes screenshot via left click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void MouseClick_Tick(object sender, EventArgs e)
        {
            // Being static, this handler has no _cService or _log, so it reaches CService through
            // the view model and logs through AbstractApplication.Log.
            try
            {
                // Stopped first so that each started interval ends in one tick and one capture.
                _myClickWaitTimer.Stop();
                if (View.Windows.Camera.CameraWindowHandler.DataContext is CameraViewModel viewModel)
                {
                    System.Threading.Thread.Sleep(500);

                    viewModel.CService.IsFromContextMenu = true;

                    viewModel.CaptureCommand.Execute(null);
                }
            }
            catch (Exception exc)
            {
                AbDefault.AbstractApplication.Log?.Error("Problem when controlling timer", exc);
            }
        }

        #endregion

        /// <summary>
        /// Replaces the base icon creation with nothing; Start invokes the base version directly
        /// instead.
        /// </summary>
        protected override void OnStart()
        {
        }

        private void SubscribeToMessages()
        {
        }


        #region NOTIFICATIONS

        private void ShowNotification(ShowNotification obj)
        {
            // Each message gets a new model of its type, and the message's value is passed on to
            // the model; the 20-second default of ShowNotificationInternal applies.
            ShowNotificationInternal(new NotificationModel(obj.NotificationType), obj.Value);
        }

        /// <summary>
        /// Duration is in milliseconds; 20000 here replaces the base class default of 5000.
        /// </summary>
        private void ShowNotificationInternal(NotificationModel notificationModel, object value = null, int duration = 20000)
        {
            notificationModel.DateTime = DateTime.UtcNow;
            notificationModel.Guid = Guid.NewGuid();
            notificationModel.Value = value;

            var notificationViewModel = new NotificationViewModel(_log, _messageHub, notificationModel);
            // Any result from the view model, whatever its value, clears the manager's current
            // notification on the UI thread.
            notificationViewModel.Result += (result) =>
            {
                _dispatcher.Invoke(() =>
                {
                    ClearCurrentNotification();
                });
            };

            // The control is created on the dispatcher thread. NotificationShown is published
            // before the control reaches the manager, and this ShowNotification call resolves to
            // the base overload that takes an ICustomNotification.
            _dispatcher.Invoke(() =>
            {
                var control = new NotificationControl() { DataContext = notificationViewModel };
                _messageHub.Publish(new NotificationShown(notificationModel));

                ShowNotification(control, duration);
            });

        }


        #endregion
    }

    /// <summary>
    /// Base tray service: owns the taskbar icon and passes notifications to the manager. Derived
    /// classes supply the context menu and click behaviour through the virtual methods and must
    /// reach OnStart to create the icon.
    /// </summary>
    public class BaseNotificationService
    {
        protected readonly IAbLog _log;
        protected readonly ILanguage _language;
        protected readonly NotificationManager _notificationManager;
        protected readonly Dictionary<string, string> _translationKeys;
        protected readonly int _notificationDuration;

        /// <summary>
        /// Translated application name, refreshed on every language change and used as the tooltip
        /// and as {0} in menu headers.
        /// </summary>
        protected string _appName;

        /// <summary>
        /// Default display time, in milliseconds, for ShowNotification.
        /// </summary>
        private const int _defaultNotificationDuration = 5000;
        private TaskbarIcon _taskbarIcon;
        /// <summary>
        /// Icons loaded from resources; the tray shows the first one.
        /// </summary>
        private List<System.Drawing.Icon> _iconHandles;

        public event Action<NotificationClosedEventArgs> NotificationClosed;

        /// <summary>
        /// Reads AppNameString immediately, so a dictionary without that key makes construction
        /// throw KeyNotFoundException.
        /// </summary>
        public BaseNotificationService(IAbLog log, ILanguage language, NotificationManager notificationManager, Dictionary<string, string> translationKeys)
        {
            _log = log;
            _language = language;
            _translationKeys = translationKeys;
            _language.LanguageChanged += LanguageChanged;

            _appName = _language.GetTranslation(_translationKeys["AppNameString"]);

            _notificationManager = notificationManager;
            _notificationManager.NotificationClosed += OnNotificationClosed;
        }

        /// <summary>
        /// Needs the tray icon to exist, so it relies on ShowNotificationIcon having run before any
        /// language change.
        /// </summary>
        private void LanguageChanged(LanguageMeta newLanguage)
        {
            _appName = _language.GetTranslation(_translationKeys["AppNameString"]);

            _taskbarIcon.ToolTipText = _appName;
        }

        /// <summary>
        /// A null duration is passed on to the manager as it is; the message id defaults to 0.
        /// </summary>
        public void ShowNotification(ICustomNotification customControl, int? duration = _defaultNotificationDuration, int messageId = 0)
        {
            _notificationManager.AddNotification(customControl, duration, messageId);

            SaveLastNotificationDateTime();
        }


        public void ClearCurrentNotification()
        {
            _notificationManager.ClearCurrentNotification();
        }

        /// <summary>
        /// Only removes the tray icon; the notification manager is not touched here.
        /// </summary>
        public virtual void Close()
        {
            CloseNotifyIcon();
        }

        protected virtual void OnStart()
        {
            ShowNotificationIcon();
        }

        /// <summary>
        /// Raises this class's event again with the manager's arguments, dropping the sender.
        /// </summary>
        protected void OnNotificationClosed(object sender, NotificationClosedEventArgs e)
        {
            NotificationClosed?.Invoke(e);
        }



        #region NotifyIcon

        /// <summary>
        /// Loads the icons first, because the icon is set from that list further down. A null menu
        /// from CreateContextMenu leaves the icon without one. If no icon was loaded, the
        /// _iconHandles[0] lookup throws ArgumentOutOfRangeException.
        /// </summary>
        protected void ShowNotificationIcon()
        {
            InitIcons();

            // initialize taskbar icon
            _taskbarIcon = new TaskbarIcon();

            ContextMenu contextMenu = CreateContextMenu();
            if (contextMenu != null)
            {
                _taskbarIcon.ContextMenu = contextMenu;
            }

            _taskbarIcon.ToolTipText = _appName;
            // Single and double clicks reach the virtual LeftClick and DoubleClick through
            // RelayCommand wrappers.
            _taskbarIcon.LeftClickCommand = new RelayCommand(LeftClick);
            _taskbarIcon.DoubleClickCommand = new RelayCommand(DoubleClick);

            _taskbarIcon.Icon = _iconHandles[0];
            _taskbarIcon.Visibility = Visibility.Visible;
            _taskbarIcon.ForceCreate(false);
        }

        protected virtual ContextMenu CreateContextMenu()
        {
            return null;
        }

        #region TASKBARICON EVENT HANDLER

        protected virtual void DoubleClick(object obj)
        {
        }

        protected virtual void LeftClick(object obj)
        {
        }

        #endregion

        /// <summary>
        /// The null check and the reset to null make a second call do nothing; errors during
        /// disposal are logged at Info level and swallowed.
        /// </summary>
        protected void CloseNotifyIcon()
        {
            try
            {
                if (_taskbarIcon != null)
                {
                    _taskbarIcon.Visibility = Visibility.Collapsed;
                    _taskbarIcon.Dispose();
                    _taskbarIcon = null;
                }
            }
            catch (Exception exc)
            {
                _log?.Info($"Error while disposing taskbar icon", exc);
            }
        }

        /// <summary>
        /// Starts a new list on each call, so creating the icon again does not add up icons.
        /// </summary>
        private void InitIcons()
        {
            _iconHandles = new List<System.Drawing.Icon>();

            AddIconFromResourceUri("pack://application:,,,/CaptureAndTray;component/Resources/Icons/icon.ico");
        }

        private void AddIconFromResourceUri(string uri)
        {
            StreamResourceInfo iconStreamResource = System.Windows.Application.GetResourceStream(new Uri(uri));

            if (iconStreamResource != null)
            {
                // The icon reads the whole stream when it is created, so the stream is released after it.
                using Stream iconStream = iconStreamResource.Stream;
                // Requests the system small icon size, so the closest matching image is taken from
                // the icon file.
                _iconHandles.Add(new System.Drawing.Icon(iconStream, System.Windows.Forms.SystemInformation.SmallIconSize));
            }
        }


        #endregion

        private void SaveLastNotificationDateTime()
        {
        }
    }
}
