/*
 * WPF code-behind for a user control whose content is defined entirely in its paired XAML.
 */
using Schirmfoto.Commons.View.Controls;
using System.Windows.Controls;

namespace Schirmfoto.View.Controls.Editor
{
    /// <summary>
    /// Interaction logic for ToolsControl.xaml
    /// </summary>
    public partial class ToolsControl : UserControl
    {
        public ToolsControl()
        {
            // Builds the XAML-defined elements; without this call the control stays empty.
            InitializeComponent();
        }
    }
}
