using AbCommons.Commands;
using AbCommons.Helper;
using AbCommons.ViewModels;
using AbLog.Commons.Interfaces;
using CaptureAndTray.Helper;
using CaptureAndTray.Services;
using CaptureAndTray.View.Windows;
using Schirmfoto.Commons.Model;
using Schirmfoto.Commons.Model.Enums;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Media;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Rectangle = System.Drawing.Rectangle;

namespace CaptureAndTray.ViewModel.ViewModels
{
    /// <summary>
    /// The captures. Each one ends the same way: the image goes to the clipboard and the editor beside this program
    /// starts and opens it. Area captures first show an overlay on every display, with the camera icon hidden.
    /// </summary>
    public class CameraViewModel : BaseViewModel
    {
        private const int DwmwaExtendedFrameBounds = 9;

        private readonly IAbLog _log;
        private readonly AppSettings _appSettings;
        private readonly List<Window> _overlays = new List<Window>();
        private readonly SoundPlayer _captureSound = new SoundPlayer(Path.Combine(ApplicationPathHelper.GetApplicationPath(), "Assets", "Sounds", "camera.wav"));

        [StructLayout(LayoutKind.Sequential)]
        private struct NativeRect
        {
            public int Left, Top, Right, Bottom;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("dwmapi.dll")]
        private static extern int DwmGetWindowAttribute(IntPtr hwnd, int attribute, out NativeRect value, int size);

        public CameraViewModel(IAbLog log, AppSettings appSettings, CService cService)
        {
            _log = log;
            _appSettings = appSettings;
            CService = cService;

            // The default command is looked up on every press, so a changed DefaultAction applies
            // at the next capture.
            CaptureCommand = new RelayCommand(_ => DefaultCaptureCommand.Execute(null));
            CaptureCurrentWindowCommand = new RelayCommand(_ => Run(CaptureCurrentWindow));
            // The virtual screen is the rectangle around all displays, so gaps between displays of
            // different sizes are captured too.
            CaptureWholeScreenCommand = new RelayCommand(_ => Run(() => CaptureAndHandOff(SystemInformation.VirtualScreen)));
            CaptureSpecificMonitorCommand = new RelayCommand(_ => ShowOverlays((x, y, width, height, screen) =>
            {
                var window = new TransparentWindow(string.Empty, x, y, width, height, screen) { CancellationRequested = CloseOverlays };
                window.CaptureReactionButton.Click += (s, e) =>
                {
                    // All overlays close before the capture runs, so none of them appears in the
                    // image.
                    CloseOverlays(window);
                    Run(() => CaptureAndHandOff(Screen.AllScreens[screen].Bounds));
                };
                return window;
            }));
            CaptureCustomizedAreaCommand = new RelayCommand(_ => ShowOverlays((x, y, width, height, screen) =>
                new DrawingWindow(x, y, width, height, screen) { CancellationRequested = CloseOverlays }));
            CaptureFreehandAreaCommand = new RelayCommand(_ => ShowOverlays((x, y, width, height, screen) =>
                new FreehandDrawingWindow(string.Empty, x, y, width, height, screen) { CancellationRequested = CloseOverlays }));
            // The casts run inside Run, so a parameter of the wrong type is only logged. Area and
            // shaped captures play no sound, unlike the window, whole screen and display captures.
            CaptureAreaCommand = new RelayCommand(area => Run(() => CaptureArea((Rect)area)));
            RenderShapedAreaCommand = new RelayCommand(items => Run(() => RenderShapedArea((List<object>)items)));
        }

        public CService CService { get; }

        public ICommand CaptureCommand { get; }

        public ICommand CaptureCurrentWindowCommand { get; }

        public ICommand CaptureWholeScreenCommand { get; }

        public ICommand CaptureSpecificMonitorCommand { get; }

        public ICommand CaptureCustomizedAreaCommand { get; }

        public ICommand CaptureFreehandAreaCommand { get; }

        public ICommand CaptureAreaCommand { get; }

        public ICommand RenderShapedAreaCommand { get; }

        /// <summary>
        /// Any other value, including an unknown one, captures the current window.
        /// </summary>
        private ICommand DefaultCaptureCommand => _appSettings.DefaultAction switch
        {
            DefaultCaptureAction.AllDisplays => CaptureWholeScreenCommand,
            DefaultCaptureAction.SpecificDisplay => CaptureSpecificMonitorCommand,
            DefaultCaptureAction.CustomArea => CaptureCustomizedAreaCommand,
            DefaultCaptureAction.FreehandArea => CaptureFreehandAreaCommand,
            _ => CaptureCurrentWindowCommand
        };

        public void PlayCaptureSound()
        {
            if (_appSettings.PlayCameraSoundEnabled)
            {
                _captureSound.Play();
            }
        }

        /// <summary>
        /// The window the user worked in when the request came from the tray menu, the tray icon or the camera icon;
        /// else the active one.
        /// </summary>
        private void CaptureCurrentWindow()
        {
            // The flag is cleared at once, so the next capture from the hot key takes the
            // foreground window again.
            var handle = CService.IsFromContextMenu ? CService.PreviousHandle : GetForegroundWindow();
            CService.IsFromContextMenu = false;
            // The extended frame bounds are the visible frame in physical pixels, without the
            // invisible resize borders of the window rectangle.
            DwmGetWindowAttribute(handle, DwmwaExtendedFrameBounds, out var bounds, Marshal.SizeOf<NativeRect>());
            CaptureAndHandOff(Rectangle.FromLTRB(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom));
        }

