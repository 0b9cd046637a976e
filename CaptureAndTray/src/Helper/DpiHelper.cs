using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CaptureAndTray.Helper
{
    public static class DpiHelper
    {
        private const uint MonitorDefaultToNearest = 2;
        private const int EffectiveDpi = 0;

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromPoint(System.Drawing.Point point, uint flags);

        [DllImport("shcore.dll")]
        private static extern int GetDpiForMonitor(IntPtr monitor, int dpiType, out uint dpiX, out uint dpiY);

        /// <summary>
        /// The screen's DPI over 96: 1.0 at 96 DPI, 1.5 at 144; 1.0 where Windows does not tell it.
        /// </summary>
        public static float GetDpiScalingForMonitor(Screen screen)
        {
            // MonitorDefaultToNearest returns the closest monitor rather than null when the point
            // lies on none. The screen's top-left corner is always on the screen itself.
            var monitor = MonitorFromPoint(screen.Bounds.Location, MonitorDefaultToNearest);

            // Zero is S_OK. Only the horizontal DPI is used, so 120 DPI gives 1.25. Any failure
            // falls back to 1, which treats the screen as unscaled.
            return GetDpiForMonitor(monitor, EffectiveDpi, out var dpiX, out _) == 0 ? dpiX / 96f : 1f;
        }
    }
}
