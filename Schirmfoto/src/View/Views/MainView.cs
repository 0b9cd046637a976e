/*
 * Hands the view's named drawing and image controls to the MainViewModel found in DataContext,
 * then loads a screenshot to edit. The image comes either from a file path in the settings or from
 * the clipboard. The source is consumed after loading so it is not picked up again. When nothing
 * loads, the intro control is shown in place of the zoom border.
 */
using AbLanguage;
using Schirmfoto.View.Dialogs;
using Schirmfoto.ViewModel.ViewModels;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Schirmfoto.View.Controls;
using System.Drawing;
using System.Windows.Shapes;
using AbCommons.Helper;
using AbDefault;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace Schirmfoto.View.Views
{
    /// <summary>
    ///     Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : UserControl
    {
        private readonly MainViewModel _vm;

        public MainView()
        {
            try {
                InitializeComponent();
                Handle = this;
                // If DataContext is not a MainViewModel, _vm stays null; the load below then
                // throws inside its try, is logged, and returns false, so the intro is shown.
                _vm = DataContext as MainViewModel;
                if (_vm != null) {
                    _vm.DrawingCanvas       = DrawingCanvas;
                    _vm.ScreenshotViewer    = ScreenshotViewer;
                    _vm.CroppingRect        = CroppingRectangle;
                    _vm.ScreenshotImage     = ScreenshotImage;
                    _vm.OverlayGrid         = OverlayGrid;
                }
            }
            catch (Exception e) {
                // Construction continues after a logged failure, so the code below still touches
                // the named controls.
                AbstractApplication.Log?.Error("this exception was captured during creating main window", e);
            }

            // load Screenshot by webscreenshot or from clipboard
            if (!SetImageControlSource()) {
                IntroControl.Visibility = Visibility.Visible;
                ZoomBorder.Visibility = Visibility.Hidden;
            }
            else {
                IntroControl.Visibility = Visibility.Hidden;
                ZoomBorder.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Holds the most recently constructed MainView.
        /// </summary>
        public static MainView Handle { get; set; }
        /// <summary>
        /// A static initializer, so it records when the type is first used, not when each view is
        /// built.
        /// </summary>
        public static DateTime _startupTime = DateTime.Now;


        private bool SetImageControlSource()
        {
            try {
                var file = App.Settings?.WebscreenshotPath;

                // A saved file path takes precedence over clipboard content.
                if (file != null && File.Exists(file)) {
                    _vm.ScreenshotImageSource = new BitmapImage(new Uri(file));
                    ScreenshotImage.Source = _vm.ScreenshotImageSource;
                    // BitmapSource Width and Height are in device-independent units, so a
                    // 1920-pixel image at 96 DPI gives 1920; the canvas gets the same size so
                    // drawing coordinates line up with the image.
                    ScreenshotImage.Width = _vm.ScreenshotImageSource.Width;
                    ScreenshotImage.Height = _vm.ScreenshotImageSource.Height;
                    DrawingCanvas.Width = _vm.ScreenshotImageSource.Width;
                    DrawingCanvas.Height = _vm.ScreenshotImageSource.Height;
                    // Cleared so that the next construction does not reload the same file.
                    App.Settings.WebscreenshotPath = null;
                }
                else if (Clipboard.ContainsImage()) {
                    BitmapSource image = Clipboard.GetImage();
                    ScreenshotImage.Source = image;
                    _vm.ScreenshotImageSource = image;
                    ScreenshotImage.Width = _vm.ScreenshotImageSource.Width;
                    ScreenshotImage.Height = _vm.ScreenshotImageSource.Height;
                    DrawingCanvas.Width = _vm.ScreenshotImageSource.Width;
                    DrawingCanvas.Height = _vm.ScreenshotImageSource.Height;

                    // Cleared after the copy so that the same clipboard image is not loaded twice.
                    Clipboard.Clear();
                }
                else {
                    return false;
                }

                // Blocks the calling thread for half a second after either successful load.
                Thread.Sleep(500);

            }
            catch (ExternalException ex) {
                // Clipboard access raises ExternalException when another process holds the
                // clipboard, and ThreadStateException when the calling thread is not STA.
                AbstractApplication.Log?.Error("Clipboard used by another process", ex);
            }
            catch (ThreadStateException tex) {
                AbstractApplication.Log?.Error("Current thread isn't stathread", tex);
            }
            catch (ArgumentNullException aex) {
                AbstractApplication.Log?.Error("Image is null", aex);
            }
            catch (Exception ex) {
                AbstractApplication.Log?.Error("An error was occured during transferring the clipboard content", ex);
            }

            // Loaded only when the view model holds the image; a failure above leaves it unset.
            return _vm?.ScreenshotImageSource != null;
        }
    }
}
