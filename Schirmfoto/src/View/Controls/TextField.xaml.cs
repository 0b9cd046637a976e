/*
 * Lets the user type text onto the canvas in a box that starts at 100 by 25 and then resizes to
 * fit its text. The text color comes from the pen and the font size from the value passed in.
 * Focus shows a black border, and losing focus hides it. Hovering shows a yellow glow under the
 * same tool and selection test the other shapes use.
 */
using Schirmfoto.Interfaces;
using Schirmfoto.ViewModel.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Schirmfoto.View.Controls
{
    /// <summary>
    /// Interaktionslogik für TextField.xaml
    /// </summary>
    public partial class TextField : UserControl, IShape
    {


        private readonly MainViewModel _mainViewModel;

        public TextField(MainViewModel mainViewModel, Pen pen, double textSize)
        {

            _mainViewModel = mainViewModel;

            // This starting size applies until the first text change replaces it with the measured
            // size.
            Width = 100;
            Height = 25;

            InitializeComponent();

            TextFieldBox.Foreground = pen.Brush;
            TextFieldBox.FontSize = textSize;
            // Focus is requested once the control is in the canvas, after the placing click has been handled, so
            // typing can start once the control is shown.
            Loaded += (s, e) => TextFieldBox.Focus();

            TextFieldBox.TextChanged += TextFieldBox_TextChanged;
            TextFieldBox.LostFocus += TextFieldBox_LostFocus;
            TextFieldBox.GotFocus += TextFieldBox_GotFocus;
            MouseEnter += TextField_MouseEnter;
            // Enter is watched on the whole control but leave only on the inner box, so leaving
            // the box clears the glow.
            TextFieldBox.MouseLeave += TextFieldBox_MouseLeave;

        }

        private DropShadowEffect _glowEffect = new DropShadowEffect()
        {
            Color = Colors.Yellow,
            Direction = 320,
            ShadowDepth = 1,
            Opacity = .5

        };

        private void TextField_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!_mainViewModel.ToolsControlViewModel.IsToolSelected && !this.Equals(_mainViewModel.SelectedShape))
            {
                this.Effect = _glowEffect;
            }
        }
        private void TextFieldBox_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!_mainViewModel.ToolsControlViewModel.IsToolSelected && !this.Equals(_mainViewModel.SelectedShape))
            {

                this.Effect = null;

            }
        }
        private void TextFieldBox_GotFocus(object sender, RoutedEventArgs e)
        {
            this.TextFieldBox.BorderBrush = Brushes.Black;
        }

        private void TextFieldBox_LostFocus(object sender, RoutedEventArgs e)
        {
            this.TextFieldBox.BorderBrush = Brushes.Transparent;
        }

        private void TextFieldBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The GDI font is disposed when the method ends. Measuring uses the box's font family
            // name and font size, converted to float.
            using var font = new System.Drawing.Font(this.TextFieldBox.FontFamily.ToString(), (float)this.TextFieldBox.FontSize);
            System.Drawing.Size size = System.Windows.Forms.TextRenderer.MeasureText(this.TextFieldBox.Text, font);

            // The box and the control get the same measured size, so the control grows and shrinks
            // with its text.
            this.TextFieldBox.Width = size.Width;
            this.TextFieldBox.Height = size.Height;
            this.Width = size.Width;
            this.Height = size.Height;
        }
    }
}
