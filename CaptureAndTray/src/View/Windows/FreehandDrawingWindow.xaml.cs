/*
 * Lets the user draw a freehand outline and hands the enclosed shape to the view model for
 * capture. A press records the start point twice: in window units for the geometry and in physical
 * screen pixels for the capture. It also records the window's device-transform factors. Each move
 * while pressed appends the cursor position and rebuilds _geometry as one filled figure from the
 * start through all points, which OnRender strokes in red. Release closes every freehand window,
 * waits, freezes the geometry and passes it, with the start point and the factors, to
 * RenderShapedAreaCommand.
 */
using AbDefault;
using CaptureAndTray.ViewModel.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Media;

namespace CaptureAndTray.View.Windows
{
    public partial class FreehandDrawingWindow : Window
    {
        /// <summary>
        /// Read once after InitializeComponent. RenderGeometryOnImage reads DataContext again
        /// instead of using this field.
        /// </summary>
        private readonly CameraViewModel _cameraViewModel;

        /// <summary>
        /// Every position seen during the drag, in window units. The whole list is replayed into
        /// the geometry on each move.
        /// </summary>
        private List<Point> _points = new List<Point>();
        /// <summary>
        /// Each Open call replaces the previous content, so the geometry holds one figure built
        /// from the full point list.
        /// </summary>
        private StreamGeometry _geometry = new StreamGeometry();

        private Pen _myPen = new Pen(Brushes.Red, 4);

        /// <summary>
        /// Provides cancellation if user hits the ESCAPE key.
        /// </summary>
        public Action<Window> CancellationRequested = e => { };
        private int _screenNum;
        private Rect _customRect;
        private Rect _drawnRect;
        private bool _mousePressed;
        private Point _startPoint;
        private Point _absoluteStartPoint;
        private Point _endPoint;

        /// <summary>
        /// Set at the press from M11 and M22 of the device transform, which are ratios such as 1.25
        /// at 120 DPI. The value 96 stays only when no presentation source is found.
        /// </summary>
        private double _dpiX = 96;
        private double _dpiY = 96;
        private bool _geometryClosed;

        public FreehandDrawingWindow(string text, int xstart, int ystart, int xwidth, int ywidth, int scn)
        {
            InitializeComponent();
            _cameraViewModel = this.DataContext as CameraViewModel;

            PreviewKeyDown += (s, e) =>
            {
                if (e.Key == System.Windows.Input.Key.Escape)
                {
                    CancellationRequested(this);
                }
            };

            _myPen.DashStyle = DashStyles.Solid;
            // With even-odd filling, wherever the outline crosses itself, areas enclosed twice
            // count as outside the shape.
            _geometry.FillRule = FillRule.EvenOdd;

            Left = xstart;
            Top = ystart;
            Width = xwidth;
            Height = ywidth;
            _screenNum = scn;
            this.DrawingGrid.MouseDown += this.DrawingGrid_MouseDown;
            this.DrawingGrid.MouseMove += this.DrawingGrid_MouseMove;
            this.DrawingGrid.MouseUp += this.DrawingGrid_MouseUp;
        }

        private void DrawingGrid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                PresentationSource source = PresentationSource.FromVisual(this);

                if (source != null && source.CompositionTarget != null)
                {
                    _dpiX = source.CompositionTarget.TransformToDevice.M11;
                    _dpiY = source.CompositionTarget.TransformToDevice.M22;
                }

