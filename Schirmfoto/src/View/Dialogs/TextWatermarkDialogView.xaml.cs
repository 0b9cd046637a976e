/*
 * WPF UserControl code-behind whose constructor builds the visual tree from the accompanying XAML
 * markup when instantiated.
 */
using System.Windows;
using System.Windows.Controls;

namespace Schirmfoto.View.Dialogs
{
    /// <summary>
    /// Interaction logic for TextWatermarkDialogView.xaml
    /// </summary>
    public partial class TextWatermarkDialogView : UserControl
    {
        public TextWatermarkDialogView()
        {
            // Loads the XAML content; named elements are null before this call.
            InitializeComponent();
        }
    }
}
