using AbCommons.ViewModels;
using Microsoft.Win32;
using Schirmfoto.Helper;
using Schirmfoto.Interfaces;
using Schirmfoto.Model.Enums;
using Schirmfoto.View.Controls;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Rectangle = Schirmfoto.View.Controls.Rectangle;

namespace Schirmfoto.ViewModel.ViewModels
{
    /// <summary>
    /// State of the editor's view: the controls MainView hands over, the capture shown, zoom text and selection.
    /// The drawing canvas's mouse events draw with the selected tool, or with no tool select and move a shape.
    /// </summary>
    public class MainViewModel : BaseViewModel
    {
        private readonly EnumerationManager _enumerationManager = new EnumerationManager();
        private Canvas _drawingCanvas;
        private string _zoomValueBoxText = "100 %";
        private SelectionRectangle _selectionFrame;
        private Rectangle _drawnRectangle;
        private Point _startPoint;

        public MainViewModel()
        {
            ToolsControlViewModel = new ToolsControlViewModel(this);
        }

        public Canvas DrawingCanvas
        {
            get => _drawingCanvas;
            set
            {
                _drawingCanvas = value;
                // Preview events arrive before the shapes on the canvas handle the mouse, so
                // clicks on shapes still reach these handlers.
                _drawingCanvas.PreviewMouseLeftButtonDown += DrawingCanvas_MouseLeftButtonDown;
                _drawingCanvas.PreviewMouseMove += DrawingCanvas_MouseMove;
                _drawingCanvas.PreviewMouseLeftButtonUp += DrawingCanvas_MouseLeftButtonUp;
            }
        }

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

        public void DeleteSelectedShape()
        {
            if (SelectedShape is UIElement shape)
            {
                // The selection is cleared while the shape is still on the canvas, so its glow and
                // frame go with it.
                Select(null);
                DrawingCanvas.Children.Remove(shape);
                if (shape is EnumElement enumElement)
                {
                    // Enumeration elements were added to the manager when placed, so they are
                    // removed from it here too.
                    _enumerationManager.RemoveItem(enumElement);
                }
            }
        }

        /// <summary>
        /// Writes the canvas, the screenshot with the shapes on it, at the screenshot's size to the file chosen in the
        /// dialog, in the chosen format, which is kept as the output format.
        /// </summary>
        public void Save()
        {
            var dialog = new SaveFileDialog
            {
                Filter = string.Join("|", ImageFormatConverter.Extensions.Select(x => $"{x.TrimStart('*', '.').ToUpper()}|{x}")),
                FilterIndex = App.Settings.OutputFormat + 1
            };
            // Without a screenshot nothing is saved and the dialog is not shown.
            if (ScreenshotImageSource == null || dialog.ShowDialog() != true)
            {
                return;
            }

            App.Settings.OutputFormat = dialog.FilterIndex - 1;
            App.Settings.Save();
            // The selection frame and glow would otherwise be part of the saved image.
            Select(null);

            // The brush shows the canvas as its parent sees it, centred, zoomed and panned: its view box is the
            // screenshot's area in that space.
            var area = new Rect(0, 0, ScreenshotImageSource.Width, ScreenshotImageSource.Height);
            var viewbox = DrawingCanvas.TransformToAncestor((Visual)VisualTreeHelper.GetParent(DrawingCanvas)).TransformBounds(area);
            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                context.DrawRectangle(new VisualBrush(DrawingCanvas) { Viewbox = viewbox, ViewboxUnits = BrushMappingMode.Absolute }, null, area);
            }

            // The bitmap matches the screenshot's size whatever the current zoom: a 1920×1080
            // capture saves at 1920×1080.
            var bitmap = new RenderTargetBitmap((int)area.Width, (int)area.Height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            // The image goes through PNG, which keeps alpha, into a GDI+ bitmap so that the chosen
            // format can be written.
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using var stream = new MemoryStream();
            encoder.Save(stream);
            using var image = new System.Drawing.Bitmap(stream);
            image.Save(dialog.FileName, ImageFormatConverter.ConvertToImageFormat(App.Settings.OutputFormat));
        }

