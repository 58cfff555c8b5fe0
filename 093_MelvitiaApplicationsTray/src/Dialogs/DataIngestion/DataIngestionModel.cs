/*
 * Wraps one set of chosen source paths: on construction it expands them, through a data set
 * gatherer, into a graph of files linked by their references plus a list of empty folders, and
 * later copies that result into a drive folder. Expansion runs once, eagerly, so construction can
 * be slow and honours the cancellation token. AddToDrive reuses the stored result and does not
 * expand the sources again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Dialogs.UploadWizard;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.IO;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal sealed class DataIngestionModel : IDataIngestionModel
    {
        private readonly IDriveDataSetAdderFactory _driveDataSetAdderFactory;
        private readonly IExpandSourceFilesResult _expandSourceFilesResults;
        private readonly IRelatedDataFolderLocatorFactory _relatedDataFolderLocatorFactory;
        private readonly IEnumerable<FileSystemPath> _sourcePaths;

        public DataIngestionModel(IDataSetGathererFactory dataSetGathererFactory, IDriveDataSetAdderFactory driveDataSetAdderFactory, IRelatedDataFolderLocatorFactory relatedDataFolderLocatorFactory, IEnumerable<FileSystemPath> sourcePaths, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            Check.IsNotNull(dataSetGathererFactory, nameof(dataSetGathererFactory));
            Check.IsNotNull(driveDataSetAdderFactory, nameof(driveDataSetAdderFactory));
            Check.IsNotNull(relatedDataFolderLocatorFactory, nameof(relatedDataFolderLocatorFactory));
            Check.IsNotNull(sourcePaths, nameof(sourcePaths));
            // An empty source list is rejected with ArgumentOutOfRangeException; the sequence is
            // enumerated here and again in AddToDrive, so it must yield the same paths each time.
            if (!sourcePaths.Any())
            {
                throw new ArgumentOutOfRangeException(nameof(sourcePaths), "Must have at least one File System Path to process");
            }

            _sourcePaths = sourcePaths;
            _driveDataSetAdderFactory = driveDataSetAdderFactory;
            _relatedDataFolderLocatorFactory = relatedDataFolderLocatorFactory;

            var dataSetGatherer =
                dataSetGathererFactory.CreateGatherer(new DataSetGathererSettings(false),
                    new LocalFileGraphFactory());
            _expandSourceFilesResults = dataSetGatherer.ExpandSourceFiles(sourcePaths, cancellationToken);
        }

        /// <summary>
        /// ExpandSourceFilesResult does not override Equals, so this is true only when the gatherer
        /// returned the shared Empty instance itself, not a separate result that merely holds
        /// nothing.
        /// </summary>
        public bool IsEmpty => ExpandSourceFilesResult.Empty.Equals(_expandSourceFilesResults);

        public IEnumerable<string> ExpandSourcePathsLocalizedErrors => _expandSourceFilesResults.ExpandFileReferencesResult.LocalizedErrors;

        public IEnumerable<FileSystemPath> ExpandedSourcePaths
        {
            get
            {
                var files = _expandSourceFilesResults.ExpandFileReferencesResult.FilesGraph.GetVertices();
                var emptyFolders = _expandSourceFilesResults.EmptyFolders;
                // Files and empty folders are merged as FileSystemPath so callers get one list of
                // everything that will be added.
                return files.Concat<FileSystemPath>(emptyFolders);
            }
        }

        public AddToDriveResults AddToDrive(FolderPath destinationFolderPath, IProgress<DriveDataSetProgress> progress, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            Check.IsNotNull(destinationFolderPath, nameof(destinationFolderPath));

            var filesToCopy = _expandSourceFilesResults.ExpandFileReferencesResult.FilesGraph.GetVertices();
            var sourceRootFolderPath = _expandSourceFilesResults.RootFolder;
            var sourceEmptyFolders = _expandSourceFilesResults.EmptyFolders;

            var driveDataSetAdder = _driveDataSetAdderFactory.CreateDataSetAdder(destinationFolderPath);
            var drive = driveDataSetAdder.MountedDrive;

            // The related data folder is worked out from the original source paths rather than the
            // expanded files, relative to the root of the drive that holds the destination.
            var workspaceDataPath = _relatedDataFolderLocatorFactory.CreateRelatedDataFolderLocator(drive).GetRelatedDataFolderRelativeToDriveRoot(_sourcePaths, destinationFolderPath);

            var references = _expandSourceFilesResults.ExpandFileReferencesResult.FilesGraph.GetEdges();
            var addDataSet = driveDataSetAdder.CreateAddDataSet(filesToCopy, sourceRootFolderPath, sourceEmptyFolders, destinationFolderPath, workspaceDataPath, references);
            // Passing false keeps the source files in place after copying.
            return driveDataSetAdder.AddToDrive(addDataSet, progress, ct, false);
        }
    }
}
