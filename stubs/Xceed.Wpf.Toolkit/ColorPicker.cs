// Stand-in for the Xceed.Wpf.Toolkit package, which is not served: a button that shows the selected colour and
// lets the user choose another one in the Windows colour dialog.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class ColorPicker : Button
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor",
            typeof(Color?), typeof(ColorPicker), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((ColorPicker)d).Background = e.NewValue is Color color ? new SolidColorBrush(color) : null));

        public Color? SelectedColor
        {
            get => (Color?)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        protected override void OnClick()
        {
            base.OnClick();

            using var dialog = new System.Windows.Forms.ColorDialog();
            if (SelectedColor is Color color)
            {
                dialog.Color = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
            }

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The picked colour is always opaque here because its alpha is dropped; Xceed's
                // picker can also let the user set alpha.
                SelectedColor = Color.FromRgb(dialog.Color.R, dialog.Color.G, dialog.Color.B);
            }
        }
    }
}
