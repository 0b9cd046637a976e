// Stand-in for the maker's logging library, which is not served: the logger interface its callers use.
using System;

namespace AbLog.Commons.Interfaces
{
    public interface IAbLog
    {
        void Debug(object message);

        void Info(string message, Exception exception = null);

        void Error(string message, Exception exception = null);
    }
}
