using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Applications.Tray.Properties;
using System;
using System.Collections.Generic;
using System.Threading;
using Autodesk.Common.IO;
using Melvitia.ReferenceExplorer.Interfaces;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// Implementation of model functionality for gathering references from locally cached files.
    /// </summary>
    internal class LocalDiskReferenceModel : IReferenceGathererModel
    {
        #region Private Members
        private readonly ILocalReferenceGatherer _referenceGatherer;
        private readonly IInventorProjectResolver _inventorProjectResolver;
        #endregion Private Members

        #region Constructors

        /// <summary>
        /// Neither dependency is null-checked, so a null argument only fails later when LoadGraph
        /// runs.
        /// </summary>
        public LocalDiskReferenceModel(ILocalReferenceGatherer referenceGatherer,
            IInventorProjectResolver inventorProjectResolver)
        {
            _referenceGatherer = referenceGatherer;
            _inventorProjectResolver = inventorProjectResolver;

            // The order here is the order the filters are exposed in, with the all-files entry
            // first.
            FileFilters = new[]
            {
                Resources.OpenFileFilterAllFiles,
                Resources.OpenFileFilter3dsMaxFiles,
                Resources.OpenFileFilterAutodeskAliasFiles,
                Resources.OpenFileFilterAcadFiles,
                Resources.OpenFileFilterCivilFiles,
                Resources.OpenFileFilterFeatureCAMFiles,
                Resources.OpenFileFilterInventorFiles,
                Resources.OpenFileFilterPowerInspectOMVFiles,
                Resources.OpenFileFilterPowerInspectFiles,
                Resources.OpenFileFilterPowerMillFiles,
                Resources.OpenFileFilterVREDFiles,
                Resources.OpenFileFilterSolidworksFiles
            };
        }

        #endregion Constructors

        #region IReferenceGathererModel Implementation

        /// <summary>
        /// Gets the collection of allowed file filters.
        /// </summary>
        public IEnumerable<string> FileFilters { get; private set; }

        /// <summary>
        /// Gets reference links for a specified file.
        /// </summary>
        /// <param name="filePath"> File path to get the references for. </param>
        /// <param name="parentWindowHandle"> Parent window handle for links to non-editable display. </param>
        /// <param name="cancelToken"> Cancellation token for the operation. </param>
        /// <exception cref="OperationCanceledException"><see cref="OperationCanceledException"/> if the work is cancelled. </exception>
        public ILocalReferenceGraph LoadGraph(FilePath filePath, IntPtr parentWindowHandle,
            CancellationToken cancelToken)
        {
            // Checked before resolving the project because the resolver takes a parent window
            // handle and may involve user interaction.
            cancelToken.ThrowIfCancellationRequested();
            var (isResolved, inventorProject) = _inventorProjectResolver.GetInventorProjectFile(new[] { filePath }, parentWindowHandle);
            if (!isResolved)
            {
                // An unresolved project is reported as cancellation, so callers handle it the same
                // way as a cancelled token.
                throw new OperationCanceledException();
            }
            
            // Checked again because cancellation may have been requested while the project was
            // being resolved.
            cancelToken.ThrowIfCancellationRequested();
            // Passes true and the resolved project into gathering; the token is handed on so the
            // gathering itself can also stop early.
            return _referenceGatherer.GetReferencesWithoutDuplication(filePath, true, inventorProject, cancelToken);
        }
        #endregion IReferenceGathererModel Implementation
    }
}
