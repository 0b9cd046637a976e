using AbCommons.ViewModels;
using Schirmfoto.Interfaces;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Schirmfoto.ViewModel.ViewModels
{
    /// <summary>
    /// State of the editor's view: the controls MainView hands over, the capture shown, zoom text and selection.
    /// </summary>
    public class MainViewModel : BaseViewModel
    {
        private string _zoomValueBoxText = "100 %";

        public MainViewModel()
        {
            ToolsControlViewModel = new ToolsControlViewModel();
        }

        public Canvas DrawingCanvas { get; set; }

        public ScrollViewer ScreenshotViewer { get; set; }

        public System.Windows.Shapes.Rectangle CroppingRect { get; set; }

        public Image ScreenshotImage { get; set; }

        public Grid OverlayGrid { get; set; }

        public BitmapSource ScreenshotImageSource { get; set; }

        public ToolsControlViewModel ToolsControlViewModel { get; }

        public bool IsShapeCaptured { get; private set; }

        public IShape SelectedShape { get; private set; }

        public string ZoomValueBoxText
        {
            get => _zoomValueBoxText;
            set
            {
                _zoomValueBoxText = value;
                InvokePropertyChanged();
            }
        }
    }
}
