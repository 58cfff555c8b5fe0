/*
 * Hands out Logger instances built by a replaceable factory, and falls back to one shared default
 * factory whenever none has been set or null is assigned.
 */
using System;

namespace CaldeLio.SWDMProvider
{
    public static class LogManager
    {
        private static readonly IWrappLoggerFactory defaultLoggerFactory = new DefaultLoggerFactory();

        private static IWrappLoggerFactory loggerFactory;

        internal static Logger GetLogger(Type type)
        {
            return new Logger(LoggerFactory.Create(type));
        }

        public static IWrappLoggerFactory LoggerFactory
        {
            get
            {
                if (loggerFactory == null)
                {
                    loggerFactory = defaultLoggerFactory;
                }

                return loggerFactory;
            }

            set
            {
                loggerFactory = value;
                // Assigning null puts the default factory back, so the getter never returns null.
                if (loggerFactory == null)
                {
                    loggerFactory = defaultLoggerFactory;
                }
            }
        }
    }
}
