/*
 * Gathers all diagnostic sources into one output directory. The constructor builds six collectors,
 * wraps each with ToSubdirectory under its own folder name, and combines them in one
 * FileCollectors instance. CollectTo only forwards the destination path to that combined
 * collector.
 */
using Autodesk.Extensions;
using Melvitia.Common.Utilities.FileCollector;

namespace Melvitia.DiagnosticLogs
{
    internal sealed class AllProductLogsCollector : IAllProductLogsCollector, IFileCollector
    {
        private readonly FileCollectors _allCollectors;

        public AllProductLogsCollector(IUnSyncDataCollector unSyncDataCollector)
        {
            // The injected collector is the only outside dependency; the other five are built here
            // from fixed folder and connector names.
            Check.IsNotNull(unSyncDataCollector, nameof(unSyncDataCollector));

            var installDirFileCollector = new ProductProgramFilesCollector(
                "FusionConnector",
                "BIMTeamConnector",
                "ADriveConnector",
                "BIMDocsConnector")
                .ToSubdirectory("Autodesk Desktop Connector");
            var localAppDataFileCollector = new ProductLocalAppDataFileCollector()
                .ToSubdirectory("LocalAppData");
            var programDataFileCollector = new ProductProgramDataFileCollector()
                .ToSubdirectory("ProgramData");
            var documentsFileCollector = new ProductInventorProjectFileCollector(
                "Fusion", "BIM 360 Team", "Drive", "ACCDocs")
                .ToSubdirectory("Documents");
            var eventLogFileCollector = new ProductEventLogsCollector()
                .ToSubdirectory("EventLogs");
            var unSyncDataCollectorSubDir = unSyncDataCollector.ToSubdirectory("UnSyncDataInfo");

            // The argument order sets the order in which the six sources are handed to
            // FileCollectors.
            _allCollectors = new FileCollectors(
                installDirFileCollector,
                localAppDataFileCollector,
                programDataFileCollector,
                documentsFileCollector,
                eventLogFileCollector,
                unSyncDataCollectorSubDir);
        }

        public void CollectTo(string directoryFullPath)
        {
            // Exceptions from any source go to the caller, where DiagnosticLogsCreator treats
            // FileCollectorException and AggregateException as partial collection.
            _allCollectors.CollectTo(directoryFullPath);
        }
    }
}
