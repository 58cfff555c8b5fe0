/*
 * Builds the tree of upload nodes shown on the upload wizard's review page. Each time the page is
 * entered, the node manager is cleared and refilled in stages. First come root nodes built from
 * the sorted root folder mappings. Then each included item of the model's expanded data set gets a
 * file or folder node whose cloud destination lies under either the related-data root or the cloud
 * root. Last, intermediate folders not yet present are added as folder nodes. Initialize reads
 * both root destinations from the model and must run before nodes are built: the constructor calls
 * it, and later page entries call it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Autodesk.Common.IO;
using Autodesk.Common.Exceptions;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes;
using Melvitia.Common.Utilities.IO;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using Autodesk.Common;
using Melvitia.Wpf;
using Melvitia.Common.Utilities.ExtensionMethods;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    [SuppressMessage("CodeQuality", "IDE0051:Remove unused private members", Justification = "Is used in XAML")]
    internal sealed class ReviewPageViewModel : PageBaseViewModel
    {
        private readonly IUploadDataModel _model;
        private readonly IUploadNodeFactory _uploadNodeFactory;
        private readonly IFileSystemItemFactory _fileSystemItemFactory;
        private readonly IReviewUploadNodeUtilities _reviewUploadNodeUtilities;
        private readonly FolderPath _sourceRootFolder;
        private readonly IObservableUniqueNodeManager<IUploadNode> _reviewNodeManager;
        /// <summary>
        /// Set by Initialize and non-null afterwards, because Initialize throws when the model
        /// gives no value; the null-forgiving uses below rely on this.
        /// </summary>
        [CanBeNull] private FolderRelativePath _cloudRootFolder;
        [CanBeNull] private FolderRelativePath _relatedDataCloudRootFolder;
        /// <summary>
        /// False until the first OnPageEntered, which lets that first call skip repeating the
        /// constructor's Initialize.
        /// </summary>
        private bool _isPageEverEntered;

        public IReadOnlyCollection<IUploadNode> ReviewCandidateNodes => _reviewNodeManager.Nodes;

        public ReviewPageViewModel(IUploadDataModel model, IUploadNodeFactory uploadNodeFactory, IFileSystemItemFactory fileSystemItemFactory, IReviewUploadNodeUtilities reviewUploadNodeUtilities)
        {
            Check.IsNotNull(model, nameof(model));
            Check.IsNotNull(uploadNodeFactory, nameof(uploadNodeFactory));
            Check.IsNotNull(fileSystemItemFactory, nameof(fileSystemItemFactory));
            Check.IsNotNull(reviewUploadNodeUtilities, nameof(reviewUploadNodeUtilities));

            _model = model;
            _uploadNodeFactory = uploadNodeFactory;
            _fileSystemItemFactory = fileSystemItemFactory;
            _reviewUploadNodeUtilities = reviewUploadNodeUtilities;
            // ReviewNodeComparer decides which nodes the manager treats as the same; TryAddNode
            // uses the bool result of AddNode to detect a rejected node.
            _reviewNodeManager = new ObservableUniqueNodeManager<IUploadNode>(new ReviewNodeComparer());
            var sourceRootFolder = _model.SourceRootFolder;
            // The source root folder is required, so a null value throws here before Initialize
            // reads the destinations.
            sourceRootFolder.GetNonNullOrThrow(nameof(sourceRootFolder));
            _sourceRootFolder = sourceRootFolder;
            Initialize();
        }

        /// <summary>
        /// Throws if either destination is null, so both fields are non-null on return, as the
        /// attribute tells the compiler. It also resets HasRelatedData, which
        /// UpdateReviewPageTreeListNodes sets again when an included item maps into the
        /// related-data tree.
        /// </summary>
        [MemberNotNull(nameof(_cloudRootFolder), nameof(_relatedDataCloudRootFolder))]
        private void Initialize()
        {
            var folderRelativeDestination = _model.FolderRelativeDestination;
            var relatedDataFolderRelativeDestination = _model.GetRelatedDataFolderRelativeDestinationWithDriveHeader();
            folderRelativeDestination.GetNonNullOrThrow(nameof(folderRelativeDestination));
            relatedDataFolderRelativeDestination.GetNonNullOrThrow(nameof(relatedDataFolderRelativeDestination));
            _model.HasRelatedData = false;
            _cloudRootFolder = folderRelativeDestination;
            _relatedDataCloudRootFolder = relatedDataFolderRelativeDestination;
        }

        /// <summary>
        /// Starts from the mapping of the local source root to the cloud root, then lets
        /// ExtractIntermediateFolderMappings add more mappings into the same set, beginning from an
        /// empty relative path.
        /// </summary>
        private HashSet<FileSystemMapping> GetRootFolderMappings()
        {
            var fileSystemMappings = new HashSet<FileSystemMapping>();
            var sourceMapping = new FileSystemMapping(_fileSystemItemFactory.CreateFolderItem(_sourceRootFolder), _cloudRootFolder);
            fileSystemMappings.Add(sourceMapping);
            var emptyRelativePath = new RelativePath(string.Empty);
            _reviewUploadNodeUtilities.ExtractIntermediateFolderMappings(sourceMapping, emptyRelativePath, fileSystemMappings);

            return fileSystemMappings;
        }

        private (IEnumerable<IUploadNode> rootNodes, RelativePath projectRelativePath, IEnumerable<RelativePath> addedFolders) CreateRootNodes()
        {
            var rootFolderMappings = GetRootFolderMappings();
            // Sorting by destination string puts a parent path ahead of the longer paths that
            // extend it, and the code takes the first three entries as connector, hub and project
            // levels.
            var paths = rootFolderMappings.OrderBy(m => m.Destination.Value).ToList();

            // With fewer than three mappings there are no connector, hub and project entries to
            // index, so the hierarchy is rejected.
            if (rootFolderMappings.Count < 3)
            {
                throw new InvalidDataException("wrong root folder hierarchy.");
            }

            var rootNodes = new List<IUploadNode>();
            var addedFolders = new List<RelativePath>();
            var stopIndex = rootFolderMappings.Count;

            var cloudDestinationFolderPath = _model.CloudDestinationFolderPath;
            cloudDestinationFolderPath.GetNonNullOrThrow(nameof(cloudDestinationFolderPath));
            // The connector node pairs the shallowest destination with the model's cloud
            // destination folder path, which must be non-null.
            var connectorNode = _uploadNodeFactory.CreateConnectorRootIndicatorNode(paths[0].Destination, cloudDestinationFolderPath);
            rootNodes.Add(connectorNode);

            var hubRootNode = _uploadNodeFactory.CreateHubRootNode(paths[1].Destination);
            rootNodes.Add(hubRootNode);

            var projectPath = paths[2].Destination;
            var projectNode = _uploadNodeFactory.CreateProjectNode(projectPath);
            rootNodes.Add(projectNode);

            // Each mapping after the project becomes a review folder node. For example, with five
            // sorted mappings, indices 3 and 4 become folder nodes, and their destinations are
            // recorded so later steps do not add those folders twice.
            for (var currentIndex = 3; currentIndex < stopIndex; currentIndex++)
            {
                var sourceFileSys = paths[currentIndex].Source;
                var cloudRelPath = paths[currentIndex].Destination;
                var mapping = new FileSystemMapping(sourceFileSys, cloudRelPath);
                var reviewNode = _uploadNodeFactory.CreateReviewFolderNode(mapping);

                rootNodes.Add(reviewNode);
                addedFolders.Add(cloudRelPath);
            }

            return (rootNodes, projectPath, addedFolders);
        }

        /// <summary>
        /// Works out where a local item goes in the cloud. When isRelatedData comes back true, the
        /// resolved path is the destination as it stands. Otherwise the relative path is joined
        /// onto the cloud root with Path.Combine. A null destination throws before the mapping is
        /// built.
        /// </summary>
        private (bool isRelatedData, FileSystemMapping mapping) CreateFileMapping(IFileSystemItem sourceItem, [DisallowNull] FolderPath sourceRootFolder)
        {
            var emptyRelativePath = new RelativePath(string.Empty);
            var similarRoot = new Mapping<string, string>("*", _relatedDataCloudRootFolder!); // if source file was not in the related data tree, compute a relative destination hypothetically as if it were 
            var potentialRelativeDestinations = new[] { similarRoot };
            var relatedDataRelativePath = Autodesk.Common.IO.Directory.TryGetRelativePathFromFullPath(sourceRootFolder, sourceItem.Path.Value, potentialRelativeDestinations, emptyRelativePath, out var isRelatedData, maxRecursion: int.MaxValue);
            var destination = isRelatedData ? relatedDataRelativePath : Path.Combine(_cloudRootFolder!.Value, relatedDataRelativePath);
            destination.GetNonNullOrThrow(nameof(destination));
            var mapping = new FileSystemMapping(sourceItem, destination.ToRelativePath());

            return (isRelatedData, mapping);
        }

        /// <summary>
        /// Clearing first means each entry rebuilds the tree from the model's current state rather
        /// than adding to an earlier pass.
        /// </summary>
        private void UpdateReviewPageTreeListNodes()
        {
            _reviewNodeManager.ClearNodes();
            _model.HasRelatedData = false;

            (var rootNodes, var projectRelativePath, var addedFolders) = CreateRootNodes();

            _reviewNodeManager.AddNodes(rootNodes);
            var addedFoldersList = addedFolders.ToList();

            // Compared by destination only, so an intermediate folder shared by several items is
            // kept once even if its sources differ.
            var dataFolderMappings = new HashSet<FileSystemMapping>(new FileSystemMappingDestinationComparer());

            // Only items marked as included become nodes.
            foreach (var candidate in _model.ExpandedDataSet.Where(c => c.IsIncluded).Select(c => c.FileSystemItem))
            {
                (var isRelatedData, var cloudMapping) = CreateFileMapping(candidate, _sourceRootFolder);
                // Intermediate folders of related-data items are computed up to the related-data
                // root, and those of other items up to the cloud root.
                var attachmentRootFolder = isRelatedData ? _relatedDataCloudRootFolder : _cloudRootFolder;
                var node = cloudMapping.Source.GetNonNullOrThrow(nameof(cloudMapping.Source)).IsFolder() ? _uploadNodeFactory.CreateReviewFolderNode(cloudMapping) : _uploadNodeFactory.CreateReviewUploadNode(cloudMapping);

                if (isRelatedData)
                {
                    _model.HasRelatedData = true;
                }

                _reviewNodeManager.AddNode(node);
                // Recording each item's destination stops the final loop from adding a folder node
                // where an item node already sits.
                addedFoldersList.Add(cloudMapping.Destination);

                var maps = _reviewUploadNodeUtilities.GetIntermediateFolderMappings(node, attachmentRootFolder!);
                dataFolderMappings.UnionWith(maps);
            }

            // The related-data root gets its own node only if some included item mapped there and
            // that root differs from the cloud root. Its intermediate folders are taken relative
            // to the project path.
            if (_model.HasRelatedData && !_relatedDataCloudRootFolder.Equals(_cloudRootFolder))
            {
                var relatedDataNode = _uploadNodeFactory.CreateRelatedDataNode(_relatedDataCloudRootFolder!);
                TryAddNode(relatedDataNode);
                addedFoldersList.Add(_relatedDataCloudRootFolder!);

                var relatedDataMaps = _reviewUploadNodeUtilities.GetIntermediateFolderMappings(relatedDataNode, projectRelativePath);
                dataFolderMappings.UnionWith(relatedDataMaps);
            }

            // Adds folder nodes for intermediate destinations that no root, item or related-data
            // node already covers; a rejected one raises DuplicateNodeAddAttempted through
            // TryAddNode.
            foreach (var missingData in dataFolderMappings.Where(f => !addedFoldersList.Contains(f.Destination)))
            {
                var node = new FileSystemMapping(missingData.Source, missingData.Destination);

                var mapping = _uploadNodeFactory.CreateReviewFolderNode(node);
                TryAddNode(mapping);
            }
        }

        /// <summary>
        /// Raises DuplicateNodeAddAttempted with the node when AddNode returns false; if nothing
        /// subscribes, the rejection is silent.
        /// </summary>
        private void TryAddNode(IUploadNode node)
        {
            if (!_reviewNodeManager.AddNode(node))
            {
                DuplicateNodeAddAttempted?.Invoke(node);
            }
        }

        public event Action<IUploadNode>? DuplicateNodeAddAttempted;

        /// <summary>
        /// The review page never blocks moving on, because both the completing hook and the
        /// completion check return true.
        /// </summary>
        public override bool OnPageCompleting()
        {
            return true;
        }

        public override bool IsPageCompleted()
        {
            return true;
        }

        /// <summary>
        /// Reports the model's count of included files through the GetStatusText overload that
        /// takes a count.
        /// </summary>
        public override string GetStatusText()
        {
            return GetStatusText(_model.NumOfIncludedFiles);
        }

        /// <summary>
        /// The first entry skips Initialize because the constructor already ran it. Later entries
        /// re-read the destinations so the rebuilt tree uses the model's current values.
        /// </summary>
        public override void OnPageEntered()
        {
            if (_isPageEverEntered)
            {
                Initialize();
            }

            _isPageEverEntered = true;
            UpdateReviewPageTreeListNodes();
        }
    }
}
