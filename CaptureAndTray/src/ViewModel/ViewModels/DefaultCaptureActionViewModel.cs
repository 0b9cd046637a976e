using AbDefault;
using Schirmfoto.Commons.Model.Enums;

namespace CaptureAndTray.ViewModel.ViewModels
{
    /// <summary>
    /// A capture action with its translated name, for the settings window's list.
    /// </summary>
    public class DefaultCaptureActionViewModel
    {
        public DefaultCaptureActionViewModel(DefaultCaptureAction value)
        {
            Value = value;
            Text = AbstractApplication.Language.GetTranslation($"Schirmfoto.DefaultCaptureAction.{value}");
        }

        public DefaultCaptureAction Value { get; }

        public string Text { get; }
    }
}
