using Schirmfoto.Interfaces;
using System.Windows.Controls;
using System.Windows.Media;

namespace Schirmfoto.View.Controls
{
    /// <summary>
    /// A numbered marker; EnumerationManager writes its number into EnumBox.
    /// </summary>
    public partial class EnumElement : UserControl, IShape
    {
        public EnumElement(Pen pen)
        {
            InitializeComponent();
            EnumCircle.Fill = pen.Brush;
        }
    }
}
