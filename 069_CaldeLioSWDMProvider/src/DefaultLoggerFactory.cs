using System;
using System.IO;
using System.Reflection;
using log4net.Config;
using log4net.Core;

namespace CaldeLio.SWDMProvider
{
    /// <summary>
    /// The class by parameters of logging
    /// </summary>
    internal class DefaultLoggerFactory : IWrappLoggerFactory
    {
        /// <summary>
        /// Creates an ILogger.
        /// </summary>
        /// <param name="type">
        /// The class type to log to.
        /// </param>
        /// <returns>
        /// An ILogger for the given type.
        /// </returns>
        public IWrappedLogger Create(Type type)
        {
            // Read the log4net configuration from a file named log4net.config
            // located in the same directory as the DLL.
            FileInfo configFile = new FileInfo(
               Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "log4net.config"));
            // Configuration is reread from the file on every Create call, which runs once for each
            // class holding a static logger.
            XmlConfigurator.Configure(configFile);

            // The calling assembly selects the log4net repository the named logger is fetched
            // from.
            Assembly callingAssembly = Assembly.GetCallingAssembly();
            string name = type.FullName;

            // The map caches one LogImpl per underlying log4net logger, so same-named loggers
            // share a wrapper.
            return new Log4NetWrapper(
                (LogImpl)sWrapperMap.GetWrapper(
                    LoggerManager.GetLogger(callingAssembly, name)));
        }

        /// <summary>
        /// Create a wrappper class for the providing Logger implementation.
        /// </summary>
        /// <param name="logger">
        /// The logger to be wrapped.
        /// </param>
        /// <returns>
        /// A class of LogImpl, which wrappers the logger.
        /// </returns>
        private static ILoggerWrapper WrapperCreationHandler(ILogger logger)
        {
            return new LogImpl(logger);
        }

        /// <summary>
        /// The log map for all loggers to be created. 
        /// </summary>
        private static readonly WrapperMap sWrapperMap = new WrapperMap(WrapperCreationHandler);
    }
}
