/*
 * Computes local-scan troubleshooting for one project subscription. It finds the mounted drive for
 * the subscription's drive type and scans the subscription's folder under the drive's workspace
 * location. It then wraps the scan result in a category through the factory and reports the
 * category's incidents through ScanIncidentsComputed before returning the category. Scan
 * invalidation is rethrown as a compute-incidents exception, and argument exceptions are reported
 * through DuplicateIdsEncountered and then rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Core.Drive;
using Melvitia.Core.Exceptions;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Core.Troubleshooting.LocalScan.Reporting;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Core.Troubleshooting.LocalScan
{
    /// <summary>
    /// A troubleshooting source that scans a project for things it can't sync, such as illegal names.
    /// </summary>
    internal class ScanTroubleshootingSource : ITroubleshootingSource, IScanTroubleshootingReporter
    {
        private readonly IDriveSelector _driveSelector;
        private readonly IScanTroubleshootingCategoryFactory _scanTroubleshootingCategoryFactory;

        /// <summary>
        /// Constructs an instance of the <see cref="ScanTroubleshootingSource"/> class.
        /// </summary>
        /// <param name="driveSelector">An instance of a <see cref="IDriveSelector" />.</param>
        /// <param name="scanTroubleshootingCategoryFactory">Provides an implementation of <see cref="IScanTroubleshootingCategory" />.</param>
        public ScanTroubleshootingSource(IDriveSelector driveSelector,
            IScanTroubleshootingCategoryFactory scanTroubleshootingCategoryFactory)
        {
            Check.IsNotNull(driveSelector, nameof(driveSelector));
            Check.IsNotNull(scanTroubleshootingCategoryFactory, nameof(scanTroubleshootingCategoryFactory));
            _driveSelector = driveSelector;
            _scanTroubleshootingCategoryFactory = scanTroubleshootingCategoryFactory;
        }

        /// <inheritdoc />
        public event EventHandler<ScanIncidentsCalculatedEventArgs> ScanIncidentsComputed;

        /// <inheritdoc />
        public event EventHandler<DuplicateIdsEncounteredEventArgs> DuplicateIdsEncountered;

        /// <inheritdoc />
        public async Task<IEnumerable<ITroubleshootingCategory>> ComputeIncidentsAsync(ISubscription projectSubscription,
            CancellationToken cancellationToken)
        {
            // GetNonNullOrThrow guards the drive lookup, whose result is used below without
            // further checks.
            var drive = _driveSelector.FindDriveByType(projectSubscription.DriveType)
                .GetNonNullOrThrow("drive", nameof(ComputeIncidentsAsync));
            // The subscription folder path is taken relative to the drive's workspace location;
            // for example, location Work and folder Proj\Site give Work\Proj\Site.
            var workspacePath = new FolderPath(Path.Combine(drive.Settings.WorkspaceLocation,
                projectSubscription.SubscriptionFolderPath));

            try
            {
                var scanFile = await drive.ScanWorkspaceAsync(
                    ScanSource.All,
                    workspacePath,
                    null,
                    cancellationToken).ConfigureAwait(false);

                // The returned category holds a live file watcher on the workspace until it is
                // disposed.
                var category = _scanTroubleshootingCategoryFactory.Create(drive, scanFile);

                var eventArgs = new ScanIncidentsCalculatedEventArgs(projectSubscription,
                    category.Incidents.Cast<IScanTroubleshootingIncident>());
                // The event is raised synchronously, before the category is returned, and carries
                // the same incidents the category holds.
                this.ScanIncidentsComputed?.Invoke(this, eventArgs);

                return new[] { category };
            }
            catch (WorkspaceScanInvalidatedException ex)
            {
                // The original exception stays as the inner exception, and its Path names the item
                // that changed during the scan.
                throw new ComputeIncidentsInvalidatedException(
                    $"Failed to scan workspace because local file activity on {ex.Path} occurred during the scan.", ex);
            }
            catch (ArgumentException ex)
            {
                // Every ArgumentException from the try block is reported as a duplicate-IDs event,
                // and the bare throw then rethrows it with its stack trace.
                this.DuplicateIdsEncountered?.Invoke(this, new DuplicateIdsEncounteredEventArgs(ex));
                throw;
            }
        }
    }
}
