/*
 * Ties the toolbar to the main view model. Choosing a tool swaps the drawing canvas cursor, and
 * CreatePen builds a new Pen from the line kind and colour each time it is called. Colour and text
 * size are read from App.Settings and written back to it, saving the file on every set, while the
 * tool and line kind are held only in memory.
 */
using AbCommons.Commands;
using AbCommons.ViewModels;
using Schirmfoto.Helper;
using Schirmfoto.Model.Enums;
using System.Windows.Input;
using System.Windows.Media;

namespace Schirmfoto.ViewModel.ViewModels
{
    /// <summary>
    /// State of the toolbar: the selected tool, the pen's colour and line, the text size, and the save command.
    /// Colour and text size are kept in the settings.
    /// </summary>
    public class ToolsControlViewModel : BaseViewModel
    {
        private readonly MainViewModel _mainViewModel;
        private ToolType _selectedTool;

        public ToolsControlViewModel(MainViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;
            // The command parameter is ignored, and saving is left entirely to the main view
            // model.
            SaveCommand = new RelayCommand(_ => _mainViewModel.Save());
        }

        public ToolType SelectedTool
        {
            get => _selectedTool;
            // Every set, even to the current tool, resets the cursor and raises both
            // notifications. IsToolSelected is raised as well because it is computed from
            // SelectedTool and has no setter of its own to refresh its bindings.
            set
            {
                _selectedTool = value;
                _mainViewModel.DrawingCanvas.Cursor = ToolConverter.ConvertToCursor(value);
                InvokePropertyChanged();
                InvokePropertyChanged(nameof(IsToolSelected));
            }
        }

        public bool IsToolSelected => SelectedTool != ToolType.None;

        public LineType LineType { get; set; }

        /// <summary>
        /// Red until a colour has been chosen.
        /// </summary>
        public Color? SelectedColor
        {
            // The colour is stored as text: Color.ToString writes the #AARRGGBB form, which
            // ColorConverter parses back. Setting null stores null, which reads back as Red.
            get => App.Settings.TextColor == null ? Colors.Red : (Color)ColorConverter.ConvertFromString(App.Settings.TextColor);
            set
            {
                App.Settings.TextColor = value?.ToString();
                App.Settings.Save();
            }
        }

        public double TextSize
        {
            get => App.Settings.TextSize;
            set
            {
                App.Settings.TextSize = value;
                App.Settings.Save();
            }
        }

        public ICommand SaveCommand { get; }

        public Pen CreatePen()
        {
            var thickness = LineType == LineType.Thin ? 1 : LineType == LineType.Strong ? 6 : 3;
            var pen = new Pen(new SolidColorBrush(SelectedColor ?? Colors.Red), thickness);
            if (LineType == LineType.Dashed)
            {
                pen.DashStyle = DashStyles.Dash;
            }

            return pen;
        }
    }
}
