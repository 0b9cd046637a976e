/*
 * Builds a frame around an element's visual bounds that is 3 units larger and shifted 1.5 up and
 * left, which leaves a 1.5 margin on every side. The bounds are relative to the element and are
 * offset by its canvas position.
 */
using System.Windows;
using System.Windows.Controls;

namespace Schirmfoto.View.Controls
{
    /// <summary>
    /// Interaktionslogik für SelectionRectangle.xaml
    /// </summary>
    public partial class SelectionRectangle : UserControl
    {
      
        public SelectionRectangle(System.Windows.Rect visualContent, UIElement element)
        {
            InitializeComponent();
            Width = visualContent.Width + 3;
            Height = visualContent.Height + 3;
            double left = Canvas.GetLeft(element);
            double top = Canvas.GetTop(element);

            // Canvas.GetLeft and GetTop return NaN when unset, and NaN counts as 0. Example:
            // bounds at (10, 20) sized 50×30, with left 100 and top unset, give a 53×33 frame at
            // (108.5, 18.5).
            if (double.IsNaN(left))
            {
                left = 0;
            }
            if (double.IsNaN(top))
            {
                top = 0;
            }
            Canvas.SetLeft(this, visualContent.Location.X + left - 1.5);
            Canvas.SetTop(this, visualContent.Location.Y + top - 1.5);
        }
    }
}
