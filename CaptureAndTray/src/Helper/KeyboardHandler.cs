using CaptureAndTray.View.Windows;
using CaptureAndTray.ViewModel.ViewModels;
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace CaptureAndTray.Helper
{
    /// <summary>
    /// The Print key as a global hot key on the camera window: pressing it runs the default capture.
    /// </summary>
    public class KeyboardHandler : IDisposable
    {
        private const int HotKeyId = 0x5346;
        private const int WmHotKey = 0x0312;
        private const uint VkSnapshot = 0x2C;

        /// <summary>
        /// Whether the hot key is registered.
        /// </summary>
        public static bool _isRegistered;

        /// <summary>
        /// Static, so the static UnregisterHotKey works without an instance. A second handler
        /// overwrites the handle of the first.
        /// </summary>
        private static IntPtr _windowHandle;

        private readonly HwndSource _source;
        private readonly CameraViewModel _cameraViewModel;

        [DllImport("user32.dll")]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint modifiers, uint virtualKey);

        [DllImport("user32.dll")]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        public KeyboardHandler(Camera camera, CameraViewModel cameraViewModel)
        {
            _cameraViewModel = cameraViewModel;
            // EnsureHandle creates the window handle even if the camera window has not been shown
            // yet, so the hot key can be registered at once.
            _windowHandle = new WindowInteropHelper(camera).EnsureHandle();
            _source = HwndSource.FromHwnd(_windowHandle);
            _source.AddHook(HwndHook);
            // No modifiers, so Print alone triggers it. Registration fails if another program
            // already holds the key, and then no WM_HOTKEY ever arrives here.
            _isRegistered = RegisterHotKey(_windowHandle, HotKeyId, 0, VkSnapshot);
        }

        public static void UnregisterHotKey()
        {
            UnregisterHotKey(_windowHandle, HotKeyId);
        }

        public void Dispose()
        {
            _source.RemoveHook(HwndHook);
            UnregisterHotKey();
            _isRegistered = false;
        }

        private IntPtr HwndHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // WM_HOTKEY carries the registered id in wParam, so hot keys with other ids on the
            // same window are left to other hooks.
            if (msg == WmHotKey && wParam.ToInt32() == HotKeyId)
            {
                _cameraViewModel.CaptureCommand.Execute(null);
                handled = true;
            }

            return IntPtr.Zero;
        }
    }
}
