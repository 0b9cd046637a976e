/*
 * Lets the user drag a capture rectangle over a screen area while a magnifier window follows the
 * cursor. A press fixes the start in two forms: _customRect in physical screen pixels, which is
 * later handed to the capture command, and _drawnRect in window units, which OnRender draws as a
 * red dash-dot frame. Each move repositions and repaints the magnifier and hides the magnifiers of
 * other DrawingWindow instances. While the button is pressed, each move also grows both rectangles
 * and updates a size tip. Release closes every DrawingWindow and its magnifier, waits, then runs
 * CaptureAreaCommand on the CameraViewModel found in DataContext. Dispose closes only the
 * magnifier, so the error paths pair it with Close.
 */
using AbDefault;
using CaptureAndTray.Helper;
using CaptureAndTray.ViewModel.ViewModels;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Pen = System.Drawing.Pen;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace CaptureAndTray.View.Windows
{
    /// <summary>
    /// Interaktionslogik für DrawingWindow.xaml
    /// </summary>
    public partial class DrawingWindow : IDisposable
    {
        #region Constants

        /// <summary>
        /// Static, so all DrawingWindow instances share one lock. MouseMove uses TryEnter, so a
        /// move that finds the lock held skips the magnifier repaint instead of waiting.
        /// </summary>
        private static readonly object _loupelock = new object();
        /// <summary>
        /// Scaling of the monitor chosen in the constructor. MouseMove divides physical cursor
        /// coordinates by it to get the magnifier's Left and Top.
        /// </summary>
        private readonly float _windowScaling = 1;
        /// <summary>
        /// One 100x100 canvas is reused on every move, and each repaint draws the new zoomed area
        /// and crosshair over the old content.
        /// </summary>
        private readonly Bitmap _loupeImage = new Bitmap(100, 100);
        #endregion

        #region Variables

        /// <summary>
        /// Selection in physical screen pixels, taken from the Forms cursor position. This is the
        /// rectangle passed to CaptureAreaCommand.
        /// </summary>
        private Rect _customRect;
        /// <summary>
        /// The same selection in this window's coordinates, used only for drawing the frame in
        /// OnRender.
        /// </summary>
        private Rect _drawnRect;
        private bool _mousePressed;
        private Loupe _loupeWindow;
        private Point _cursorPosition;
        private Bitmap _desktopAreaImage;
        /// <summary>
        /// The whole 20x20 captured area is scaled into the 100x100 destination, a 5x zoom in which
        /// each screen pixel becomes a 5x5 block.
        /// </summary>
        private Rectangle _srcRect = new Rectangle(0, 0, 20, 20);
        private Rectangle _dstRect = new Rectangle(0, 0, 100, 100);
        /// <summary>
        /// Kept between moves. When no placement branch matches, such as the cursor exactly on the
        /// monitor's left or top edge, the previous position stays.
        /// </summary>
        private int _loupeLeft;
        private int _loupeTop;
        #endregion

        #region DllImports

        [DllImport("gdi32.dll")]
        private static extern bool BitBlt(
            IntPtr hdcDest, //Destination DC
            int nXDest,     //Destination X-coordinate
            int nYDest,     //Destination Y-coordinate
            int nWidth,     //Width
            int nHeight,    //Height
            IntPtr hdcSrc,  //Source DC
            int nXSrc,      //Source X-coordinate
            int nYSrc,      //Source Y-coordinate
            int dwRop       //Raster operation code
        );

        [DllImport("User32.dll")]
        public static extern IntPtr GetDC(IntPtr hwnd);

        [DllImport("User32.dll")]
        private static extern int ReleaseDC(IntPtr hwnd, IntPtr dc);
        #endregion

        /// <summary>
        /// Provides cancellation if user hits the ESCAPE key.
        /// </summary>
        public Action<Window> CancellationRequested = e => { };

        /// <summary>
        /// xstart, ystart, xwidth and ywidth set the window bounds, with ywidth as the height. scn
        /// indexes Screen.AllScreens, so an index outside it throws before the mouse handlers are
        /// attached.
        /// </summary>
        public DrawingWindow(int xstart, int ystart, int xwidth, int ywidth, int scn)
        {
            InitializeComponent();

            // The default no-op delegate in CancellationRequested lets Escape invoke it without a
            // null check. The window itself stays open unless a subscriber closes it.
            PreviewKeyDown += (s, e) =>
            {
                if (e.Key == System.Windows.Input.Key.Escape)
                {
                    CancellationRequested(this);
                }
            };

            _windowScaling = DpiHelper.GetDpiScalingForMonitor(System.Windows.Forms.Screen.AllScreens[scn]);
            Left = xstart;
            Top = ystart;
            Width = xwidth;
            Height = ywidth;
            DrawingGrid.MouseDown += DrawingGrid_MouseDown;
            DrawingGrid.MouseMove += DrawingGrid_MouseMove;
            DrawingGrid.MouseUp += DrawingGrid_MouseUp;
        }

        /// <summary>
        /// A double press closes the magnifier and the window without capturing. A single press
        /// starts a zero-size selection at the cursor and sets _mousePressed so that MouseMove
        /// grows it.
        /// </summary>
        private void DrawingGrid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (e.ClickCount > 1)
                {
                    Dispose();
                    Close();
                }
                else
                {
                    // Control.MousePosition is in physical screen pixels while GetPosition gives
                    // window units, so the two rectangles differ by the display scaling.
                    _customRect = new Rect(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y, 0, 0);
                    _drawnRect = new Rect(e.GetPosition(this).X, e.GetPosition(this).Y, 0, 0);
                    _mousePressed = true;
                    InvalidateVisual();
                }
            }
            catch (Exception)
            {
                Dispose();
                Close();
            }
        }

        /// <summary>
        /// Called from other instances' MouseMove so that only the window under the cursor shows
        /// its magnifier.
        /// </summary>
        public void HideLoupe()
        {
            if (_loupeWindow != null)
                _loupeWindow.Visibility = Visibility.Hidden;
        }

        public void ShowLoupe()
        {
            if (_loupeWindow != null)
                _loupeWindow.Visibility = Visibility.Visible;
        }

        private void DrawingGrid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                // Created on the first move, and created again after Dispose has closed and
                // cleared it.
                if (_loupeWindow == null)
                {
                    _loupeWindow = new Loupe();
                    _loupeWindow.Visibility = Visibility.Visible;
                    _loupeWindow.Width = 100;
                    _loupeWindow.Height = 100;
                }

                ShowLoupe();
                // Other windows whose title contains DrawingWindow lose their magnifier, and a
                // failure with one of them does not stop the loop.
                WindowCollection wc = System.Windows.Application.Current.Windows;
                for (int i = 0; i < wc.Count; i++)
                {
                    if (wc[i] != null && wc[i].Title.Contains("DrawingWindow") && wc[i] != this)
                    {
                        try
                        {
                            (wc[i] as DrawingWindow)?.HideLoupe();
                        }
                        catch (Exception)
                        {
                            //continue
                        }
                    }
                }

                // The monitor under the cursor supplies both the edge bounds and the scaling used
                // for the edge threshold, while _windowScaling converts the position.
                _cursorPosition = ImageTools.GetCursorPosition();
                var scn = System.Windows.Forms.Screen.FromPoint(_cursorPosition);
                float scaling = DpiHelper.GetDpiScalingForMonitor(scn);
                // System.Drawing.Point is a struct, so scaling this copy leaves _cursorPosition in
                // physical pixels for the capture below.
                Point scaledCursor = _cursorPosition;
                scaledCursor.X = (int)(scaledCursor.X / _windowScaling);
                scaledCursor.Y = (int)(scaledCursor.Y / _windowScaling);

                // Placement runs in order, so a later match wins: by default the loupe sits 10
                // pixels right of and below the cursor, and within 100 pixels times the monitor's
                // scaling of the right or bottom edge it moves to 110 pixels left or above, which
                // keeps the 100-pixel loupe on screen. For example, with scaling 1.5 and the
                // cursor at x=300, the loupe goes to 300/1.5+10 = 210.
                if (_cursorPosition.X < scn.Bounds.Width + scn.Bounds.X)
                {
                    if (_cursorPosition.X > scn.Bounds.X)
                    {
                        _loupeLeft = scaledCursor.X + 10;
                    }
                }
                if (_cursorPosition.X < scn.Bounds.Width + scn.Bounds.X)
                {
                    if (_cursorPosition.X > scn.Bounds.Width + scn.Bounds.X - 100 * scaling)
                    {
                        _loupeLeft = scaledCursor.X - 110;
                    }
                }
                if (_cursorPosition.Y < scn.Bounds.Height + scn.Bounds.Y)
                {
                    if (_cursorPosition.Y > scn.Bounds.Y)
                    {
                        _loupeTop = scaledCursor.Y + 10;
                    }
                }
                if (_cursorPosition.Y < scn.Bounds.Height + scn.Bounds.Y)
                {
                    if (_cursorPosition.Y > scn.Bounds.Height + scn.Bounds.Y - 100 * scaling)
                    {
                        _loupeTop = scaledCursor.Y - 110;
                    }
                }

                if (Monitor.TryEnter(_loupelock))
                {
                    try
                    {
                        _loupeWindow.Left = _loupeLeft;
                        _loupeWindow.Top = _loupeTop;
                        _desktopAreaImage?.Dispose();
                        // Captures the 20x20 screen area centred on the cursor. This puts the
                        // cursor at pixel (10,10), which lands at the crosshair centre (50,50)
                        // after the zoom.
                        _desktopAreaImage = ImageTools.CaptureRegion(new Rectangle(_cursorPosition.X - 10, _cursorPosition.Y - 10, 20, 20));
                        Graphics g = Graphics.FromImage(_loupeImage);
                        using var whitePen = new Pen(System.Drawing.Color.White, 1);
                        g.DrawImage(_desktopAreaImage, _dstRect, _srcRect, GraphicsUnit.Pixel);
                        // Draws the four arms of a crosshair, each a 2-pixel black bar inside a
                        // white outline, and each stopping short of the centre. The left arm's
                        // outline spans x 0 to 45 and the right arm starts at 55, leaving a
                        // 10-pixel gap around the centre at 50 so the zoomed pixel under the
                        // cursor stays visible.
                        g.DrawRectangle(whitePen, 0, _loupeImage.Height / 2 - 1, _loupeImage.Width / 2 - 5, 3);
                        g.FillRectangle(System.Drawing.Brushes.Black, 0, _loupeImage.Height / 2, _loupeImage.Width / 2 - 6, 2);
                        g.DrawRectangle(whitePen, _loupeImage.Width / 2 + 5, _loupeImage.Height / 2 - 1, _loupeImage.Width, 3);
                        g.FillRectangle(System.Drawing.Brushes.Black, _loupeImage.Width / 2 + 6, _loupeImage.Height / 2, _loupeImage.Width, 2);
                        g.DrawRectangle(whitePen, _loupeImage.Width / 2 - 1, 0, 3, _loupeImage.Height / 2 - 5);
                        g.FillRectangle(System.Drawing.Brushes.Black, _loupeImage.Width / 2, 0, 2, _loupeImage.Height / 2 - 6);
                        g.DrawRectangle(whitePen, _loupeImage.Width / 2 - 1, _loupeImage.Height / 2 + 5, 3, _loupeImage.Height);
                        g.FillRectangle(System.Drawing.Brushes.Black, _loupeImage.Width / 2, _loupeImage.Height / 2 + 6, 2, _loupeImage.Height);

                        if (_loupeImage != null)
                        {
                            // The square canvas is cut to a circle with transparent corners before
                            // it becomes the magnifier's image source.
                            using var circle = ImageTools.ClipToCircle(_loupeImage, System.Drawing.Color.Transparent);
                            var img = ImageTools.ImageSourceForImage(circle);
                            _loupeWindow.loupeImg.Source = img;
                            if (g != null)
                            {
                                try
                                {
                                    g.Dispose();
                                }
                                catch (Exception)
                                {
                                    //ignore
                                }
                                g = null;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        //ignore
                    }
                    finally
                    {
                        // Released in finally, so an exception inside the repaint cannot leave the
                        // lock held and block every later repaint.
                        Monitor.Exit(_loupelock);
                    }
                }

                if (_mousePressed)
                {

                    // Width and height in physical pixels from the start point. For a drag from
                    // (100,100) to (400,250) they are 300 and 150.
                    var w = System.Windows.Forms.Control.MousePosition.X - _customRect.Left;
                    var h = System.Windows.Forms.Control.MousePosition.Y - _customRect.Top;
                    // The selection only grows down and to the right of the start. Dragging above
                    // or left of it leaves both rectangles unchanged, while the tip below still
                    // shows the computed values.
                    if (w >= 0 && h >= 0)
                    {
                        InvalidateVisual();
                        var sw = e.GetPosition(this).X;
                        var sh = e.GetPosition(this).Y;
                        // The window-unit size is checked separately. Both rectangles update
                        // together only when both sizes are non-negative, so they keep describing
                        // the same area.
                        if (sw - _drawnRect.Left >= 0 && sh - _drawnRect.Top >= 0)
                        {
                            _customRect = new Rect(_customRect.Left, _customRect.Top, w, h);
                            _drawnRect = new Rect(_drawnRect.Left, _drawnRect.Top, sw - _drawnRect.Left, sh - _drawnRect.Top);
                        }
                    }

                    if (!FloatingTip.IsOpen)
                    {
                        FloatingTip.IsOpen = true;
                    }

                    // With the example above, the tip reads 300 x 150.
                    TipTextBlock.Text = w.ToString() + " x " + h.ToString();

                    // The tip follows the magnifier rather than the cursor: it sits 20 units right
                    // of the magnifier's left edge and 125 below its top, just under the
                    // 100-unit-tall magnifier.
                    FloatingTip.HorizontalOffset = _loupeLeft + 20;
                    FloatingTip.VerticalOffset = _loupeTop + 125;
                }
            }
            catch (Exception)
            {
                Dispose();
                Close();
            }
        }
        private void DrawingGrid_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // The loupe is closed and the tip hidden before capturing, and the pause after the
                // loop below gives the overlays time to leave the screen so they do not end up in
                // the capture.
                Dispose();
                // Every DrawingWindow, this one included, releases its magnifier and closes before
                // the capture runs.
                _mousePressed = false;
                FloatingTip.IsOpen = false;
                WindowCollection wc = System.Windows.Application.Current.Windows;
                for (int i = 0; i < wc.Count; i++)
                {
                    if (wc[i] != null && wc[i].Title.Contains("DrawingWindow"))
                    {
                        try
                        {
                            (wc[i] as DrawingWindow)?.Dispose();
                        }
                        catch (Exception)
                        {
                            //continue
                        }
                        wc[i].Close();
                    }
                }
                Thread.Sleep(500);

                // If DataContext is not a CameraViewModel or the command cannot run, the windows
                // are already closed and nothing is captured.
                CameraViewModel cameraViewModel = this.DataContext as CameraViewModel;
                if (cameraViewModel != null)
                {
                    if (cameraViewModel.CaptureAreaCommand.CanExecute(null))
                    {
                        cameraViewModel.PlayCaptureSound();
                        // The physical-pixel rectangle is passed here, not the window-unit one
                        // used for drawing.
                        cameraViewModel.CaptureAreaCommand.Execute(_customRect);
                    }
                }
            }
            catch (Exception ex)
            {
                AbstractApplication.Log?.Error("Could not execute command to capture drawed area", ex);
                Dispose();
                Close();
            }
        }
        /// <summary>
        /// Repainted on each InvalidateVisual from the mouse handlers. The transparent fill keeps
        /// the selected area visible through the frame.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            try
            {
                System.Windows.Media.Pen pen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Red, 2) { DashStyle = DashStyles.DashDot };
                drawingContext.DrawRectangle(System.Windows.Media.Brushes.Transparent, pen, _drawnRect);
            }
            catch (Exception ex)
            {
                AbstractApplication.Log?.Error("Could not draw the geometry", ex);
                Dispose();
                Close();
            }
        }

        /// <summary>
        /// Closes and clears only the magnifier, so calling it twice does nothing more. Closing the
        /// window itself is left to Close.
        /// </summary>
        public void Dispose()
        {
            _loupeWindow?.Close();
            _loupeWindow = null;
        }
    }
}
