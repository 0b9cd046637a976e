// Stand-in for the maker's host framework, which is not served: the base of a settings view model, which saves the
// settings it was given.
using AbCommons.Interfaces;
using AbCommons.Models;
using AbCommons.ViewModels;
using AbLanguage;
using AbLog.Commons.Interfaces;

namespace AbDefault.ViewModel.ViewModels.Settings
{
    public class SettingsViewModelBase : BaseViewModel
    {
        private readonly ISettings _settings;

        public SettingsViewModelBase(AppInformation appInformation, ISettings settings, IAbLog logger, Language language, string userEmail)
        {
            AppInformation = appInformation;
            _settings = settings;
            Logger = logger;
        }

        public AppInformation AppInformation { get; }

        public IAbLog Logger { get; }

        public void SaveSettings()
        {
            _settings.Save();
        }
    }
}
