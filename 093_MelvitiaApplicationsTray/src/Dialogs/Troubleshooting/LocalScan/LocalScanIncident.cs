/*
 * Adapts a scan troubleshooting incident for display. The constructor works out, once, the
 * incident's path relative to the category's workspace and localized texts for its status and
 * operation. Only FullPath is read from the wrapped incident on each access.
 */
using Autodesk.Common.IO;
using Melvitia.Core.Troubleshooting.LocalScan;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;
using System;
using Directory = Autodesk.Common.IO.Directory;

namespace Melvitia.Applications.Tray.Dialogs.Troubleshooting.LocalScan
{
    internal class LocalScanIncident
    {
        private readonly IScanTroubleshootingIncident _incident;

        public LocalScanIncident(IScanTroubleshootingIncident incident, IScanTroubleshootingCategory category)
        {
            _incident = incident;
            // The workspace root comes from the category, not from the incident, and the
            // incident's full path is expressed relative to that root.
            ProjectRelativePath = new RelativePath(Directory.RelativePathFromFullPath((string)(FileSystemPath)category.Workspace, (string)incident.FullPath));
            // Unknown maps to an empty status text. Any enum value not listed throws
            // ArgumentOutOfRangeException and aborts construction. Because the local-scan view
            // model builds every wrapper eagerly with ToList, one unrecognized status makes that
            // whole category view model fail to construct.
            Status = incident.Status switch
            {
                LocalScanIncidentStatus.Missing => Properties.Resources.TroubleshootingScanStatusMissing,
                LocalScanIncidentStatus.Queued => Properties.Resources.TroubleshootingScanStatusQueued,
                LocalScanIncidentStatus.Error => Properties.Resources.TroubleshootingScanStatusError,
                LocalScanIncidentStatus.Conflict => Properties.Resources.TroubleshootingScanStatusConflict,
                LocalScanIncidentStatus.ActionNeeded => Properties.Resources.TroubleshootingScanStatusActionNeeded,
                LocalScanIncidentStatus.Duplicate => Properties.Resources.TroubleshootingScanStatusDuplicate,
                LocalScanIncidentStatus.Unknown => string.Empty,
                _ => throw new ArgumentOutOfRangeException(nameof(incident), $"{incident.Status} is not recognized")
            };
            // Every listed operation, including Unknown, maps to a resource text;
            // CloudUnsyncableExclude uses the Exclude text. An unlisted value throws in the same
            // way as an unlisted status.
            Operation = incident.Operation switch
            {
                IWorkspaceScanResult.OperationType.Add => Properties.Resources.TroubleshootingIncidentOperationAdd,
                IWorkspaceScanResult.OperationType.Update => Properties.Resources.TroubleshootingIncidentOperationUpdate,
                IWorkspaceScanResult.OperationType.Move => Properties.Resources.TroubleshootingIncidentOperationMove,
                IWorkspaceScanResult.OperationType.Rename => Properties.Resources.TroubleshootingIncidentOperationRename,
                IWorkspaceScanResult.OperationType.Delete => Properties.Resources.TroubleshootingIncidentOperationDelete,
                IWorkspaceScanResult.OperationType.Download => Properties.Resources.TroubleshootingIncidentOperationDownload,
                IWorkspaceScanResult.OperationType.Dehydrate => Properties.Resources.TroubleshootingIncidentOperationDehydrate,
                IWorkspaceScanResult.OperationType.CloudUnsyncableExclude => Properties.Resources.TroubleshootingIncidentOperationExclude,
                IWorkspaceScanResult.OperationType.Unknown => Properties.Resources.TroubleshootingIncidentOperationUnknown,
                _ => throw new ArgumentOutOfRangeException(nameof(incident), $"{incident.Operation} is not recognized")
            };
        }

        /// <summary>
        /// Reads through to the wrapped incident on each access, unlike the other properties, which
        /// are fixed at construction.
        /// </summary>
        public FileSystemPath FullPath => _incident.FullPath;

        public RelativePath ProjectRelativePath  { get; }

        public string Status { get; }

        public string Operation { get; }
    }
}
