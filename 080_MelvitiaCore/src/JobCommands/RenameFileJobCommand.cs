using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Core.FileSystemProperties;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Properties;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core.JobCommands
{
    /// <summary>
    /// Rename file job command
    /// </summary>
    /// <seealso cref="Melvitia.Core.JobCommands.JobCommand" />
    internal class RenameFileJobCommand : JobCommand
    {
        /// <summary>
        /// The parent folder id is resolved when the command runs, not when it is built.
        /// </summary>
        private readonly Func<IFileSystemId> _getParentFolderId;
        private readonly IPropertyCache _propertyCache;
        private readonly IRenameWizardPresenter _presenter;
        private readonly IEnumerable<FileSystemPath> _filePaths;

        /// <summary>
        /// Initializes a new instance of the <see cref="RenameFileJobCommand"/> class.
        /// </summary>
        /// <param name="parentJob">The parent job.</param>
        /// <param name="getParentFolderId">Parent folder got function.</param>
        /// <param name="propertyCache">The property cache.</param>
        /// <param name="presenter">Shows wizard of Renaming.</param>
        /// <param name="filePaths">paths of Files to be Renamed.</param>
        public RenameFileJobCommand(IJob parentJob,
            Func<IFileSystemId> getParentFolderId,
            IPropertyCache propertyCache,
            IRenameWizardPresenter presenter,
            IEnumerable<FileSystemPath> filePaths)
            : base(JobCommandId.NamingValidator, parentJob, executesSilently: false)
        {
            // Every dependency is checked at construction, so ExecuteAsync can use them without
            // null checks.
            Check.IsNotNull(parentJob, nameof(parentJob));
            Check.IsNotNull(getParentFolderId, nameof(getParentFolderId));
            Check.IsNotNull(propertyCache, nameof(propertyCache));
            Check.IsNotNull(presenter, nameof(presenter));
            Check.IsNotNull(filePaths, nameof(filePaths));

            _getParentFolderId = getParentFolderId;
            _propertyCache = propertyCache;
            _presenter = presenter;
            _filePaths = filePaths;
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public override string Title => Resources.CmdNamingValidator;
        /// <summary>
        /// Executes the specified UI result parameter.
        /// </summary>
        /// <param name="uiResultParameter">The UI result parameter.</param>
        public override async Task<object> ExecuteAsync(object uiResultParameter)
        {
            // The id is rebuilt as a FileSystemId so it matches the key type the property cache
            // lookup takes.
            var folderId = _getParentFolderId.Invoke();
            var baseFolderId = new FileSystemId(folderId.UniqueId, folderId.MetaData);
            var folder = _propertyCache.GetPropertyInformation(new List<FileSystemId> { baseFolderId });
            // An empty result or a folder with no naming standard returns false and no dialog is
            // shown.
            if (folder.Any())
            {
                // Only the first entry is used, because one folder was requested.
                var standard = folder.First().Value.NamingStandard;
                if (standard.HasNamingStandard)
                {
                    // Returns true once the dialog call completes; the rename result itself is not
                    // returned.
                    await _presenter.CreateAndShowRenameDialogAsync(standard, folderId, _filePaths);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether this instance is visible.
        /// </summary>
        /// <returns>
        /// A value indicating whether this job command is visible.
        /// </returns>
        public override bool IsVisible()
        {
            // Shown only for sync jobs whose error is a naming compliance failure, including older
            // rows upgraded when read back.
            return ParentJob.State is JobState.Error error && error.Details.IsoNonComplianceType == IsoNonComplianceType.IsoNameNonCompliant &&
                   ParentJob.Family == JobFamily.Sync;
        }
    }
}
