/*
 * Builds the local-scan troubleshooting category from one workspace scan result. Each scan issue
 * becomes an incident, and its status is derived from the job processor's current jobs for the
 * same path. The incidents are computed once, while the base constructor runs. The category then
 * watches the scanned folder and its subfolders, turning each watcher Changed event into a
 * WorkspaceModified event. FixIncidentsAsync hands the stored scan result back to the mounted
 * drive, and Dispose detaches and releases the watcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.IO;
using Melvitia.Core.JobProcessor;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Core.Troubleshooting.LocalScan
{
    /// <summary>
    /// An implementation of <see cref="IScanTroubleshootingCategory"/>.
    /// </summary>
    internal sealed class ScanTroubleshootingCategory : TroubleshootingCategory, IScanTroubleshootingCategory
    {
        /// <summary>
        /// Kept so FixIncidentsAsync applies the same scan that produced the incidents.
        /// </summary>
        private readonly IWorkspaceScanResult _scanResult;
        private readonly IMountedDrive _drive;
        private readonly IFileSystemWatcherEx _fsWatcher;

        /// <summary>
        /// Constructs the local scan category.
        /// </summary>
        public ScanTroubleshootingCategory(IMountedDrive drive, IWorkspaceScanResult scan,
            IFileSystemWatcherExFactory fsWatcherFactory, IJobProcessor jobProcessor) : base("LocalScan",
            Core.Properties.Resources.TroubleshootingCategoryUnsyncedFilesName,
            Core.Properties.Resources.TroubleshootingCategoryUnsyncedFilesDescription,
            ConfigureIncidents(scan, jobProcessor))
        {
            Check.IsNotNull(drive, nameof(drive));
            Check.IsNotNull(scan, nameof(scan));
            Check.IsNotNull(fsWatcherFactory, nameof(fsWatcherFactory));
            _drive = drive;
            _scanResult = scan;
            this.Workspace = scan.ScannedFolderPath;

            // The watcher covers the folder the scan reported, so Workspace has to be assigned
            // before this line runs.
            _fsWatcher = fsWatcherFactory.Create(Workspace);
            _fsWatcher.NotifyFilter = NotifyFilters.Attributes
                                      | NotifyFilters.CreationTime
                                      | NotifyFilters.DirectoryName
                                      | NotifyFilters.FileName
                                      | NotifyFilters.LastWrite
                                      | NotifyFilters.Security
                                      | NotifyFilters.Size;
            // The handler is attached before EnableRaisingEvents switches the watcher on, and
            // Dispose detaches it again.
            _fsWatcher.Changed += OnChanged;
            _fsWatcher.IncludeSubdirectories = true;
            _fsWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Runs inside the base constructor call, before any field is set, so it can use only its
        /// arguments. Building a list fixes the incidents and their job-derived statuses as they
        /// were at construction.
        /// </summary>
        private static IEnumerable<IScanTroubleshootingIncident> ConfigureIncidents(IWorkspaceScanResult scan,
            IJobProcessor jobProcessor)
        {
            var incidents = new List<IScanTroubleshootingIncident>();
            incidents.AddRange(scan.AllWorkspaceScanIssues().Select(s => CreateIncident(s, jobProcessor)));
            return incidents;
        }

        #region IScanTroubleshootingCategory

        /// <inheritdoc />
        public event EventHandler WorkspaceModified;

        /// <inheritdoc />
        public FolderPath Workspace { get; }

        /// <inheritdoc />
        public IEnumerable<IScanTroubleshootingIncident> ScanIncidents => Incidents.Cast<IScanTroubleshootingIncident>();

        /// <inheritdoc />
        public async Task FixIncidentsAsync()
        {
            await _drive.ApplyWorkspaceScanResultAsync(this.Workspace, null, _scanResult)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            _fsWatcher.Changed -= OnChanged;
            _fsWatcher.Dispose();
        }

        private static ScanTroubleshootingIncident CreateIncident(IWorkspaceScanEntity entity, IJobProcessor jobProcessor)
        {
            var status = ComputeIncidentStatus(entity, jobProcessor);

            return new ScanTroubleshootingIncident(entity.Path, status, entity.OperationType);
        }

        /// <summary>
        /// Starts from whether any job has the same path: no job gives ActionNeeded, a job gives
        /// InProgress. A job in the Error state overrides this with PendingConflict or Error. Only
        /// without such a job does the item state decide: IllegalInFileSystemTarget forces
        /// ActionNeeded even when a job exists, and DuplicatesSameId gives Duplicate. For example,
        /// a duplicate entry with a running job ends as Duplicate, while the same entry with a
        /// failed conflicting job ends as PendingConflict.
        /// </summary>
        private static LocalScanIncidentStatus ComputeIncidentStatus(IWorkspaceScanEntity entity, IJobProcessor jobProcessor)
        {
            // Jobs without a path are skipped, and only the first matching job counts.
            var existingJob = jobProcessor.GetJobSet().FirstOrDefault(j => j.Path != null && j.Path.Equals(entity.Path));
            var computedIncidentStatus = existingJob == null
                ? LocalScanIncidentStatus.ActionNeeded
                : LocalScanIncidentStatus.InProgress;
            if (existingJob is { State: JobState.Error state })
            {
                computedIncidentStatus = state.Details.IsConflict
                    ? LocalScanIncidentStatus.PendingConflict
                    : LocalScanIncidentStatus.Error;
            }
            else if (entity.ItemState == IWorkspaceScanResult.ItemState.IllegalInFileSystemTarget)
            {
                computedIncidentStatus = LocalScanIncidentStatus.ActionNeeded;
            }
            else if (entity.ItemState == IWorkspaceScanResult.ItemState.DuplicatesSameId)
            {
                computedIncidentStatus = LocalScanIncidentStatus.Duplicate;
            }

            return computedIncidentStatus;
        }

        /// <summary>
        /// Every Changed event, whatever its path or kind of change, is reported with empty
        /// arguments.
        /// </summary>
        private void OnChanged(object o, EventArgs e)
        {
            this.WorkspaceModified?.Invoke(this, EventArgs.Empty);
        }
        #endregion
    }
}
