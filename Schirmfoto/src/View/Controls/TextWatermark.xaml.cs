/*
 * A focusable watermark text control that takes keyboard focus as soon as it is loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Schirmfoto.View.Controls
{
    /// <summary>
    /// Interaktionslogik für TextWatermark.xaml
    /// </summary>
    public partial class TextWatermark : UserControl
    {
        public TextWatermark()
        {
            InitializeComponent();
            this.Focusable = true;
            this.Loaded += (s, e) => { Keyboard.Focus(this); };
            // Marking Delete handled here ends the command's routing at the box, so bindings on
            // ancestor elements do not receive it.
            TextWatermarkBox.CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, AvoidDelete));
        }

        private void AvoidDelete(object sender, ExecutedRoutedEventArgs e)
        {
            //avoid deleting shape in canvas
            e.Handled = true;
        }
    }
}
