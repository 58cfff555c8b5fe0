using System.Diagnostics;

namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// Receives the library's trace messages.
    /// </summary>
    public interface ILogger
    {
        void Log(TraceLevel level, object value, string methodName);
    }
}
