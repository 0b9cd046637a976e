/*
 * Clips its child to the border's rounded corners and can turn the border into a circle.
 * ApplyChildClip runs on every render and after each Circular update, resizing one shared
 * RectangleGeometry to the child. Turning Circular on saves the current CornerRadius and applies
 * half the smaller side, and turning it off restores the saved value. _updatingCornerRadius marks
 * radius changes made by the control itself, so OnPropertyChanged does not treat them as user
 * changes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Schirmfoto.Commons.View.Controls
{
    public class ClippingBorder : Border
    {
        public static readonly DependencyProperty CircularProperty = DependencyProperty.Register("Circular",
            typeof(bool), typeof(ClippingBorder), new PropertyMetadata(false));

        private readonly RectangleGeometry _clipRect = new RectangleGeometry();
        /// <summary>
        /// Local Clip value the current child had before it was placed here; it is written back
        /// when that child is replaced.
        /// </summary>
        private object _oldClip;
        private CornerRadius? _oldCornerRadius;
        private bool _updatingCornerRadius;

        public bool Circular
        {
            get => (bool)GetValue(CircularProperty);
            set => SetValue(CircularProperty, value);
        }

        public override UIElement Child
        {
            get => base.Child;
            set
            {
                if (Child == value)
                    return;
                Child?.SetValue(ClipProperty, _oldClip);
                _oldClip = value?.ReadLocalValue(ClipProperty);
                base.Child = value;
            }
        }

        public ClippingBorder()
        {
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Circular might have been set before this control is loaded,
            // so circular CornerRadius has yet to be applied.
            UpdateCircular();
        }

        protected override void OnRender(DrawingContext dc)
        {
            ApplyChildClip();

            base.OnRender(dc);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == CornerRadiusProperty)
            {
                // User set CornerRadius themselves, so don't try
                // to figure it out later
                if (Circular && !_updatingCornerRadius)
                {
                    // Keeps the user's value for when Circular turns off and puts the circular
                    // radius back. The nested set runs with the flag raised, so it lands in the
                    // uniformity check below.
                    _oldCornerRadius = (CornerRadius) e.NewValue;
                    InternalSetCornerRadius((CornerRadius) e.OldValue);
                }
                else if (!AllEqual(CornerRadius.TopLeft, CornerRadius.TopRight, CornerRadius.BottomRight,
                             CornerRadius.BottomLeft))
                {
                    // Only uniform radii are handled, because the clip geometry uses TopLeft for
                    // all four corners.
                    throw new NotSupportedException("Non-uniform CornerRadius is not supported at the moment.");
                }
            }
            else if (e.Property == CircularProperty)
            {
                UpdateCircular();
            }
        }

        private void InternalSetCornerRadius(CornerRadius cornerRadius)
        {
            _updatingCornerRadius = true;
            CornerRadius = cornerRadius;
            _updatingCornerRadius = false;
        }

        private void UpdateCircular()
        {
            if (!_updatingCornerRadius)
            {
                if (Circular)
                {
                    // Kept from the first time Circular applies, so a second run (OnLoaded, a
                    // reload) does not store the circular radius in its place.
                    _oldCornerRadius ??= CornerRadius;
                    // Half the smaller side, so a 40 by 30 border gets radius 15 and its child is
                    // clipped to a circle.
                    InternalSetCornerRadius(new CornerRadius(Math.Min(ActualHeight, ActualWidth) / 2));
                }
                else if (_oldCornerRadius != null)
                {
                    InternalSetCornerRadius(_oldCornerRadius.Value);
                    _oldCornerRadius = null;
                }
            }

            ApplyChildClip();
        }

        private void ApplyChildClip()
        {
            if (Child == null)
            {
                return;
            }

            if (Child is FrameworkElement element)
            {
                if (CornerRadius.TopLeft != 0 && element.Margin != new Thickness(0))
                {
                    // A margin would shift the child inside the border, while the clip rectangle
                    // starts at the child's own origin, so the rounded corners would not line up.
                    throw new NotSupportedException("Child of ClippingBorder must have a zero Margin.");
                }
            }

            // The clip follows the middle of the border stroke: CornerRadius 10 with a left
            // BorderThickness of 4 gives 10 - 2 = 8, and thick borders floor at 0.
            _clipRect.RadiusX = _clipRect.RadiusY = Math.Max(0.0, CornerRadius.TopLeft - BorderThickness.Left * 0.5);
            _clipRect.Rect = new Rect(Child.RenderSize);
            Child.Clip = _clipRect;
        }

        public bool AllEqual<T>(T subject, params T[] values) =>
            values.Any() && Array.TrueForAll(values, value => subject.Equals(value));
    }
}