                // A double press closes this window without drawing or capturing.
                if (e.ClickCount > 1)
                {
                    Close();
                }
                else
                {
                    _mousePressed = true;
                    _startPoint = e.GetPosition(this);
                    // Physical screen pixels from Forms, unlike _startPoint, which is in window
                    // units. This is the start point the render command receives.
                    _absoluteStartPoint.X = System.Windows.Forms.Control.MousePosition.X;
                    _absoluteStartPoint.Y = System.Windows.Forms.Control.MousePosition.Y;
                    _customRect = new Rect(_startPoint.X, _startPoint.Y, 0, 0);
                    InvalidateVisual();
                }
            }
            catch (Exception ex)
            {
                AbstractApplication.Log?.Error("Could not initiate freehand geometry", ex);
                Close();
            }
        }

        private void DrawingGrid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                if (_mousePressed)
                {
                    _endPoint = e.GetPosition(this);
                    this.InvalidateVisual();
                    _points.Add(_endPoint);
                    using (StreamGeometryContext ctx = _geometry.Open())
                    {
                        // The figure is filled but left open. The fill still treats the last point
                        // as joined back to the start, so any path encloses an area.
                        ctx.BeginFigure(_startPoint, true, false);
                        if (_points.Count > 0)
                        {
                            // Straight segments through every collected point, so the outline
                            // follows the drawn path.
                            ctx.PolyLineTo(_points, true, true);
                        }
                    }
                    this.InvalidateVisual();

                    // Size relative to the start, shown in the tip. A drag from (50,40) to
                    // (170,100) gives width 120 and height 60. A drag up or to the left changes
                    // only the tip text.
                    var w = _endPoint.X - _startPoint.X;
                    var h = _endPoint.Y - _startPoint.Y;
                    if (w >= 0 && h >= 0)
                    {
                        InvalidateVisual();
                        _customRect = new Rect(_startPoint.X, _startPoint.Y, w, h);
                    }

                    if (!FloatingTip.IsOpen)
                    {
                        FloatingTip.IsOpen = true;
                    }

                    TipTextBlock.Text = "startX: " + _startPoint.X.ToString() + " startY: " + _startPoint.Y.ToString() + " Width: " + w.ToString() + " Height: " + h.ToString();
                    Point mousePos = System.Windows.Input.Mouse.GetPosition(this);

                    // The tip sits 30 units right of the cursor and 10 below it.
                    FloatingTip.HorizontalOffset = mousePos.X + 30;
                    FloatingTip.VerticalOffset = mousePos.Y + 10;
                }
            }
            catch (Exception ex)
            {
                AbstractApplication.Log?.Error("Could not draw freehand geometry", ex);
                Close();
            }
        }
        private void DrawingGrid_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                _mousePressed = false;
                _geometryClosed = true;
                FloatingTip.IsOpen = false;
                // All freehand overlays are closed first, and the pause gives them time to leave
                // the screen, which keeps them out of the capture that is rendered next.
                CloseAllWindowInstances();
                Thread.Sleep(300);

                if (!_geometryClosed)
                {
                    if (System.Windows.MessageBox.Show(AbstractApplication.Language.GetTranslation("Schirmfoto.GeometryNotClosed"),
                                                                AbstractApplication.Language.GetTranslation("Schirmfoto.GeometryNotClosedHint")) == MessageBoxResult.OK)
                    {
                        CloseAllWindowInstances();

                        // Unhide camera
                        if (_cameraViewModel.CService.ShowCameraIcon && _cameraViewModel.CService.CameraInstance != null)
                            _cameraViewModel.CService.CameraInstance.Visibility = Visibility.Visible;
                        _cameraViewModel.CService.IsHiddenToDraw = false;
                    }
                }
                else
                {
                    _mousePressed = false;
                    _geometryClosed = true;
                    // The final area is the bounding box of the geometry, so it covers drags in
                    // any direction.
                    _customRect = _geometry.Bounds;
                    CloseAllWindowInstances();

                    RenderGeometryOnImage();
                }
            }
            catch (Exception ex)
            {
                AbstractApplication.Log?.Error("Could not finish drawing freehand geometry", ex);
                Close();
            }
        }

        private void RenderGeometryOnImage()
        {
            var cameraViewModel = this.DataContext as CameraViewModel;
            if (cameraViewModel != null)
            {
                cameraViewModel.PlayCaptureSound();
                // Freezing makes the geometry read-only so it can be handed on to the command.
                // After this it can no longer be reopened.
                _geometry.Freeze();

                // The command receives these four values by position in this order: geometry,
                // absolute start, then the X and Y factors.
                List<object> transViewObjects = new List<object>();
                transViewObjects.Add(_geometry);
                transViewObjects.Add(_absoluteStartPoint);
                transViewObjects.Add(_dpiX);
                transViewObjects.Add(_dpiY);

                cameraViewModel.RenderShapedAreaCommand.Execute(transViewObjects);
            }
        }

        /// <summary>
        /// Closes every window whose title contains FreehandDrawingWindow, this one included.
        /// </summary>
        private void CloseAllWindowInstances()
        {
            WindowCollection wc = System.Windows.Application.Current.Windows;
            for (int i = 0; i < wc.Count; i++)
            {
                if (wc[i] != null && wc[i].Title.Contains("FreehandDrawingWindow"))
                {
                    wc[i].Close();
                }
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            try
            {
                // The transparent fill keeps the drawn shape see-through, so only the red outline
                // covers the screen.
                drawingContext.DrawGeometry(Brushes.Transparent, _myPen, _geometry);
            }
            catch (Exception)
            {
                Close();
            }
        }
    }
}
