/*
 * WPF UserControl code-behind; the constructor's single step is loading the layout declared in the
 * matching XAML file.
 */
using System.Windows;
using System.Windows.Controls;

namespace Schirmfoto.View.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectWatermarkDialogView.xaml
    /// </summary>
    public partial class SelectWatermarkDialogView : UserControl
    {
        public SelectWatermarkDialogView()
        {
            // Skipping this call leaves the control empty and its named elements null.
            InitializeComponent();
        }
    }
}
