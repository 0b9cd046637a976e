using System.Windows;
using System.Windows.Controls;

namespace Schirmfoto.View.Controls
{
    /// <summary>
    /// Interaction logic for ImageWatermark.xaml
    /// </summary>
    public partial class ImageWatermark : UserControl
    {
        public ImageWatermark()
        {
            // InitializeComponent loads ImageWatermark.xaml; the named Border and Image fields
            // stay null until it runs, so set no content before this call.
            InitializeComponent();
        }
    }
}