        /// <summary>
        /// The area drawn in a DrawingWindow, in screen pixels.
        /// </summary>
        private void CaptureArea(Rect area)
        {
            // Fractions are cut off: X 10.7 becomes 10.
            HandOff(new Rectangle((int)area.X, (int)area.Y, (int)area.Width, (int)area.Height));
        }

        /// <summary>
        /// Keeps only the pixels inside the geometry drawn in a FreehandDrawingWindow. The items are the geometry in
        /// window units, the screen pixel where it starts, and the window's device pixels per unit across and down.
        /// </summary>
        private void RenderShapedArea(List<object> items)
        {
            // The clone lets the transform be set without changing the drawing window's geometry,
            // and it works even if that geometry is frozen.
            var geometry = ((Geometry)items[0]).Clone();
            // Only the first figure's start is matched to the screen point.
            var start = PathGeometry.CreateFromGeometry(geometry).Figures[0].StartPoint;
            var screenStart = (Point)items[1];
            var dpiX = (double)items[2];
            var dpiY = (double)items[3];
            // Scales window units to pixels and shifts the start onto screenStart. For example,
            // with start (10,20), scale 1.5 and screenStart (1015,30), the offset is (1000,0) and
            // the start maps to (1015,30).
            geometry.Transform = new MatrixTransform(dpiX, 0, 0, dpiY, screenStart.X - start.X * dpiX, screenStart.Y - start.Y * dpiY);

            var bounds = geometry.Bounds;
            // The origin is cut down and the size rounded up. A width of 10.4 becomes 11.
            var region = new Rectangle((int)bounds.X, (int)bounds.Y, (int)Math.Ceiling(bounds.Width), (int)Math.Ceiling(bounds.Height));
            using var capture = ImageTools.CaptureRegion(region);

            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                // The clip is pushed after the translation, so both the clip and the image
                // rectangle are in screen pixels and land at bitmap origin 0,0.
                context.PushTransform(new TranslateTransform(-region.X, -region.Y));
                context.PushClip(geometry);
                context.DrawImage(ImageTools.ImageSourceForImage(capture), new Rect(region.X, region.Y, region.Width, region.Height));
            }

            // At 96 DPI one unit is one pixel. Pixels outside the clip stay transparent.
            var shapedArea = new RenderTargetBitmap(region.Width, region.Height, 96, 96, PixelFormats.Pbgra32);
            shapedArea.Render(visual);
            HandOff(shapedArea);
        }

        private void CaptureAndHandOff(Rectangle region)
        {
            PlayCaptureSound();
            HandOff(region);
        }

        private void HandOff(Rectangle region)
        {
            using var capture = ImageTools.CaptureRegion(region);
            HandOff(ImageTools.ImageSourceForImage(capture));
        }

        private void HandOff(BitmapSource image)
        {
            // The image is on the clipboard before the editor starts, which is where the editor
            // opens it from.
            System.Windows.Clipboard.SetImage(image);
            Process.Start(Path.Combine(ApplicationPathHelper.GetApplicationPath(), "Schirmfoto.exe"));
        }

        /// <summary>
        /// Failures are logged and swallowed, so a failed capture leaves the hot key and the
        /// overlays usable. With no log the error is lost.
        /// </summary>
        private void Run(Action capture)
        {
            try
            {
                capture();
            }
            catch (Exception ex)
            {
                _log?.Error("Capture failed", ex);
            }
        }

        /// <summary>
        /// One overlay over each display, given its bounds in window units and its index in Screen.AllScreens.
        /// </summary>
        private void ShowOverlays(Func<int, int, int, int, int, Window> createOverlay)
        {
            // The camera icon is hidden so it cannot show up in an area capture.
            CService.IsHiddenToDraw = true;
            CService.CameraInstance.Visibility = Visibility.Hidden;

            var screens = Screen.AllScreens;
            for (var i = 0; i < screens.Length; i++)
            {
                var scaling = DpiHelper.GetDpiScalingForMonitor(screens[i]);
                var bounds = screens[i].Bounds;
                // Overlay bounds are in window units. For example, a 1920-pixel-wide display at
                // 1.5 gives 1280.
                var overlay = createOverlay((int)(bounds.X / scaling), (int)(bounds.Y / scaling), (int)(bounds.Width / scaling), (int)(bounds.Height / scaling), i);
                overlay.DataContext = this;
                // Overlay_Closed removes each overlay from the list and restores the camera after
                // the last one.
                overlay.Closed += Overlay_Closed;
                _overlays.Add(overlay);
                overlay.Show();
            }
        }

        /// <summary>
        /// Escape on any overlay closes all of them, with the loupe of an area overlay.
        /// </summary>
        private void CloseOverlays(Window sender)
        {
            // ToList copies the list because closing an overlay removes it from _overlays during
            // the loop.
            foreach (var overlay in _overlays.ToList())
            {
                (overlay as IDisposable)?.Dispose();
                overlay.Close();
            }
        }

        /// <summary>
        /// The camera comes back once the last overlay is closed, after the capture that closed it.
        /// </summary>
        private void Overlay_Closed(object sender, EventArgs e)
        {
            _overlays.Remove((Window)sender);
            if (_overlays.Count == 0)
            {
                // BeginInvoke defers the restore until the current dispatcher work, such as the
                // capture, has run. IsHiddenToDraw is cleared even when the icon stays hidden.
                CService.CameraInstance.Dispatcher.BeginInvoke(() =>
                {
                    if (CService.ShowCameraIcon)
                    {
                        CService.CameraInstance.Visibility = Visibility.Visible;
                    }

                    CService.IsHiddenToDraw = false;
                });
            }
        }
    }
}
