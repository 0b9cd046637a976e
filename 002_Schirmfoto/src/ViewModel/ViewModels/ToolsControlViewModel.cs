using AbCommons.ViewModels;
using Schirmfoto.Model.Enums;

namespace Schirmfoto.ViewModel.ViewModels
{
    /// <summary>
    /// State of the toolbar: the selected tool.
    /// </summary>
    public class ToolsControlViewModel : BaseViewModel
    {
        private ToolType _selectedTool;

        public ToolType SelectedTool
        {
            get => _selectedTool;
            set
            {
                _selectedTool = value;
                InvokePropertyChanged();
                InvokePropertyChanged(nameof(IsToolSelected));
            }
        }

        public bool IsToolSelected => SelectedTool != ToolType.None;
    }
}
