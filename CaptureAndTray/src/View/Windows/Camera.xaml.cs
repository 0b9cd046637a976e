using CaptureAndTray.Services;
using CaptureAndTray.ViewModel.ViewModels;
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace CaptureAndTray.View.Windows
{
    /// <summary>
    /// The floating camera icon at the right edge of the screen: a click captures with the default action.
    /// </summary>
    public partial class Camera : Window
    {
        private const uint EventSystemForeground = 3;

        private readonly WinEventDelegate _foregroundChanged;

        private delegate void WinEventDelegate(IntPtr hook, uint eventType, IntPtr hwnd, int objectId, int childId, uint threadId, uint time);

        [DllImport("user32.dll")]
        private static extern IntPtr SetWinEventHook(uint eventMin, uint eventMax, IntPtr module, WinEventDelegate callback, uint processId, uint threadId, uint flags);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hwnd, out uint processId);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr hwnd, StringBuilder className, int maxCount);

        public static Camera CameraWindowHandler { get; private set; }

        public Camera()
        {
            InitializeComponent();
            CameraWindowHandler = this;

            Left = SystemParameters.WorkArea.Right - Width - 20;
            Top = SystemParameters.WorkArea.Top + SystemParameters.WorkArea.Height / 2;

            Loaded += (s, e) => Visibility = ViewModel.CService.ShowCameraIcon ? Visibility.Visible : Visibility.Collapsed;
            CameraButton.Click += CameraButton_Click;

            _foregroundChanged = ForegroundChanged;
            SetWinEventHook(EventSystemForeground, EventSystemForeground, IntPtr.Zero, _foregroundChanged, 0, 0, 0);
            ForegroundChanged(IntPtr.Zero, EventSystemForeground, GetForegroundWindow(), 0, 0, 0, 0);
        }

        private CameraViewModel ViewModel => (CameraViewModel)DataContext;

        /// <summary>
        /// Records each window the user activates, and the one in the foreground at start, but for this program's and
        /// the taskbar's, so that a capture from the camera or the tray takes the window the user worked in before.
        /// </summary>
        private void ForegroundChanged(IntPtr hook, uint eventType, IntPtr hwnd, int objectId, int childId, uint threadId, uint time)
        {
            GetWindowThreadProcessId(hwnd, out var processId);
            var className = new StringBuilder(256);
            GetClassName(hwnd, className, className.Capacity);

            if (processId != Environment.ProcessId && className.ToString() is not ("Shell_TrayWnd" or "Shell_SecondaryTrayWnd" or "NotifyIconOverflowWindow" or "TopLevelWindowForOverflowXamlIsland"))
            {
                CService.PreviousHandle = hwnd;
            }
        }

        private void CameraButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.CService.IsFromContextMenu = true;
            ViewModel.CaptureCommand.Execute(null);
        }
    }
}
