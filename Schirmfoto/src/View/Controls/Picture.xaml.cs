using System.Windows;
using System.Windows.Controls;

namespace Schirmfoto.View.Controls
{
    /// <summary>
    /// Interaction logic for Picture.xaml
    /// </summary>
    public partial class Picture : UserControl
    {
        public Picture()
        {
            // InitializeComponent loads Picture.xaml; PictureBorder and PictureImage are null
            // before it, so it must stay first.
            InitializeComponent();
        }
    }
}
