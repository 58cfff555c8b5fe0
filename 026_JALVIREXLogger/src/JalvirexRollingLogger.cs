/*
 * Implements ILogger by forwarding errors and warnings to the process-wide rolling log singleton.
 * The singleton is read through JalvirexRollingLog.Instance. The caller-info attributes capture
 * the call site of whoever calls this class. That site is passed on explicitly, so the log records
 * the original caller rather than this wrapper.
 */
using JALVIREX.Common.Contracts;
using JALVIREX.Logger.Logging;
using System.Collections.Generic;

namespace JALVIREX.Logger
{
    /// <summary>
    /// Utility class for logging events.
    /// </summary>
    /// <seealso cref="ILogger" />
    public sealed class JalvirexRollingLogger : ILogger
    {
        #region Private Properties

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        private RollingLogSingleton Instance
        {
            // Read on every call instead of cached, so the instance current at the moment of
            // logging is used.
            get
            {
                return JalvirexRollingLog.Instance;
            }
        }

        #endregion Private Properties

        #region Public Methods and Operators
        public void LogError(string errorMessage, System.Collections.Generic.IDictionary<string, object> properties = null, [System.Runtime.CompilerServices.CallerMemberName]string memberName = "", [System.Runtime.CompilerServices.CallerFilePath]string sourceFilePath = "", [System.Runtime.CompilerServices.CallerLineNumber]int sourceLineNumber = 0)
        {
            // Caller details are passed by name so the values captured at this method's call site
            // are the ones forwarded.
            Instance.LogError(errorMessage, properties, memberName: memberName, sourceFilePath: sourceFilePath, sourceLineNumber: sourceLineNumber);
        }


        public void LogWarning(string warningMessage, System.Collections.Generic.IDictionary<string, object> properties = null, [System.Runtime.CompilerServices.CallerMemberName]string memberName = "", [System.Runtime.CompilerServices.CallerFilePath]string sourceFilePath = "", [System.Runtime.CompilerServices.CallerLineNumber]int sourceLineNumber = 0)
        {
            // Same forwarding as LogError, but at warning level.
            Instance.LogWarning(warningMessage, properties, memberName: memberName, sourceFilePath: sourceFilePath, sourceLineNumber: sourceLineNumber);
        }

        #endregion Public Methods and Operators
    }
}
