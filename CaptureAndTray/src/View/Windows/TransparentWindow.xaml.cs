/*
 * Places a window over the screen rectangle given to the constructor and records which screen it
 * covers. Pressing Escape raises CancellationRequested with the window. While the mouse moves over
 * CaptureReactionButton, a floating tip opens and follows the pointer, and it closes when the
 * mouse leaves. The window cursor is loaded from a camera cursor file under the application's
 * Assets folder.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using AbCommons.Helper;
using AbDefault;
using Point = System.Windows.Point;

namespace CaptureAndTray.View.Windows
{
    public partial class TransparentWindow : Window
    {
        /// <summary>
        /// Starts as an empty delegate, so the Escape handler can invoke it without a null check.
        /// </summary>
        public Action<Window> CancellationRequested = (e) => { };

        public int screenNumber = 0;

        public TransparentWindow(string text, int xstart, int ystart, int xwidth, int ywidth, int scn)
        {
            InitializeComponent();
            PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    CancellationRequested.Invoke(this);
                }
            };
            Left = xstart;
            Top = ystart;
            Width = xwidth;
            Height = ywidth;
            screenNumber = scn;

            CaptureReactionButton.MouseMove += TransparentWindow_MouseMove;
            CaptureReactionButton.MouseLeave += TransparentWindow_MouseLeave;

            // If the cursor file is missing or unreadable, the Cursor constructor throws. The
            // error is logged, and the window keeps its default cursor.
            try
            {
                ((StackPanel)Resources["CursorCam"]).Cursor = new Cursor(System.IO.Path.Combine(ApplicationPathHelper.GetApplicationPath(), "Assets", "Cursors", "camera.cur"));
                Cursor = ((StackPanel)Resources["CursorCam"]).Cursor;
            }
            catch(Exception ex)
            {
                AbstractApplication.Log?.Error("Error when initializing cursor element", ex);
            }

        }


        private void TransparentWindow_MouseLeave(object sender, MouseEventArgs e)
        {
            FloatingTip.IsOpen = false;
        }

        private void TransparentWindow_MouseMove(object sender, MouseEventArgs e)
        {
            if (!FloatingTip.IsOpen) FloatingTip.IsOpen = true;
            var position = Mouse.GetPosition(this);

            // Offsets are taken from the pointer position relative to this window. For example, a
            // pointer at (100, 50) puts the tip at (130, 60), beside and below it.
            FloatingTip.HorizontalOffset = position.X + 30;
            FloatingTip.VerticalOffset = position.Y + 10;
        }

    }
}
