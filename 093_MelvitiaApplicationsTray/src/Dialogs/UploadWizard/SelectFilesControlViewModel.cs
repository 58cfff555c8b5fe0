/*
 * Keeps the upload wizard's file-selection tree in step with the upload data model.
 * InitializeAndExpandData fills SelectCandidateNodes from the initial data set, then asks the
 * project resolver for an Inventor project file. Setting IpjSourcePath or replacing a reference
 * expands the model and rebuilds the nodes from ExpandedDataSet, adding folder indicator nodes for
 * intermediate folders. The observable collection is updated by origin-path difference. Checked
 * and enabled states are applied only after OnViewLoaded has run, and checkbox changes flow back
 * to the model through SetNodeIncluded.
 */
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Melvitia.Applications.Tray.Dialogs.DataIngestion;
using Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Wpf;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
	/// <summary>
	/// ViewModel of the controls for UploadWizard's select uploading data page.
	/// </summary>
	internal sealed class SelectFilesControlViewModel : NotifyPropertyChangedBase, ISelectFilesControlViewModel, IErrorEncountered
	{
		/// <summary>
		/// Forwards every PropertyChanged from nodes in the tree, after any IsChecked change has
		/// been written to the model.
		/// </summary>
		public event PropertyChangedEventHandler NodePropertyChanged;
		public event EventHandler<ErrorEncounteredEventArgs> ErrorEncountered;

		public ObservableCollection<SelectUploadNode> SelectCandidateNodes { get; }

		readonly IInventorProjectResolver _inventorProjectResolver;
		readonly IDataIngestionFileDialogs _fileDialogs;
		/// <summary>
		/// Until OnViewLoaded sets this, checked/enabled refreshes are skipped; OnViewLoaded then
		/// applies them to every node already present.
		/// </summary>
		bool _isViewLoaded = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="SelectFilesControlViewModel"/> class.
		/// </summary>
		/// <param name="uploadDataModel">IUploadDataModel object.</param>
		/// <param name="inventorProjectResolver">IInventorProjectResolver</param>
		/// <param name="dataIngestionFileDialogs">IDataIngestionFileDialogs object.</param>
		public SelectFilesControlViewModel(IUploadDataModel uploadDataModel,
			IInventorProjectResolver inventorProjectResolver,
			IDataIngestionFileDialogs dataIngestionFileDialogs)
		{
			Check.IsNotNull(uploadDataModel, nameof(uploadDataModel));
			Check.IsNotNull(inventorProjectResolver, nameof(inventorProjectResolver));
			Check.IsNotNull(dataIngestionFileDialogs, nameof(dataIngestionFileDialogs));

			DataModel = uploadDataModel;
			_inventorProjectResolver = inventorProjectResolver;
			_fileDialogs = dataIngestionFileDialogs;

			SelectCandidateNodes = new ObservableCollection<SelectUploadNode>();
			// Any add or remove raises PropertyChanged for SelectCandidateNodes itself, so
			// bindings to the whole collection re-evaluate.
			SelectCandidateNodes.CollectionChanged += OnExpandedTreeListNodesChanged;

			BrowseForIpjSourceCommand = new DelegateCommand<object>(BrowseForIpjSource);
		}

		void OnExpandedTreeListNodesChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			InvokePropertyChangedEvent(nameof(SelectCandidateNodes));
		}

		void InitializeTreeListNodes()
		{
			// Initial nodes have no root folder and ReferenceStatus.None, so none of them offer
			// reference replacement; folder paths get a null thumbnail.
			List<SelectUploadNode> uploadNodes = DataModel.GetInitialDataSet()
				.Select(path => new SelectUploadNode(path, null, ReferenceStatus.None, ThumbnailHelper.GetThumbnail(path)))
				.ToList();

			SynchronizeUploadNodesWithExpandedData(uploadNodes);
		}

		void UpdateSelectPageTreeListNodes()
		{
			FolderPath sourceRootFolder = DataModel.GetSourceRootFolder();
			// A null source root folder throws here, before any node is built.
			ExceptionUtils.GetNonNullOrThrow(sourceRootFolder, nameof(sourceRootFolder), $"{nameof(UpdateSelectPageTreeListNodes)}");
			List<SelectUploadNode> uploadNodes = DataModel.ExpandedDataSet
				.Select(candidate =>
				{
					var node = new SelectUploadNode(candidate.Path, sourceRootFolder, candidate.ReferenceStatus, candidate.IconSource);

					// Only Missing or Found references subscribe to the replace handler; nodes
					// with any other status cannot trigger a replacement dialog.
					switch (candidate.ReferenceStatus)
					{
						case ReferenceStatus.Missing:
						case ReferenceStatus.Found:
						{
							node.ReplaceReferenceEvent += OnReplaceReference;
						}
						break;
					}
					return node;
				})
				.ToList();

			SynchronizeUploadNodesWithExpandedData(uploadNodes);
		}

		void RefreshUploadNodesCollection(IEnumerable<SelectUploadNode> expandedNodes, ICollection<SelectUploadNode> selectUploadNodes)
		{
			// The target is cleared first, so it holds only the nodes of this pass.
			selectUploadNodes.Clear();
			var intermediateFolders = new HashSet<FolderPath>();
			var expandedNodeList = expandedNodes.ToList();
			var addedPaths = new List<string>();

			foreach (SelectUploadNode uploadNode in expandedNodeList)
			{
				uploadNode.PropertyChanged += OnUploadNodePropertyChanged;
				var importNodes = uploadNode.GetIntermediateFolders();

				intermediateFolders.UnionWith(importNodes);

				addedPaths.Add(uploadNode.OriginPath.Value);
				selectUploadNodes.Add(uploadNode);
			}

			// The HashSet merges folders shared by several nodes, so three files under the same
			// two folders yield two indicators; a folder that is itself a node's origin path gets
			// no indicator.
			var expandedLocalRootFolders = intermediateFolders.Where(f => !addedPaths.Contains(f.Value));
			foreach (FolderPath folderPath in expandedLocalRootFolders)
			{
				var folderIndicatorNode = new FolderIndicatorNode(folderPath);
				folderIndicatorNode.PropertyChanged += OnUploadNodePropertyChanged;
				selectUploadNodes.Add(folderIndicatorNode);
			}
		}

		void SynchronizeUploadNodesWithExpandedData(IEnumerable<SelectUploadNode> expandedNodes)
		{
			var expandedUploadNodes = new List<SelectUploadNode>();
			// Builds the desired set in a scratch list, then diffs it against the live collection.
			RefreshUploadNodesCollection(expandedNodes, expandedUploadNodes);

			var comparer = new SelectUploadNodeOriginPathComparer();
			// Nodes are matched by origin path: with live {a, b} and new {b, c}, a is removed, c
			// is added and b keeps its existing instance and state.
			List<SelectUploadNode> nodesToRemove = SelectCandidateNodes.Except(expandedUploadNodes, comparer).ToList();
			List<SelectUploadNode> nodesToAdd = expandedUploadNodes.Except(SelectCandidateNodes, comparer).ToList();

			nodesToRemove.ForEach(node => SelectCandidateNodes.Remove(node));
			nodesToAdd.ForEach(node => SelectCandidateNodes.Add(node));

			// Only newly added nodes get default checked/enabled values, so retained nodes keep
			// the user's choices.
			RefreshCheckedAndEnabledPropertyAfterTreeListIsReady(nodesToAdd);
		}

		public void OnViewLoaded()
		{
			_isViewLoaded = true;

			RefreshCheckedAndEnabledPropertyAfterTreeListIsReady(SelectCandidateNodes);
		}

		void RefreshCheckedAndEnabledPropertyAfterTreeListIsReady(IEnumerable<SelectUploadNode> uploadNodes)
		{
			if (!_isViewLoaded)
			{
				return;
			}

			// Folder indicator nodes are excluded; a missing file ends up unchecked and disabled,
			// any other file checked and enabled.
			IEnumerable<SelectUploadNode> visibleNodes = uploadNodes.Where(node => !(node is FolderIndicatorNode));
			foreach (SelectUploadNode node in visibleNodes)
			{
				bool IsEnabled = !node.IsFileMissing;

				node.IsChecked = IsEnabled;
				node.IsEnabled = IsEnabled;
			}
		}

		void OnReplaceReference(object sender, ReferencedFileEventArgs e)
		{
			// A null result means the dialog was cancelled, and nothing changes.
			FilePath newSourceFilePath = _fileDialogs.ShowFindNewReferenceSelectionDialog(e.OriginalPath);
			if (newSourceFilePath == null)
				return;

			try
			{
				// Replacing a reference changes the expanded set, so the tree is rebuilt straight
				// after.
				DataModel.ReplaceReference(e.OriginalPath, newSourceFilePath);
				UpdateSelectPageTreeListNodes();
			}
			catch (Exception exception) when (exception is LongPathException || exception is LocalReferenceGatheringException || exception is OperationCanceledException)
			{
				// Specific exception in case the new source file cannot be set (e.g.: Common root folder is set to it's parent and cannot be changed)
				ReportError(exception.Message, (exception is LongPathException));
			}
		}

		void OnUploadNodePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(SelectUploadNode.IsChecked))
			{
				var node = (SelectUploadNode)sender;
				// An indeterminate (null) checkbox counts as excluded.
				DataModel.SetNodeIncluded(node.OriginPath, node.IsChecked ?? false);
			}

			NodePropertyChanged?.Invoke(sender, e);
		}

		internal Task ExpandLocalDataSetAsync()
		{
			// Expand runs on a thread-pool thread; the tree is not rebuilt here, so the caller
			// must do that.
			return Task.Run(() => { DataModel?.Expand(); });
		}

		public string IpjSourcePath
		{
			get => _ipjSourcePath;
			set
			{
				// Only a changed value sets the project file, re-expands and rebuilds; assigning
				// the same path again does nothing.
				if (SetField(ref _ipjSourcePath, value))
				{
					DataModel.InventorProjectFile = new FilePath(value);
					DataModel.Expand();
					UpdateSelectPageTreeListNodes();
				}
			}
		}
		private string _ipjSourcePath = string.Empty;

		public bool IpjSourceVisible
		{
			get => _ipjSourceVisible;
			set => SetField(ref _ipjSourceVisible, value);
		}
		private bool _ipjSourceVisible = true;

		void UpdateInventorProjectSource()
		{
			List<FilePath> paths = DataModel.GetInitialDataSet()
				.Select(f => new FilePath(f.ToString()))
				.ToList();

			(bool visible, FilePath ipj) = _inventorProjectResolver.GetInventorProjectFile(paths, IntPtr.Zero);

			// Resolver result (true, null) hides the field; (true, file) shows it and fills it;
			// (false, any) shows it empty for the user to browse.
			IpjSourceVisible = !visible || ipj is not null;

			// When a project is found, the IpjSourcePath setter does the expansion; when none is
			// found but visible is true, expansion happens here; when visible is false, nothing
			// expands until a path is chosen.
			if (visible && ipj is not null)
			{
				IpjSourcePath = ipj;
			}
			else
			{
				if (visible)
				{
					DataModel.Expand();
					UpdateSelectPageTreeListNodes();
				}
			}
		}

		public ICommand BrowseForIpjSourceCommand { get; }

		void BrowseForIpjSource(object commandArguments)
		{
			// A null selection leaves the current path untouched.
			FilePath ipjSelection = _fileDialogs.ShowInventorProjectSelectionDialog();
			
			if (ipjSelection != null)
			{
				IpjSourcePath = ipjSelection;
			}
		}

		/// <summary>
		/// The page is complete when the project field is hidden or holds non-blank text.
		/// </summary>
		public bool IsRequiredDataFilled() => !IpjSourceVisible || !string.IsNullOrWhiteSpace(IpjSourcePath);

		public void InitializeAndExpandData()
		{
			// Must run on an empty tree; a second call fails this check.
			Check.IsFalse(SelectCandidateNodes.Any(), nameof(SelectCandidateNodes));

			InitializeTreeListNodes();

			UpdateInventorProjectSource();
		}

		void ReportError(string errorMessage, bool isLongPathError = false)
		{
			// Generic errors replace the exception text with a fixed message; only long-path
			// errors show their own message, under a long-path title.
			string errorTitle = Resources.ResolveErrorTitleOfGenericException;
			string errorMessageToShow = Resources.UploadErrorMessageOfGenericException;
			if (isLongPathError)
			{
				errorTitle = Resources.UploadErrorTitleOfPathTooLongException;
				errorMessageToShow = errorMessage;
			}

			var errorArgs = new ErrorEncounteredEventArgs(errorTitle, errorMessageToShow);
			ErrorEncountered?.Invoke(this, errorArgs);
		}

		private IUploadDataModel DataModel { get; }
	}
}
