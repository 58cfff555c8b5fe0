using System;
using log4net.Core;

namespace CaldeLio.SWDMProvider
{
    /// <summary>
    /// Wrapper class for wrapping Log4Net.
    /// </summary>
    internal class Log4NetWrapper : IWrappedLogger
    {
        /// <summary>
        /// The instance of log4net.
        /// </summary>
        private readonly LogImpl logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="Log4NetWrapper"/> class.
        /// </summary>
        /// <param name="logger">
        /// The logger to be wrapped.
        /// </param>
        internal Log4NetWrapper(LogImpl logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// Gets a value indicating whether debug logging is enabled.
        /// </summary>
        public bool IsDebugEnabled
        {
            get
            {
                return logger.IsDebugEnabled;
            }
        }

        /// <summary>
        /// Gets a value indicating whether error logging is enabled.
        /// </summary>
        public bool IsErrorEnabled
        {
            get
            {
                return logger.IsErrorEnabled;
            }
        }

        /// <summary>
        /// Write a debug message to the log.
        /// </summary>
        /// <param name="message">
        /// The message to log.
        /// </param>
        public void Debug(string message)
        {
            logger.Debug(message);
        }

        /// <summary>
        /// Write an exception to the error log.
        /// </summary>
        /// <param name="exception">
        /// The exception to log.
        /// </param>
        public void Error(Exception exception)
        {
            // Passing null as the message logs the exception alone.
            logger.Error(null, exception);
        }

        /// <summary>
        /// Write an exception to the error log.
        /// </summary>
        /// <param name="exception">
        /// The exception to log.
        /// </param>
        /// <param name="message">
        /// An optional message to log with the exception.
        /// </param>
        public void Error(Exception exception, string message)
        {
            // log4net takes the message first and the exception second, the reverse of this
            // method's parameters.
            logger.Error(message, exception);
        }
    }
}