        private void DrawingCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Canvas coordinates. Used as the drag origin, the corner of a new rectangle, and the
            // place of text and enumeration elements.
            _startPoint = e.GetPosition(DrawingCanvas);
            switch (ToolsControlViewModel.SelectedTool)
            {
                case ToolType.None:
                    // OriginalSource is the innermost element hit, so FindShape walks up to the
                    // shape that contains it.
                    Select(FindShape(e.OriginalSource as DependencyObject));
                    IsShapeCaptured = SelectedShape != null;
                    break;
                case ToolType.Rectangle:
                    _drawnRectangle = new Rectangle(this, ToolsControlViewModel.CreatePen(), _startPoint);
                    DrawingCanvas.Children.Add(_drawnRectangle);
                    break;
                case ToolType.Text:
                    Place(new TextField(this, ToolsControlViewModel.CreatePen(), ToolsControlViewModel.TextSize));
                    break;
                case ToolType.Enumeration:
                    var enumElement = new EnumElement(ToolsControlViewModel.CreatePen());
                    Place(enumElement);
                    _enumerationManager.AddItem(enumElement);
                    break;
            }

            // The capture keeps moves and the release coming while the pointer is outside the
            // canvas. Text and enumeration elements are placed by the click alone and take no
            // capture.
            if (IsShapeCaptured || _drawnRectangle != null)
            {
                DrawingCanvas.CaptureMouse();
            }
        }

        private void DrawingCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            var point = e.GetPosition(DrawingCanvas);
            if (_drawnRectangle != null)
            {
                // Min and Abs keep the size positive when dragging up or left. For example, start
                // (50,50) and pointer (20,80) give X1 20, Y1 50 and a size of 30×30.
                _drawnRectangle.X1 = Math.Min(point.X, _startPoint.X);
                _drawnRectangle.Y1 = Math.Min(point.Y, _startPoint.Y);
                _drawnRectangle.RectWidth = Math.Abs(point.X - _startPoint.X);
                _drawnRectangle.RectHeight = Math.Abs(point.Y - _startPoint.Y);
            }
            else if (IsShapeCaptured)
            {
                // The shape and its frame move by the same step. The origin then moves on, so each
                // event adds only the motion since the last one.
                MoveBy((UIElement)SelectedShape, point - _startPoint);
                MoveBy(_selectionFrame, point - _startPoint);
                _startPoint = point;
            }
        }

        private void DrawingCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Mouse-up ends both drawing and moving, whatever the tool.
            _drawnRectangle = null;
            IsShapeCaptured = false;
            DrawingCanvas.ReleaseMouseCapture();
        }

        private void Place(UIElement element)
        {
            Canvas.SetLeft(element, _startPoint.X);
            Canvas.SetTop(element, _startPoint.Y);
            DrawingCanvas.Children.Add(element);
        }

        /// <summary>
        /// Clears the previous selection's glow and frame, and frames the new one.
        /// </summary>
        private void Select(IShape shape)
        {
            if (SelectedShape is UIElement selected)
            {
                selected.Effect = null;
                DrawingCanvas.Children.Remove(_selectionFrame);
            }

            SelectedShape = shape;
            if (shape is UIElement element)
            {
                // The frame lets the mouse through, so clicks reach the shapes beneath it.
                _selectionFrame = new SelectionRectangle(VisualTreeHelper.GetDescendantBounds(element), element) { IsHitTestVisible = false };
                DrawingCanvas.Children.Add(_selectionFrame);
            }
        }

        private static IShape FindShape(DependencyObject source)
        {
            // Stops at the first IShape. Reaching a non-visual or the top of the tree gives null,
            // so a click on empty canvas selects nothing.
            while (source is Visual && !(source is IShape))
            {
                source = VisualTreeHelper.GetParent(source);
            }

            return source as IShape;
        }

        private static void MoveBy(UIElement element, Vector offset)
        {
            var left = Canvas.GetLeft(element);
            var top = Canvas.GetTop(element);
            // An unset Canvas.Left or Canvas.Top is NaN and counts as 0 here.
            Canvas.SetLeft(element, (double.IsNaN(left) ? 0 : left) + offset.X);
            Canvas.SetTop(element, (double.IsNaN(top) ? 0 : top) + offset.Y);
        }
    }
}
