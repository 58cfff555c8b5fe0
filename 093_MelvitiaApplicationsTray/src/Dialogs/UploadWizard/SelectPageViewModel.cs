/*
 * Backs the selection page of an upload wizard, where the user picks local files or folders (by
 * dialog, drag-drop or initial data), a cloud destination and, when needed, a project file. Chosen
 * paths pass a long-path check and source validation, then become the upload data model's initial
 * data set. A project file is then resolved and the set is expanded on a worker task. The model
 * reports changes through events, which this class turns into tree-node rebuilds on the UI thread
 * and into property, status and page-completion notifications. Checkbox edits on nodes flow back
 * into the model through the node manager's property-changed event.
 */
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.DataIngestion;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Applications.Tray.Wpf;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.IO;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Core.DataIngestion;
using Melvitia.Wpf;
using Melvitia.Wpf.Commands;
using DevExpress.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal sealed class SelectPageViewModel : PageBaseViewModel, ISelectInitialDataControlDataContext, ISelectFilesControlDataContext, IDataErrorInfo, ISupportServices
    {
        /// <summary>
        /// Raised at the start of OnPageCompleting with the data model and the current nodes,
        /// before any warning dialog, so handlers run even when the user then cancels.
        /// </summary>
        public event Action<IUploadDataModel, IEnumerable<ISelectUploadNode>> PageCompleting;

        /// <summary>
        /// Passed to every background Expand, ReplaceReference and GetAutoResolveFilesMap call, and
        /// to the Task.Run that hosts Expand.
        /// </summary>
        private readonly CancellationToken _cancellationToken;
        private readonly IUserInterfaceContext _userInterfaceContext;
        private readonly IInitialData _initialData;
        private readonly IUploadDataModel _dataModel;
        private readonly IShowUrlCommandFactory _showUrlCommandFactory;
        private readonly IMessageBoxBuilderFactory _messageBoxBuilderFactory;
        private readonly IDataIngestionFileDialogPresenters _fileDialogPresenters;
        private readonly IDataIngestionLocationValidator _locationValidator;
        private readonly IDragDropConverter _dragConverter;
        private readonly IInventorProjectResolver _inventorProjectResolver;
        private readonly IUploadNodeFactory _uploadNodeFactory;
        private readonly IFileSystemItemFactory _fileSystemItemFactory;
        private readonly IFileSystemUtils _fileSystemUtils;
        /// <summary>
        /// Holds the nodes bound to the tree, kept unique by SelectUploadNodeIdentityComparer; its
        /// NodePropertyChanged event carries checkbox edits back to the model.
        /// </summary>
        private readonly IObservableUniqueNodeManager<ISelectUploadNode> _selectNodeManager;
        /// <summary>
        /// While an update scope from this is open, IsPageCompleted returns false; the auto-resolve
        /// loop runs inside such a scope.
        /// </summary>
        private readonly IBulkUpdater _bulkNodeUpdater;
        private readonly IUploadWizardSettings _uploadWizardSettings;

        /// <summary>
        /// Set on the first OnPageEntered so the initial source and destination are applied only
        /// once.
        /// </summary>
        private bool _isPageEverEntered;
        private bool _showOnlyFilesWithIssuses;
        private WorkflowState _workflowState;
        private bool _inventorProjectFilePathVisible;

        public IServiceContainer ServiceContainer { get; }

        public IReadOnlyCollection<ISelectUploadNode> SelectCandidateNodes => _selectNodeManager.Nodes;

        public ImageSource DragDropImage { get; } = Resources.OpenBox.ToBitmapSource();

        public ICommand BrowseForCloudDestinationCommand { get; }
        public NonConcurrentAsyncCommand BrowseForLocalDataCommand { get; }

        public string InventorProjectFilePath => _dataModel.InventorProjectFilePath is FilePath projectFilePath ? (string)projectFilePath : String.Empty;

        private FolderPath SourceRootFolder => _dataModel.SourceRootFolder;

        public bool HasMissingReferences => _dataModel.HasMissingReferences();

        public bool ShowOnlyFilesWithIssues
        {
            // Returns false whenever the model has no missing references, even if the flag was
            // set, so both names are raised together when missing references change.
            get => _showOnlyFilesWithIssuses && HasMissingReferences;
            set => SetField(ref _showOnlyFilesWithIssuses, value);
        }

        /// <summary>
        /// Starts as Success, so no destination error shows before one is chosen;
        /// IsCloudDestinationFilledProperly still requires a non-blank path.
        /// </summary>
        private LocationValidationResult _cloudDestinationValidationResult = LocationValidationResult.Success;
        /// <summary>
        /// Cleared while a file dialog is open through CreateDropBlocker, so drops cannot start
        /// during a browse.
        /// </summary>
        private bool _allowDrop = true;

        public SelectPageViewModel(IInitialData initialData,
            IUploadDataModel uploadDataModel,
            IShowUrlCommandFactory showUrlCommandFactory,
            IMessageBoxBuilderFactory messageBoxBuilderFactory,
            IDataIngestionLocationValidator locationValidator,
            IDataIngestionFileDialogPresenters fileDialogPresenters,
            IDragDropConverter dragConverter,
            IInventorProjectResolver inventorProjectResolver,
            IUploadNodeFactory uploadNodeFactory,
            IFileSystemItemFactory fileSystemItemFactory,
            IFileSystemUtils fileSystemUtils,
            CancellationToken cancellationToken,
            IUserInterfaceContext userInterfaceContext,
            IServiceContainerFactory serviceContainerFactory,
            IBulkUpdaterFactory bulkUpdaterFactory,
            IUploadWizardSettings uploadWizardSettings)
        {
            // The bulk updater is built from the service container, so the container has to be
            // created first.
            ServiceContainer = serviceContainerFactory.Create(this);
            _bulkNodeUpdater = bulkUpdaterFactory.Create(ServiceContainer);

            _userInterfaceContext = userInterfaceContext;
            _cancellationToken = cancellationToken;
            _dataModel = uploadDataModel;
            _initialData = initialData;
            _showUrlCommandFactory = showUrlCommandFactory;
            _messageBoxBuilderFactory = messageBoxBuilderFactory;
            _locationValidator = locationValidator;
            _fileDialogPresenters = fileDialogPresenters;
            _dragConverter = dragConverter;
            _inventorProjectResolver = inventorProjectResolver;
            _uploadNodeFactory = uploadNodeFactory;
            _fileSystemItemFactory = fileSystemItemFactory;
            _fileSystemUtils = fileSystemUtils;
            _selectNodeManager = new ObservableUniqueNodeManager<ISelectUploadNode>(new SelectUploadNodeIdentityComparer());
            _uploadWizardSettings = uploadWizardSettings;

            // Any IsChecked change on a managed node is written to the model's included set in
            // OnUploadNodePropertyChanged.
            _selectNodeManager.NodePropertyChanged += OnUploadNodePropertyChanged;

            _dataModel.CloudDestinationFolderPathChanged += OnDataModelCloudDestinationFolderPathChanged;
            _dataModel.InventorProjectFileChanged += OnDataModelInventorProjectFileChanged;
            _dataModel.InventorProjectFileRequiredChanged += OnDataModelInventorProjectFileRequiredChanged;
            // Expand runs inside Task.Run, so these change events can arrive on a worker thread;
            // the handlers that rebuild nodes post that work to the UI thread.
            _dataModel.ExpandedDataSetChanged += OnDataModelExpandedDataSetChanged;
            _dataModel.IncludedDataSetChanged += OnIncludedDataSetChanged;
            _dataModel.InitialDataSetChanged += OnInitialDataSetChanged;
            _dataModel.CanAddToDriveChanged += OnDataModelCanAddToDriveChanged;

            BrowseForCloudDestinationCommand = new DelegateCommand(BrowserCloudDestinationAsync);
            BrowseForLocalDataCommand = new NonConcurrentAsyncCommand(BrowseForLocalDataAsync);
            BrowseForInventorProjectFileCommand = new NonConcurrentAsyncCommand(BrowseForInventorProjectFileAsync);
        }

        /// <summary>
        /// The included set drives NumOfIncludedFiles, which both the completion check and the
        /// status text read.
        /// </summary>
        private void OnIncludedDataSetChanged()
        {
            RaiseIsPageCompletedChangedEvent();
            RaiseStatusTextChangedEvent();
        }

        /// <summary>
        /// Rebuilds nodes without enabling them (shouldEnableNodes stays false); supported nodes
        /// are enabled later in UpdateInventorProjectFilePathAsync or by the expanded-set rebuild.
        /// </summary>
        private void OnInitialDataSetChanged()
        {
            _userInterfaceContext.BeginExecuteOnUIThread(() =>
            {
                UpdateSelectPageTreeListNodes(_dataModel.InitialDataSet);
            });
        }

        /// <summary>
        /// The rebuild is only posted, so the notifications below are raised right away and may run
        /// before the new nodes are in place.
        /// </summary>
        private void OnDataModelExpandedDataSetChanged()
        {
            _userInterfaceContext.BeginExecuteOnUIThread(() =>
            {
                UpdateSelectPageTreeListNodes(_dataModel.ExpandedDataSet, true);
            });

            InvokeHasMissingReferencesChangedEvent();

            RaiseStatusTextChangedEvent();
            RaiseIsPageCompletedChangedEvent();
        }

        private void InvokeHasMissingReferencesChangedEvent()
        {
            InvokePropertyChangedEvent(nameof(HasMissingReferences));
            InvokePropertyChangedEvent(nameof(ShowOnlyFilesWithIssues));
        }

        private void OnDataModelInventorProjectFileChanged()
        {
            InvokePropertyChangedEvent(nameof(InventorProjectFilePath));
        }

        /// <summary>
        /// Visibility also decides whether IsInventorProjectFilledIfRequired demands a project
        /// path.
        /// </summary>
        private void OnDataModelInventorProjectFileRequiredChanged(bool isInventorProjectFileNeeded)
        {
            IsInventorProjectFilePathVisible = isInventorProjectFileNeeded;
        }

        private void OnDataModelCloudDestinationFolderPathChanged()
        {
            InvokePropertyChangedEvent(nameof(CloudDestinationFolderPath));
            RaiseIsPageCompletedChangedEvent();
        }

        private void OnDataModelCanAddToDriveChanged()
        {
            RaiseIsPageCompletedChangedEvent();
        }

        /// <summary>
        /// Builds one node per candidate, copies its included state into IsChecked, and enables it
        /// only when enabling was requested, the file is present and the type is supported. For
        /// example, a missing file in the expanded set keeps its checkbox state but stays disabled.
        /// UpdateNodes then adds folder nodes above the files.
        /// </summary>
        private void UpdateSelectPageTreeListNodes(IEnumerable<IReadOnlyUploadItemCandidate> candidates, bool shouldEnableNodes = false)
        {
            var nodes = candidates.Select(candidate =>
            {
                var node = CreateUploadNode(candidate.FileSystemItem, candidate.ReferenceStatus, candidate.IsSupportedFileType, candidate.ReferencingParentsPaths);
                node.IsChecked = candidate.IsIncluded;
                node.IsEnabled = shouldEnableNodes && node != null && !node.IsFileMissing && node.IsSupportedFileType;

                return node;
            })
            .ToList();

            UpdateNodes(nodes);
        }

        private ISelectUploadNode CreateUploadNode(IFileSystemItem fileSystemItem, ReferenceStatus status, bool isSupportedFileType, IEnumerable<FilePath> referencingParents)
        {
            // Items in the initial data set are flagged to the factory as always included;
            // OnReplaceReferenceAsync is handed in as the node's callback for replacing a missing
            // reference.
            var shouldIncludeNoMatterWhat = _dataModel.IsInInitialDataSet(fileSystemItem);
            return _uploadNodeFactory.CreateSelectUploadNode(fileSystemItem, referencingParents, OnReplaceReferenceAsync, shouldIncludeNoMatterWhat, status, isSupportedFileType);
        }

        private IEnumerable<FilePath> ShowSourceSelectionDialog()
        {
            // The using restores AllowDrop when the dialog returns or throws.
            using (CreateDropBlocker())
            {
                return _fileDialogPresenters.ShowSourceSelectionDialog();
            }
        }

        private async Task BrowseForLocalDataAsync()
        {
            var fileDialogResult = ShowSourceSelectionDialog();
            // A null result means the dialog was cancelled.
            if (fileDialogResult is null)
                return;

            var fileItems = FileSystemItemUtilities.CreateFileItems(_fileSystemItemFactory, fileDialogResult);
            await SetLocalDataLocationAsync(fileItems);
        }

        /// <summary>
        /// Called only when at least one path is too long, so the count is at least 1. Exactly one
        /// gives a message naming that path; three gives the plural message with the number 3.
        /// </summary>
        private void ShowLongPathErrorMessage(IEnumerable<IFileSystemPath> fileSystemPaths)
        {
            var longPathCount = fileSystemPaths.Count(path => _fileSystemUtils.HasLongPath(path.Value));

            var longPathErrorMessage = longPathCount == 1 ?
                    string.Format(CultureInfo.CurrentCulture, Resources.UploadErrorMessageOfFilePathTooLongException, fileSystemPaths.First(path => _fileSystemUtils.HasLongPath(path.Value))) :
                    string.Format(CultureInfo.CurrentCulture, Resources.UploadErrorMessageOfFilesOrFoldersPathTooLongException, longPathCount);

            ReportError(Resources.UploadErrorTitleOfPathTooLongException, longPathErrorMessage);
        }

        /// <summary>
        /// A COMException while reading the drop data is reported as a generic error; a null path
        /// list means nothing usable was dropped and is ignored.
        /// </summary>
        public async Task OnDropLocalDataAsync(IDataObject dataobject)
        {
            IReadOnlyCollection<IFileSystemPath> fileSystemPaths;
            try
            {
                fileSystemPaths = _dragConverter.GetFileDropPaths(dataobject);
            }
            catch (COMException e)
            {
                ReportError(Resources.UploadErrorTitleOfGenericException, e.Message);
                return;
            }

            if (fileSystemPaths is null)
                return;

            await SetLocalDataLocationAsync(fileSystemPaths);
        }

        private async Task SetLocalDataLocationAsync(IEnumerable<IFileSystemPath> fileSystemPaths)
        {
            // This is a overall preventive check for all possible input situations.
            if (fileSystemPaths.Any(path => _fileSystemUtils.HasLongPath(path.Value)))
            {
                ShowLongPathErrorMessage(fileSystemPaths);
                return;
            }
            var items = FileSystemItemUtilities.CreateItems(_fileSystemItemFactory, fileSystemPaths);
            await SetLocalDataLocationAsync(items);
        }

        private async Task SetLocalDataLocationAsync(IEnumerable<IFileSystemItem> fileSystemItems)
        {
            var fileSystemPaths = FileSystemItemUtilities.AsFileSystemPaths(fileSystemItems);
            // An invalid source is reported with the validator's own message and nothing in the
            // model changes.
            var validationResult = _locationValidator.ValidateSourceWithMessage(fileSystemPaths);
            if (!validationResult.IsValidLocation)
            {
                ReportError(Resources.UploadErrorTitleOfInvalidSource, validationResult.ErrorContent);
                return;
            }

            try
            {
                // Only reference-gathering and path-too-long failures are reported here;
                // cancellation goes through IgnoreCancellationException, and any other exception
                // propagates to the caller.
                await SetLocalDataLocationImplAsync(fileSystemItems).IgnoreCancellationException();
            }
            catch (LocalReferenceGatheringException localReferenceGatheringException)
            {
                ReportError(Resources.UploadErrorTitleOfGenericException, localReferenceGatheringException.Message);
                return;
            }
            catch (PathTooLongException e)
            {
                ReportError(Resources.UploadErrorTitleOfPathTooLongException, e.Message);
                return;
            }
        }

        public WorkflowState State
        {
            get => _workflowState;
            set => SetField(ref _workflowState, value);
        }

        public bool AllowDrop
        {
            get => _allowDrop;
            set => SetField(ref _allowDrop, value);
        }

        /// <summary>
        /// The returned disposer sets AllowDrop back to true, so callers wrap dialogs in a using
        /// block.
        /// </summary>
        private IDisposable CreateDropBlocker()
        {
            AllowDrop = false;
            return new ActionDisposer(() => AllowDrop = true);
        }

        public string CloudDestinationFolderPath => _dataModel.CloudDestinationFolderPath is FolderPath destinationFolderPath ? (string)destinationFolderPath : String.Empty;

        /// <summary>
        /// Sets State to the before value for the action's duration, sets it to the after value on
        /// success, and restores the previous value and rethrows on failure. For example, Loaded
        /// goes to Loading and back to Loaded; a failed Expand returns to Loaded. Because of
        /// ConfigureAwait(false), the final assignment may run off the UI thread.
        /// </summary>
        private async Task ChangeStateBeforeAndAfterAsyncAction(WorkflowState before, WorkflowState after, Func<Task> actionAsync)
        {
            var previousState = State;
            State = before;
            try
            {
                await actionAsync().ConfigureAwait(false);
            }
            catch
            {
                State = previousState;
                throw;
            }

            State = after;
        }

        private Task ExpandLocalDataSetAsync(FilePath projectFile)
        {
            // The token is also passed to Task.Run, so a token cancelled before the task starts
            // keeps Expand from running.
            return ChangeStateBeforeAndAfterAsyncAction(WorkflowState.Loading, WorkflowState.Loaded, () => Task.Run(() => _dataModel.Expand(projectFile, _cancellationToken), _cancellationToken));
        }

        private async Task SetLocalDataLocationImplAsync(IEnumerable<IFileSystemItem> fileSystemItems)
        {
            _dataModel.SetInitialDataSet(fileSystemItems);

            // An empty initial set leaves State unchanged and skips project resolution and
            // expansion.
            if (UploadDataModelUtilities.IsInitialDataSetEmpty(_dataModel))
                return;

            State = WorkflowState.Loaded;
            await UpdateInventorProjectFilePathAsync();
        }

        /// <summary>
        /// Returns true only for the OK button; closing the dialog yields null, which counts as
        /// cancel.
        /// </summary>
        private bool WarnIfMissingReferences()
        {
            Help.CreateShowUrlLinkAndCommand(_showUrlCommandFactory, "https://help.example/view/CONNECT/{0}/?guid=Upload_Files_References_Docs_Connector", out var linkUrl, out var linkClickedCommand);

            var missingReferencesMessageBoxResult = _messageBoxBuilderFactory.Create()
                    .AddTitle(Resources.UploadWithMissingReferencesQuestionText, options => options.SetIcon(Resources.Status___Error))
                    .AddText(Resources.UploadWithMissingReferencesMessageText)
                    .AddText(Resources.AreYouSureContinueText)
                    .AddOkButton(
                        okOptions => okOptions.SetText(Resources.CommonButtonText_YesContinue))
                    .AddCancelButton(
                        cancelOptions => cancelOptions.SetText(Resources.CommonButtonText_Cancel))
                    .AddHelp(linkUrl, linkClickedCommand)
                    .Build()
                    .ShowDialog();

            return missingReferencesMessageBoxResult ?? false;
        }

        /// <summary>
        /// Same contract as WarnIfMissingReferences, with a warning icon and no help link.
        /// </summary>
        private bool WarnIfUncheckedReferences()
        {
            var uncheckedReferencesMessageBoxResult = _messageBoxBuilderFactory.Create()
                    .AddTitle(Resources.UploadWithUncheckedReferencesQuestionText, options => options.SetIcon(Resources.Status___Warning))
                    .AddText(Resources.UploadWithUncheckedReferencesMessageText)
                    .AddText(Resources.AreYouSureContinueText)
                    .AddOkButton(
                        okOptions => okOptions.SetText(Resources.CommonButtonText_YesContinue))
                    .AddCancelButton(
                        cancelOptions => cancelOptions.SetText(Resources.CommonButtonText_Cancel))
                    .Build()
                    .ShowDialog();

            return uncheckedReferencesMessageBoxResult ?? false;
        }

        /// <summary>
        /// Errors go to the wizard through RaiseErrorEncounteredEvent instead of a dialog shown
        /// here.
        /// </summary>
        private void ReportError(string errorTitle, string errorMessage)
        {
            var args = new ErrorEncounteredEventArgs(errorTitle, errorMessage);
            RaiseErrorEncounteredEvent(this, args);
        }

        public override bool OnPageCompleting()
        {
            PageCompleting?.Invoke(_dataModel, SelectCandidateNodes);

            // Missing references take precedence, so at most one warning dialog is shown; with
            // neither missing nor excluded files the page completes without asking.
            if(_dataModel.HasMissingReferences())
                return WarnIfMissingReferences();

            return _dataModel.HasExcludedFiles ? WarnIfUncheckedReferences() : true;
        }

        public override bool IsPageCompleted()
        {
            // Every condition must hold. For example, a valid destination with zero included
            // files, or an auto-resolve pass still inside a bulk update, keeps the page
            // incomplete.
            return !_bulkNodeUpdater.IsUpdating &&
                   IsCloudDestinationFilledProperly() &&
                   IsInventorProjectFilledIfRequired() &&
                   _dataModel.NumOfIncludedFiles > 0 &&
                   _dataModel.CanAddToDrive;
        }

        public override string GetStatusText()
        {
            // No counts are shown until loading has finished and State is Loaded.
            if (State != WorkflowState.Loaded)
                return String.Empty;

            return GetStatusText(_dataModel.NumOfIncludedFiles, _dataModel.NumOfMissingFiles);
        }

        public override void OnPageEntered()
        {
            if (_isPageEverEntered)
                return;

            _isPageEverEntered = true;

            // OnInitialPageEntered is async void, so this returns before the initial data is
            // applied, and the caller does not observe its exceptions.
            OnInitialPageEntered();
        }

        private async void OnInitialPageEntered()
        {
            await OnInitialPageEnteredUseInitialSourcePathsAsync();
        }

        private async Task OnInitialPageEnteredUseInitialSourcePathsAsync()
        {
            // The source is applied before the destination, and the destination is still validated
            // when there are no source paths.
            var initialSourcePaths = _initialData.SourcePaths;
            if (initialSourcePaths.Any())
                await SetLocalDataLocationAsync(initialSourcePaths);

            var destination = _initialData.DestinationPath;
            if (!(destination is null))
                ValidateAndSetCloudDestination(destination);
        }

        private FolderPath ShowDestinationSelectionDialog()
        {
            using (CreateDropBlocker())
            {
                return _fileDialogPresenters.ShowDestinationSelectionDialog();
            }
        }

        private void BrowserCloudDestinationAsync()
        {
            var result = ShowDestinationSelectionDialog();
            // A null result means the dialog was cancelled.
            if (result != null)
                ValidateAndSetCloudDestination(result);
        }

        private void ValidateAndSetCloudDestination(FolderPath destinationPath)
        {
            // The result is kept so that IDataErrorInfo and IsCloudDestinationFilledProperly can
            // read it; the model is told the path and whether it is valid.
            _cloudDestinationValidationResult = _locationValidator.ValidateDestinationWithMessage(destinationPath);
            _dataModel.SetCloudDestination(destinationPath, _cloudDestinationValidationResult.IsValidLocation);
        }

        private bool IsCloudDestinationFilledProperly() => !string.IsNullOrWhiteSpace(CloudDestinationFolderPath) && _cloudDestinationValidationResult.IsValidLocation;

        /// <summary>
        /// For each folder between SourceRootFolder and the node, creates a folder node with the
        /// node's checked and enabled state, or merges that state into an existing one.
        /// </summary>
        private void CreateFolderNodesForFileNode(ISelectUploadNode node, Dictionary<FolderPath, ISelectUploadNode> folderDictionary)
        {
            foreach (var intermediateFolderPath in node.GetIntermediateFolders(SourceRootFolder))
            {
                if (!folderDictionary.TryGetValue(intermediateFolderPath, out var folderNode))
                {
                    folderNode = CreateFolderNode(intermediateFolderPath, node.IsChecked, node.IsEnabled);
                    folderDictionary.Add(intermediateFolderPath, folderNode);
                }
                else
                {
                    UpdateFolderNodeForFileNode(folderNode, node);
                }
            }
        }

        /// <summary>
        /// The first folder node seen for a path is kept as is. A later folder node with the same
        /// path is handled like a file and only merges into its ancestors. A folder already
        /// synthesized from an earlier file keeps its place, and the real folder node with that
        /// path is not stored.
        /// </summary>
        private IEnumerable<ISelectUploadNode> CollectFolderNodesFromNodes(IEnumerable<ISelectUploadNode> nodes)
        {
            var folderDictionary = new Dictionary<FolderPath, ISelectUploadNode>();
            foreach (var node in nodes)
            {
                if (node.IsFolder)
                {
                    var nodeFolderPath = node.OriginPath.Value.ToFolderPath();
                    if (!folderDictionary.ContainsKey(nodeFolderPath))
                    {
                        folderDictionary.Add(nodeFolderPath, node);
                        continue;
                    }
                }

                CreateFolderNodesForFileNode(node, folderDictionary);
            }

            return folderDictionary.Values;
        }

        /// <summary>
        /// Disagreeing true and false states turn the folder indeterminate (null). For example, a
        /// checked folder gaining an unchecked file becomes null, and null then stays null because
        /// both tests need a definite value. IsEnabled is only ever turned on here.
        /// </summary>
        private static void UpdateFolderNodeForFileNode(ISelectUploadNode existingFolderNode, ISelectUploadNode node)
        {
            if ((node.IsChecked == true && existingFolderNode.IsChecked == false) ||
                node.IsChecked == false && existingFolderNode.IsChecked == true)
            {
                existingFolderNode.IsChecked = null;
            }

            if (node.IsEnabled)
                existingFolderNode.IsEnabled = true;
        }

        private ISelectUploadNode CreateFolderNode(FolderPath folder, bool? isChecked, bool isEnabled)
        {
            var folderItem = _fileSystemItemFactory.CreateFolderItem(folder);
            var node = _uploadNodeFactory.CreateSelectFolderNode(folderItem);
            node.IsChecked = isChecked;
            node.IsEnabled = isEnabled;
            return node;
        }

        private void UpdateNodes(IEnumerable<ISelectUploadNode> nodes)
        {
            var folderNodes = CollectFolderNodesFromNodes(nodes);
            // Folder nodes taken from the input are the same instances, so Union removes those
            // duplicates before the manager's node set is replaced.
            var allNodes = nodes.Union(folderNodes).ToList();
            _selectNodeManager.SetNodes(allNodes);
        }

        private async Task OnReplaceReferenceAsync(FilePath originalPath)
        {
            // A null result means the user cancelled choosing a new file.
            var targetFile = _fileDialogPresenters.ShowFindNewReferenceSelectionDialog(originalPath);
            if (targetFile is null)
                return;

            try
            {
                await Task.Run(() => _dataModel.ReplaceReference(originalPath, targetFile, _cancellationToken));

                // Auto-resolve is offered only when references are still missing and the user
                // confirms.
                if (!_dataModel.HasMissingReferences())
                    return;

                if(!ShowAutoResolveDialog())
                    return;

                await TryResolveOtherMissingReferencesWithSameLocationAsync(targetFile);
            }
            catch (Exception ex) when (ex is PathTooLongException || ex is LocalReferenceGatheringException || ex is OperationCanceledException)
            {
                var errorTitle = Resources.ResolveErrorTitleOfGenericException;
                var errorMessage = Resources.UploadErrorMessageOfGenericException;
                if(ex is PathTooLongException)
                {
                    errorTitle = Resources.UploadErrorTitleOfPathTooLongException;
                    errorMessage = ex.Message;
                }

                ReportError(errorTitle, errorMessage);
                return;
            }
        }

        private bool ShowAutoResolveDialog()
        {
            // The checkbox starts from the stored setting; its handler updates this local.
            bool isCheckBoxChecked = _uploadWizardSettings.IncludeSubFoldersWhenAutoResolvingMissingReferences;

            var autoResolveResult = _messageBoxBuilderFactory.Create()
                        .AddTitle(Resources.AutoResolveDialogTitile)
                        .AddText(Resources.AutoResolveDialogText1)
                        .AddCheckBox(isCheckBoxChecked, Resources.AutoResolveDialogCheckboxLabel, options =>
                        {
                            options.SetCheckedHandler((isChecked) => isCheckBoxChecked = isChecked);
                        })
                        .AddText(Resources.AutoResolveDialogText2)
                        .AddOkButton(ok => ok.SetText(Resources.CommonButtonText_YesProceed))
                        .AddCancelButton()
                        .Build()
                        .ShowDialog();

            // Saved whether the user chose OK or cancel.
            _uploadWizardSettings.IncludeSubFoldersWhenAutoResolvingMissingReferences = isCheckBoxChecked;

            return autoResolveResult ?? false;
        }

        /// <summary>
        /// Builds a map from file names to candidate files under the directory of the file just
        /// chosen, optionally including subfolders. For each missing expanded file whose name is in
        /// the map, the reference is replaced with the first candidate.
        /// </summary>
        private async Task TryResolveOtherMissingReferencesWithSameLocationAsync(FilePath resolvedFilePath)
        {
            var resolvedFileDirectory = resolvedFilePath.GetDirectoryName();
            ExceptionUtils.GetNonNullOrThrow(resolvedFileDirectory);
            var includeSubFolders = _uploadWizardSettings.IncludeSubFoldersWhenAutoResolvingMissingReferences;
            var nameToFilePathsMap = await Task.Run(() => _dataModel.GetAutoResolveFilesMap(resolvedFileDirectory, includeSubFolders, _cancellationToken));

            // The snapshot is needed because each ReplaceReference can change
            // MissingExpandedDataSet while the loop runs.
            var notIncludedMissingExpandedFiles = _dataModel.MissingExpandedDataSet.ToList();

            // The scope stays open until the method ends, so IsPageCompleted stays false for the
            // whole loop.
            using var bulkUpdater = _bulkNodeUpdater.BeginUpdate();
            foreach (var missingExpandedFile in notIncludedMissingExpandedFiles)
            {
                var missingPath = missingExpandedFile.GetPath();
                var missingName = missingPath.GetFileName().Value;
                if (nameToFilePathsMap.TryGetValue(missingName, out var candidates))
                {
                    var candidate = candidates.First();
                    await Task.Run(() => _dataModel.ReplaceReference(missingPath.Value.ToFilePath(), candidate, _cancellationToken));
                }
            }
        }

        private void OnUploadNodePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ISelectUploadNode.IsChecked))
            {
                var node = (ISelectUploadNode)sender;
                var associatedFileSystemItemPath = node.OriginPath;
                // An indeterminate (null) checkbox counts as excluded.
                var fileShouldBeIncluded = node.IsChecked ?? false;
                _dataModel.SetFileIncluded(associatedFileSystemItemPath, fileShouldBeIncluded);
            }
        }

        public bool IsInventorProjectFilePathVisible
        {
            get => _inventorProjectFilePathVisible;
            set => SetField(ref _inventorProjectFilePathVisible, value);
        }

        private async Task UpdateInventorProjectFilePathAsync()
        {
            // Only files from the initial set are given to the project resolver; folders are
            // skipped.
            var initialfiles = _dataModel.InitialDataSet.Where(f => f.FileSystemItem.IsFile).Select(f => f.FileSystemItem.Path.Value.ToFilePath()).ToList();

            var resolveResult = await Task.Run(() => _inventorProjectResolver.GetInventorProjectFile(initialfiles));
            (var IsCheckSOK, FilePath projectFile) = resolveResult;

            // Visible when the check failed or a project file was found. For example, a passing
            // check with no project file hides the field and expands with a null project file.
            IsInventorProjectFilePathVisible = !IsCheckSOK || projectFile is not null;
            if(IsCheckSOK is false)
                return;

            // Enables the supported-type nodes, which the initial-set rebuild left disabled,
            // before expansion starts.
            foreach (var node in SelectCandidateNodes)
            {
                node.IsEnabled = node.IsSupportedFileType;
            }

            await ExpandLocalDataSetAsync(projectFile);
        }

        public NonConcurrentAsyncCommand BrowseForInventorProjectFileCommand { get; }

        string IDataErrorInfo.Error => string.Empty;

        /// <summary>
        /// A missing project path is always an error; a destination error is shown only once a
        /// destination path exists.
        /// </summary>
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case nameof(InventorProjectFilePath):
                        return string.IsNullOrEmpty(InventorProjectFilePath) ? Resources.ErrorMessage_InvalidInventorProjectFilePath : string.Empty;
                    case nameof(CloudDestinationFolderPath):
                        return string.IsNullOrEmpty(CloudDestinationFolderPath) ? string.Empty : _cloudDestinationValidationResult.ErrorContent;
                }

                return string.Empty;
            }
        }

        private async Task BrowseForInventorProjectFileAsync()
        {
            var selectedFilePath = _fileDialogPresenters.ShowInventorProjectSelectionDialog();
            if (selectedFilePath is null)
                return;

            // Choosing the current project file again does nothing.
            if (selectedFilePath.Equals(_dataModel.InventorProjectFilePath))
                return;

            // Nodes are cleared before re-expanding so the tree does not show nodes from the
            // previous project file.
            _selectNodeManager.ClearNodes();

            await ExpandLocalDataSetAsync(selectedFilePath);
        }

        /// <summary>
        /// A project path is required only while the field is visible.
        /// </summary>
        private bool IsInventorProjectFilledIfRequired() => !IsInventorProjectFilePathVisible || !string.IsNullOrWhiteSpace(InventorProjectFilePath);
    }
}
