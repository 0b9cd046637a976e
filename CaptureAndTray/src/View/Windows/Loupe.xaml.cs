using System.Windows;

namespace CaptureAndTray.View.Windows
{
    /// <summary>
    /// The magnifier beside the cursor while an area is drawn; DrawingWindow sets its image.
    /// </summary>
    public partial class Loupe : Window
    {
        public Loupe()
        {
            InitializeComponent();
        }
    }
}
