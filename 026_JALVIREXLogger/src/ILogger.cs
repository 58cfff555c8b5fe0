using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace JALVIREX.Logger
{
    /// <summary>
    /// Errors and warnings of the host, written to its rolling log.
    /// </summary>
    public interface ILogger
    {
        void LogError(string errorMessage, IDictionary<string, object> properties = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);

        void LogWarning(string warningMessage, IDictionary<string, object> properties = null, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
    }
}
