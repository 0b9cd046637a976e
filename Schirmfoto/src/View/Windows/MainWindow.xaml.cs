using Schirmfoto.ViewModel.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace Schirmfoto.View.Windows
{
    /// <summary>
    /// The editor's window: the toolbar beside the view of the capture. Delete removes the selected shape.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, (s, e) => ((MainViewModel)MainView.DataContext).DeleteSelectedShape()));
        }
    }
}
