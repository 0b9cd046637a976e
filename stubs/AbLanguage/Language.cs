// Stand-in for the maker's language library, which is not served: reads the translations that an assembly ships as
// embedded JSON ("Translations.en.json", "Translations.de.json") and picks German where the UI culture is German.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using AbLanguage.Interface;
using AbLanguage.Model;
using AbLog.Commons.Interfaces;

namespace AbLanguage.Model
{
    public class LanguageMeta
    {
        public LanguageMeta(string code)
        {
            Code = code;
        }

        public string Code { get; }
    }
}

namespace AbLanguage.Interface
{
    public interface ILanguage
    {
        event Action<LanguageMeta> LanguageChanged;

        string GetTranslation(string key);
    }
}

namespace AbLanguage
{
    public class Language : ILanguage
    {
        private readonly Dictionary<string, string> _translations;
        private readonly Dictionary<string, string> _englishTranslations;

        public Language(string language, IAbLog logger, string resourceAssemblyName)
        {
            var code = language ?? (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" ? "de" : "en");
            var assembly = Assembly.Load(resourceAssemblyName);
            _translations = Read(assembly, code);
            _englishTranslations = Read(assembly, "en");
            SelectedLanguage = new LanguageMeta(code);
            logger?.Debug($"Language {code} read from {resourceAssemblyName}");
        }

        public event Action<LanguageMeta> LanguageChanged;

        public LanguageMeta SelectedLanguage { get; }

        public bool IsGermanSelected => SelectedLanguage.Code == "de";

        /// <summary>
        /// A key missing in the selected language falls back to English, then to the key itself.
        /// </summary>
        public string GetTranslation(string key)
        {
            return _translations.TryGetValue(key, out var text) || _englishTranslations.TryGetValue(key, out text) ? text : key;
        }

        private static Dictionary<string, string> Read(Assembly assembly, string code)
        {
            using var stream = assembly.GetManifestResourceStream($"Translations.{code}.json");
            return JsonSerializer.Deserialize<Dictionary<string, string>>(stream);
        }
    }
}
