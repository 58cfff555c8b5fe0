using System;
using System.Diagnostics;
using System.Reflection;

namespace CaldeLio.SWDMProvider
{
    /// <summary>
    /// The class of Logger for SWDMProvider
    /// </summary>
    internal class Logger
    {
        /// <summary>
        /// The wrapped logger.
        /// </summary>
        private readonly IWrappedLogger wrappedLogger;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="wrappedLogger">
        /// The ILogger object.
        /// </param>
        public Logger(IWrappedLogger wrappedLogger)
        {
            this.wrappedLogger = wrappedLogger;
        }

        /// <summary>
        /// Gets a value indicating whether debug logging is enabled.
        /// </summary>
        public bool IsDebugEnabled
        {
            get { return wrappedLogger.IsDebugEnabled; }
        }

        /// <summary>
        /// Logs End a method.
        /// </summary>
        /// <param name="message">
        /// An optional message.
        /// </param>
        public void End(string message = "")
        {
            // Null and empty messages both produce the bare marker, e.g. "Open()  [End   <-]".
            if (string.IsNullOrEmpty(message))
            {
                Debug(" [End   <-]");
            }
            else
            {
                Debug(" [End   <-]" + "\t" + message);
            }
        }

        /// <summary>
        /// Logs Start a method.
        /// </summary>
        /// <param name="message">
        /// An optional message.
        /// </param>
        public void Start(string message = "")
        {
            if (string.IsNullOrEmpty(message))
            {
                Debug(" [Start ->]");
            }
            else
            {
                Debug(" [Start ->]" + "\t" + message);
            }
        }

        /// <summary>
        /// Logs an exception, should be in a catch block.
        /// </summary>
        /// <param name="exception">
        /// The exception to log.
        /// </param>
        public void Error(Exception exception)
        {
            wrappedLogger.Error(exception, exception.Message);
        }

        /// <summary>
        /// Logs an exception, should be in a catch block.
        /// </summary>
        /// <param name="message">
        /// A parm containing information about the exception, such as class name, and function name.
        /// </param>
        /// <param name="exception">
        /// The exception to log.
        /// </param>
        public void Error(string message, Exception exception)
        {
            wrappedLogger.Error(exception, message);
        }

        /// <summary>
        /// Logs a debug message.
        /// </summary>
        /// <param name="message">
        /// A parm containing the message to log.
        /// </param>
        private void Debug(string message)
        {
            // Each debug line is prefixed with the caller's method name, such as "Replace() ".
            wrappedLogger.Debug(GetCallingFunction() + message);
        }

        /// <summary>
        /// Gets the calling function name.
        /// </summary>
        /// <returns>
        /// The calling function name formated as name().
        /// </returns>
        private string GetCallingFunction()
        {
            string functionName = "";
            string methodName = "";

            try
            {
                StackTrace trace = new StackTrace();

                // Walks from the innermost frame outward and stops at the first frame whose type
                // is not Logger, skipping Debug, Start and End themselves.
                for (int stackIndex = 0; stackIndex <= trace.FrameCount - 1; stackIndex++)
                {
                    MethodBase method = trace.GetFrame(stackIndex).GetMethod();
                    if (method != null)
                    {
                        if (method.ReflectedType == null)
                        {
                            functionName = "";
                        }
                        else
                        {
                            functionName = method.ReflectedType.Name;
                        }

                        methodName = method.Name;

                        // The second test compares a method name with "CentralErrorHandler", so
                        // frames are skipped only by their Logger type.
                        if (functionName != "Logger" && methodName != "CentralErrorHandler")
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Stack walking failures are logged but never rethrown, so logging cannot break
                // the wrapped call.
                if (wrappedLogger.IsErrorEnabled)
                {
                    wrappedLogger.Error(exception);
                }
            }

            // Constructors report as "New()" instead of ".ctor()".
            if (methodName == ".ctor")
            {
                methodName = "New";
            }
            return methodName + "() ";
        }
    }
}
