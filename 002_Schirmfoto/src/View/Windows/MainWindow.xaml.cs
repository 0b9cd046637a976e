using System.Windows;

namespace Schirmfoto.View.Windows
{
    /// <summary>
    /// The editor's window: the toolbar beside the view of the capture.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
