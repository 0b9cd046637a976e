/*
 * WPF UserControl code-behind whose constructor builds the control from its paired XAML markup
 * before the view is shown.
 */
using System.Windows;
using System.Windows.Controls;

namespace Schirmfoto.View.Dialogs
{
    /// <summary>
    /// Interaction logic for ScreenshotUploadedDialogView.xaml
    /// </summary>
    public partial class ScreenshotUploadedDialogView : UserControl
    {
        public ScreenshotUploadedDialogView()
        {
            // Must run first in the constructor, or named elements stay null.
            InitializeComponent();
        }
    }
}
