/*
 * Records one scan issue for the local-scan category: the affected full path, the status derived
 * from the job processor, and the operation the scan planned for that path.
 */
using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;

namespace Melvitia.Core.Troubleshooting.LocalScan
{
    /// <summary>
    /// An implementation of <see cref="IScanTroubleshootingIncident"/>.
    /// </summary>
    internal class ScanTroubleshootingIncident: TroubleshootingIncident, IScanTroubleshootingIncident
    {
        /// <summary>
        /// Constructs an instance of <see cref="ScanTroubleshootingIncident"/>.
        /// </summary>
        public ScanTroubleshootingIncident(FileSystemPath fullPath, LocalScanIncidentStatus status, IWorkspaceScanResult.OperationType operation) : base(fullPath)
        {
            // The same path is also handed to the base constructor, where it becomes the
            // incident's Name.
            this.FullPath = fullPath;
            this.Status = status;
            this.Operation = operation;
        }

        /// <inheritdoc />
        public FileSystemPath FullPath { get; }

        /// <inheritdoc />
        public LocalScanIncidentStatus Status { get; }

        /// <inheritdoc />
        public IWorkspaceScanResult.OperationType Operation { get; }
    }
}
