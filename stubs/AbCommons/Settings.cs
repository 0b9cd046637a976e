// Stand-in for the maker's common library, which is not served: settings kept as JSON at their path.
using System.IO;
using System.Text.Json;
using AbCommons.Interfaces;

namespace AbCommons.Interfaces
{
    public interface ISettings
    {
        void Save();
    }
}

namespace AbCommons.Models
{
    public class BaseSettings : ISettings
    {
        private static readonly JsonSerializerOptions _options = new JsonSerializerOptions { WriteIndented = true };

        private string _path;

        public BaseSettings(string path)
        {
            _path = path;
        }

        public BaseSettings()
        {
        }

        /// <summary>
        /// Reads the settings saved at path; a file holding "null" gives null.
        /// </summary>
        public static T Load<T>(string path) where T : BaseSettings
        {
            var settings = JsonSerializer.Deserialize<T>(File.ReadAllText(path));
            if (settings != null)
            {
                settings._path = path;
            }

            return settings;
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, JsonSerializer.Serialize(this, GetType(), _options));
        }
    }
}
