/*
 * Draws an axis-aligned rectangle whose geometry comes from four dependency properties: a top-left
 * corner (X1, Y1), a width and a height. The constructor takes the stroke brush, thickness and
 * dash pattern from a pen and starts the rectangle at zero size on the given point. Later code
 * grows it by setting RectWidth and RectHeight. Any change to these properties triggers layout and
 * rendering, which read DefiningGeometry again. Hover handlers check the shared MainViewModel and
 * show a glow only when no drawing tool is active and the shape is not the selected one.
 */
using Schirmfoto.Interfaces;
using Schirmfoto.ViewModel.ViewModels;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Schirmfoto.View.Controls
{
    public class Rectangle : System.Windows.Shapes.Shape, IShape
    {

        /// <summary>
        /// Shared view model, read on hover to check the active tool and the current selection.
        /// </summary>
        private readonly MainViewModel _mainViewModel;

        public Rectangle(MainViewModel mainViewModel, Pen pen, Point point)
        {

            _mainViewModel = mainViewModel;

            this.Stroke = pen.Brush;
            this.StrokeThickness = pen.Thickness;
            this.StrokeDashArray = pen.DashStyle.Dashes;
            X1 = point.X;
            Y1 = point.Y;
            RectWidth = 0;
            RectHeight = 0;
            MouseEnter += Rectangle_MouseEnter;
            MouseLeave += Rectangle_MouseLeave;
        }

        /// <summary>
        /// Each instance owns its own effect. Every mouse enter overwrites its color with the
        /// inverse of the stroke color before the effect is shown.
        /// </summary>
        private DropShadowEffect _glowEffect = new DropShadowEffect()
        {
            Color = Colors.Yellow,
            Direction = 320,
            ShadowDepth = 1,
            Opacity = .5

        };

        private void Rectangle_MouseEnter(object sender, MouseEventArgs e)
        {
            // The cast requires Stroke to be a SolidColorBrush, and any other brush type throws
            // here.
            SolidColorBrush brush = (SolidColorBrush)Stroke;
            // Each RGB channel is flipped and alpha is kept, so a red stroke (255, 0, 0) glows
            // cyan (0, 255, 255).
            Color inverseColor = System.Windows.Media.Color.FromArgb(brush.Color.A, (byte)(255 - brush.Color.R), (byte)(255 - brush.Color.G), (byte)(255 - brush.Color.B));
            _glowEffect.Color = inverseColor;

            // The glow appears only while no tool is active, and it never replaces the effect of
            // the currently selected shape.
            if (!_mainViewModel.ToolsControlViewModel.IsToolSelected && !this.Equals(_mainViewModel.SelectedShape))
            {
                this.Effect = _glowEffect;
            }
        }
        private void Rectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            // This is the same test as on enter, so the selected shape's effect stays in place
            // when the pointer leaves.
            if (!_mainViewModel.ToolsControlViewModel.IsToolSelected && !this.Equals(_mainViewModel.SelectedShape))
            {

                this.Effect = null;

            }
        }

        /// <summary>
        /// LengthConverter lets XAML give these values as length strings with units as well as
        /// plain numbers.
        /// </summary>
        [TypeConverter(typeof(LengthConverter))]
        public double X1
        {
            get { return (double)GetValue(X1Property); }
            set { SetValue(X1Property, value); }
        }

        [TypeConverter(typeof(LengthConverter))]
        public double Y1
        {
            get { return (double)GetValue(Y1Property); }
            set { SetValue(Y1Property, value); }
        }

        /// <summary>
        /// AffectsMeasure and AffectsRender make every change re-run layout and redraw, which
        /// rebuilds the geometry from the current values.
        /// </summary>
        public static readonly DependencyProperty X1Property =
            DependencyProperty.Register("X1", typeof(double),
            typeof(Rectangle),
            new FrameworkPropertyMetadata(0.0,
                FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty Y1Property =
            DependencyProperty.Register("Y1", typeof(double),
            typeof(Rectangle),
            new FrameworkPropertyMetadata(0.0,
                FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty RectWidthProperty =
            DependencyProperty.Register("RectWidth", typeof(double),
            typeof(Rectangle),
            new FrameworkPropertyMetadata(0.0,
                FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty RectHeightProperty =
            DependencyProperty.Register("RectHeight", typeof(double),
            typeof(Rectangle),
            new FrameworkPropertyMetadata(0.0,
                FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsRender));

        [TypeConverter(typeof(LengthConverter))]
        public double RectWidth
        {
            get { return (double)GetValue(RectWidthProperty); }
            set { SetValue(RectWidthProperty, value); }
        }

        [TypeConverter(typeof(LengthConverter))]
        public double RectHeight
        {
            get { return (double)GetValue(RectHeightProperty); }
            set { SetValue(RectHeightProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                // A fresh geometry is built on each read and then frozen, so it can no longer be
                // modified afterwards.
                var geometry = new RectangleGeometry();
                InternalDrawRectGeometry(geometry);
                geometry.Freeze();

                return geometry;
            }
        }

        private void InternalDrawRectGeometry(RectangleGeometry geometry)
        {
            var startPoint = new Point(X1, Y1);
            // Size rejects negative values, so RectWidth and RectHeight must stay at or above
            // zero. A rectangle dragged up or left needs X1 or Y1 moved instead.
            geometry.Rect = new Rect(startPoint, new System.Windows.Size(RectWidth, RectHeight));
        }
    }
}
