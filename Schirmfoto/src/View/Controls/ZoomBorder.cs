/*
 * Adds zoom and pan to a single child by giving it a scale transform followed by a translate
 * transform. The handlers cast the child to a Canvas. Ctrl plus the mouse wheel zooms around the
 * pointer and updates the view model's zoom percent text, a left drag pans, and a right click
 * resets both. All of these do nothing while a drawing tool is selected. Wheel and drag are also
 * skipped while the view model reports a captured shape.
 */
using Schirmfoto.ViewModel.ViewModels;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Schirmfoto.View.Controls
{
    public class ZoomBorder : Border
    {
        private UIElement _child = null;
        /// <summary>
        /// _origin holds the translate offset and _start the pointer position in border coordinates
        /// at the start of a drag. MouseMove pans by the distance from _start.
        /// </summary>
        private Point _origin;
        private Point _start;

        /// <summary>
        /// This is taken from DataContext when a child is initialized. Every handler reads it, so
        /// DataContext must already be set by then.
        /// </summary>
        private MainViewModel _mainViewModel;

        /// <summary>
        /// Initialize runs only for a new, non-null child, so setting the same child again keeps
        /// its current zoom and pan.
        /// </summary>
        public override UIElement Child { get { return base.Child; } set { if (value != null && value != this.Child) this.Initialize(value); base.Child = value; } }

        public void Initialize(UIElement element)
        {
            this._child = element;
            if (_child != null)
            {

                // Scale comes before translate in the group, so a child point p lands at p * scale
                // + translate. The wheel math below relies on this order.
                var group = new TransformGroup();
                var scale = new ScaleTransform();
                group.Children.Add(scale);
                var translate = new TranslateTransform();
                group.Children.Add(translate);
                _child.RenderTransform = group;

                // Origin (0, 0) anchors scaling at the child's top-left corner, as that formula
                // assumes.
                _child.RenderTransformOrigin = new Point(0.0, 0.0);
                // The handlers sit on this border, not on the child, so a handler left from an
                // earlier child is removed first and each event is handled once.
                this.MouseWheel -= Child_MouseWheel;
                this.MouseWheel += Child_MouseWheel;
                this.MouseLeftButtonDown -= Child_MouseLeftButtonDown;
                this.MouseLeftButtonDown += Child_MouseLeftButtonDown;
                this.MouseLeftButtonUp -= Child_MouseLeftButtonUp;
                this.MouseLeftButtonUp += Child_MouseLeftButtonUp;
                this.MouseMove -= Child_MouseMove;
                this.MouseMove += Child_MouseMove;
                this.PreviewMouseRightButtonDown -= Child_PreviewMouseRightButtonDown;
                this.PreviewMouseRightButtonDown += Child_PreviewMouseRightButtonDown;
                _mainViewModel = this.DataContext as MainViewModel;

            }
        }

        public void Reset()
        {
            if (_child != null)
            {
                if (!_mainViewModel.ToolsControlViewModel.IsToolSelected)
                {
                    // reset zoom
                    var st = GetScaleTransform(_child);
                    st.ScaleX = 1.0;
                    st.ScaleY = 1.0;

                    // reset pan
                    var tt = GetTranslateTransform(_child);
                    tt.X = 0.0;
                    tt.Y = 0.0;
                }
            }
        }

        private TranslateTransform GetTranslateTransform(UIElement element)
        {
            // Both getters depend on the TransformGroup built in Initialize, and First throws if
            // the matching transform is absent.
            return (TranslateTransform)((TransformGroup)element.RenderTransform).Children.First(tr => tr is TranslateTransform);
        }

        private ScaleTransform GetScaleTransform(UIElement element)
        {
            return (ScaleTransform)((TransformGroup)element.RenderTransform).Children.First(tr => tr is ScaleTransform);
        }

        private void Child_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (_child != null)
            {

                if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control)
                {

                    if (!_mainViewModel.ToolsControlViewModel.IsToolSelected && !_mainViewModel.IsShapeCaptured)
                    {
                        Canvas rootCanvas = (Canvas)_child;
                        rootCanvas.Cursor = System.Windows.Input.Cursors.SizeAll;
                        var st = GetScaleTransform(_child);
                        var tt = GetTranslateTransform(_child);
                        // Each wheel notch steps the scale by 0.1. Zooming out stops once either
                        // axis is below 0.4, so the smallest scale reached is about 0.3.
                        double zoom = (e.Delta > 0) ? .1 : -.1;

                        if (e.Delta <= 0)
                        {
                            if (st.ScaleX < .4 || st.ScaleY < .4)
                                return;
                        }
                        var relative = e.GetPosition(this._child);
                        var absoluteX = relative.X * st.ScaleX + tt.X;
                        var absoluteY = relative.Y * st.ScaleY + tt.Y;

                        st.ScaleX += zoom;
                        st.ScaleY += zoom;

                        // The child point under the pointer is mapped to border space before the
                        // scale changes, and the translate is then solved so that point maps to
                        // the same place again. Example: pointer at child (100, 50), scale 1 and
                        // offset 0 give (100, 50). At scale 1.1 the offset becomes (100 − 110, 50
                        // − 55) = (−10, −5).
                        tt.X = absoluteX - relative.X * st.ScaleX;
                        tt.Y = absoluteY - relative.Y * st.ScaleY;

                        if (this.DataContext is MainViewModel viewModel)
                        {
                            // The text is parsed after trimming '%', so "100 %" gives 100 and one
                            // step in writes "110 %". Text that does not parse counts as 0.
                            short.TryParse(viewModel.ZoomValueBoxText.Trim('%'), out short oldPer);
                            int newPer = (e.Delta > 0) ? oldPer + 10 : oldPer - 10;
                            viewModel.ZoomValueBoxText = $"{newPer} %";
                            Thread.Sleep(200);
                            rootCanvas.Cursor = System.Windows.Input.Cursors.Arrow;
                        }
                    }
                }
            }
        }

        private void Child_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this._child != null)
            {
                if (!_mainViewModel.ToolsControlViewModel.IsToolSelected && !_mainViewModel.IsShapeCaptured)
                {
                    var tt = GetTranslateTransform(_child);
                    _start = e.GetPosition(this);
                    _origin = new Point(tt.X, tt.Y);
                    this.Cursor = System.Windows.Input.Cursors.Hand;
                    // Capture on the child keeps mouse moves routed through it to this border even
                    // outside its bounds, until button-up releases the capture.
                    _child.CaptureMouse();
                }
            }
        }

        private void Child_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this._child != null)
            {
                if (!_mainViewModel.ToolsControlViewModel.IsToolSelected && !_mainViewModel.IsShapeCaptured)
                {
                    Canvas rootCanvas = (Canvas)_child;
                    rootCanvas.Cursor = System.Windows.Input.Cursors.Arrow;
                    _child.ReleaseMouseCapture();
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                }
            }
        }

        private void Child_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The preview event reaches this border before the child, so the reset happens even if
            // the canvas handles the right click itself.
            this.Reset();
        }

        private void Child_MouseMove(object sender, MouseEventArgs e)
        {
            if (this._child != null)
            {
                if (!_mainViewModel.ToolsControlViewModel.IsToolSelected && !_mainViewModel.IsShapeCaptured)
                {
                    if (_child.IsMouseCaptured)
                    {
                        Canvas rootCanvas = (Canvas)_child;
                        rootCanvas.Cursor = System.Windows.Input.Cursors.Hand;
                        var tt = GetTranslateTransform(_child);
                        // Panning follows the pointer. With _start at (200, 100), _origin at (0,
                        // 0) and the pointer now at (230, 90), v is (−30, 10) and the offset
                        // becomes (30, −10).
                        Vector v = _start - e.GetPosition(this);
                        tt.X = _origin.X - v.X;
                        tt.Y = _origin.Y - v.Y;
                    }
                }
            }
        }
    }
}
