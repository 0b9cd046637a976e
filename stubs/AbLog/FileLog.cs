// Stand-in for the maker's logging library, which is not served: appends each entry as one line to a file.
using System;
using System.IO;
using AbLog.Commons.Interfaces;

namespace AbLog
{
    public class FileLog : IAbLog
    {
        private readonly object _lock = new object();
        private readonly string _path;

        public FileLog(string path)
        {
            _path = path;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
        }

        public void Debug(object message) => Write("DEBUG", message?.ToString(), null);

        public void Info(string message, Exception exception = null) => Write("INFO", message, exception);

        public void Error(string message, Exception exception = null) => Write("ERROR", message, exception);

        private void Write(string level, string message, Exception exception)
        {
            lock (_lock)
            {
                File.AppendAllText(_path, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {message} {exception}{Environment.NewLine}");
            }
        }
    }
}
