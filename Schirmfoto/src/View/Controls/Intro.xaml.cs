using System.Windows;
using System.Windows.Controls;

namespace Schirmfoto.View.Controls
{
    /// <summary>
    /// Interaction logic for Intro.xaml
    /// </summary>
    public partial class Intro : UserControl
    {
        public Intro()
        {
            // InitializeComponent builds Intro.xaml; Header, TrayImage, CameraImage and
            // PrintkeyImage exist only after it, so any code touching them must follow this line.
            InitializeComponent();
        }
    }
}
