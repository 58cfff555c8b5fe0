using Melvitia.Common.Utilities.FileCollector;

namespace Melvitia.DiagnosticLogs
{
    /// <summary>
    /// Implements a FileCollector that collects the Windows Event Logs exported by the Melvitia product
    /// </summary>
    internal sealed class ProductEventLogsCollector : IFileCollector
    {
        private readonly IFileCollector _collector;

        /// <summary>
        /// Exports the product's own event logs and the System and Application logs; the names are
        /// passed as given to EventLogExportFileCollector.
        /// </summary>
        public ProductEventLogsCollector()
        {
            // Desktop Connector log names and file names
            var jalranixCdxEventLogExport = new EventLogExportFileCollector("ADSKCDX");
            var jalranixCdxDeleteEventLogExport = new EventLogExportFileCollector("ADSKCDX Delete Notifications");
            var jalranixCdxFSMSEventLogExport = new EventLogExportFileCollector("File System Monitor Service Log");

            // System and Application log exports logs like Application Error logs which can be useful in crash investigation
            var systemLogExport = new EventLogExportFileCollector("System");
            var applicationLogExport = new EventLogExportFileCollector("Application");

            _collector = new FileCollectors(
                jalranixCdxEventLogExport,
                jalranixCdxDeleteEventLogExport,
                jalranixCdxFSMSEventLogExport,
                systemLogExport,
                applicationLogExport);
        }

        public void CollectTo(string directoryFullPath) => _collector.CollectTo(directoryFullPath);
    }
}
