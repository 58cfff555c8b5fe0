/*
 * Logger that can be switched on or off and given a log level by name.
 */
using Autodesk.Common.Logging;

namespace Melvitia.Applications.Tray.Interfaces
{
    internal interface ITrayLogger : ILogger
    {
        void ConfigureLogLevels(bool enableLogging, string logLevel);
    }
}
