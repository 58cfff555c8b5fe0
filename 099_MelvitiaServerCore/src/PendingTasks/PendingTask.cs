using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Common.Windows.Imaging;
using Autodesk.Extensions;

using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using ExecutionContext = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ExecutionContext;
using Melvitia.Common.Utilities;
using System.Collections.Immutable;
using ILogger = Autodesk.Common.Logging.ILogger;
using RelativePath = Autodesk.Common.IO.RelativePath;
using LogType = Autodesk.Common.Logging.LogType;
using Item = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.Item;

namespace Melvitia.Server.Core.PendingTasks
{
	/// <summary>
	/// A collection of files that are waiting to execute an action for a provider.
	/// </summary>
	[DataContract]
	public abstract class PendingTask : INotifyPropertyChanged
	{
		/// <summary>
		/// The state is written as its enum name rather than as the enum itself, so an unknown or
		/// retired name can be mapped on load instead of failing the whole read.
		/// </summary>
		[DataMember(Name = "State")]                        //"State" added while refactoring to avoid having to make the entire property setter be a breaking change
		private string _stateForSerialization = "";

		[DataMember(Name = "ErrorMessage")]                 //This is to preserve the serialization attribute from previous versions. Same reason as seen above.
		private string _errorMessageForSerialization;

		/// <summary>
		/// Records whether the AllowAutoRetry setter ran, so that deserialization can tell a stored
		/// value from a field the data never held.
		/// </summary>
		private bool _allowAutoRetryCalled;
		private bool _allowAutoRetry;

		/// <summary>
		/// Never null: the PendingTaskFiles setter turns null into an empty list.
		/// </summary>
		private List<PendingTaskFile> _pendingTaskFiles = new List<PendingTaskFile>();

		[DataMember(Name = "Hidden")]
		private bool _hidden;

		private TaskState _state;

		/// <summary>
		/// The execution context in which this pending task has been run or
		/// scheduled to run.
		/// </summary>
		/// <value>
		/// The execution context that may be used by the derived class to
		/// maintain the required information to pass to the desktop connector
		/// service when executing this pending task.
		/// </value>
		internal CoreExecutionContext SharedExecutionContext { get; set; }

		private IPendingTasksManagerInternal _pendingTaskManager;
		private IDesktopConnectorServiceInternal _desktopConnectorService;

		#region PROPERTIES

		/// <summary>
		/// Gets a file names of files included in this task.
		/// </summary>
		[DataMember]
		public Guid TaskId { get; internal set; }

		/// <summary>
		/// Gets an error message that explains why task has failed. Null if no error occurred.
		/// </summary>
		//This property is not datamember that is serialized because it causes the serialization to break. The streamingContext type passed
		//to the OnSerializing method is an issue noted in REVIT-908418
		public string ErrorMessage { get; internal set; }

		/// <summary>
		/// Gets the files included in the task.
		/// </summary>
		[DataMember]
		public IEnumerable<PendingTaskFile> PendingTaskFiles
		{
			get => _pendingTaskFiles;
			internal set
			{
				if (value != null)
				{
					_pendingTaskFiles = value.ToList();
				}
				else
				{
					_pendingTaskFiles = new List<PendingTaskFile>();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the task should start immediately.
		/// </summary>
		/// <value>True if task should start immediately, false otherwise.</value>
		public bool RunImmediately { get; protected set; }

		/// <summary>
		/// Gets or sets a value indicating whether the task should warn user when a task fails.
		/// </summary>
		/// <value>True if the task should warn user, false otherwise.</value>
		public bool WarnOnFailure { get; set; }

		/// <summary>
		/// Gets the time at which the task was created.
		/// </summary>
		[DataMember]
		public DateTime Time { get; internal set; }

		/// <summary>
		/// Gets a user-friendly string of action like "Upload", "CheckOut", "Download",...
		/// </summary>
		[DataMember]
		public string Action { get; internal set; }

		/// <summary>
		/// Gets or sets a value indicating whether task may be automatically retried.
		/// </summary>
		/// <value>True if task may be automatically retried, false otherwise.</value>
		[DataMember]
		public bool AllowAutoRetry
		{
			// The setter also sets _allowAutoRetryCalled; writing _allowAutoRetry directly would
			// make OnDeserialized overwrite the value with true.
			get => _allowAutoRetry;
			set
			{
				_allowAutoRetry = value;
				_allowAutoRetryCalled = true;
			}
		}

		#endregion

		[OnSerializing]
		private void OnSerializing(StreamingContext context)
		{
			// The state and error message are copied into the serialized fields just before
			// writing, because _state and ErrorMessage are not data members themselves.
			_stateForSerialization = _state.ToString();
			// A NUL character becomes the text "[0x00]", so "a\0b" is stored as "a[0x00]b"; the
			// swap is not undone on load.
			_errorMessageForSerialization = SanitizeStringForSerialization(ErrorMessage);
		}


		[OnDeserialized]
		private void OnDeserialized(StreamingContext c)
		{
			// The setter runs during deserialization only if the data held AllowAutoRetry, so
			// older data with no such field defaults to allowing retries.
			if (!_allowAutoRetryCalled)
			{
				AllowAutoRetry = true;
			}
			// This throws SerializationException for any name other than a TaskState or "Idle",
			// which fails the whole deserialization.
			_state = DeserializeTaskState(_stateForSerialization);
			ErrorMessage = _errorMessageForSerialization;
		}

		private static string SanitizeStringForSerialization(string errorMessage)
		{
			// Null passes through unchanged.
			return errorMessage?.Replace("\0", "[0x00]");
		}
		/// <summary>
		/// For backwards compatibility when upgrading from 3.6.0 to 3.7.0, the task state "Idle" needs to be deserialized into "Scheduled".
		/// </summary>
		/// <param name="stateAsSerializationString">The value containint the serialized 'TaskState' stored as a 'string'.</param>
		/// <returns>The deserialized equivalent of 'stateAsSerializationString' as a 'TaskState'.</returns>
		private static TaskState DeserializeTaskState(string stateAsSerializationString)
		{
			TaskState deserializedValue;
			if (Enum.TryParse(stateAsSerializationString, out deserializedValue))
			{
				return deserializedValue;
			}

			// Tried only after Enum.TryParse fails, so a real TaskState named "Idle" would win
			// over this mapping.
			if (stateAsSerializationString.Equals("Idle", StringComparison.Ordinal))
			{
				return TaskState.Scheduled;
			}

			// Cannot deserialize any other TaskState: surface this failure back to the caller;
			throw new SerializationException(String.Format(CultureInfo.InvariantCulture, "Invalid value '{0}' cannot be deserialized into a corresponding 'TaskState'", stateAsSerializationString));
		}

		internal PendingTask(IDesktopConnectorServiceInternal service, IPendingTasksManagerInternal pendingTasksManager, Guid dataSourceId)
		{
			Check.IsNotNull(service, nameof(service));
			Check.IsNotNull(pendingTasksManager, nameof(pendingTasksManager));

			// A new Guid and the local creation time are set here only; deserialized tasks keep
			// their stored values because this constructor does not run for them.
			TaskId = Guid.NewGuid();
			Time = DateTime.Now;
			_desktopConnectorService = service;
			DataSourceId = dataSourceId;
			_pendingTaskManager = pendingTasksManager;
			Hidden = false;

			RunImmediately = false;
			WarnOnFailure = true;
			// Derived constructors may override these defaults after this base constructor runs;
			// SetLockStatusPendingTask turns auto-retry off.
			AllowAutoRetry = true;

			Logger = Utils.Logging.Logger?.CreateContextLogger(Tags.PendingTasks, null);
		}

		/// <summary>
		/// Constructor for duck-typing while serializiing/deserializing PendingTask objects
		/// </summary>
		protected PendingTask()
		{
			// The serializer does not run constructors, so Logger can be null on a deserialized
			// task; every use goes through "?.".
			Logger = Utils.Logging.Logger?.CreateContextLogger(Tags.PendingTasks, null);
		}

		/// <summary>
		/// Gets or sets a value indicating if this task is hidden in the desktop connector UI.
		/// </summary>
		public bool Hidden
		{
			get => _hidden;
			set
			{
				// An unchanged value returns early, so the manager is told only about real
				// changes.
				if (_hidden == value)
				{
					return;
				}

				_hidden = value;
				// This throws if no manager is set, so Hidden cannot be changed on a task that has
				// none yet.
				PendingTasksManager.TaskHiddenUpdated(this);
			}
		}

		/// <summary>
		/// Contains the last known state of the pending task.  This might not be the current state of the connection.
		/// </summary>
		public TaskState State 
		{
			get => _state;
			internal set
			{
				_state = value;
				OnPropertyChanged(nameof(State));
			}
		}

		protected ILogger Logger { get; }

		/// <summary>
		/// If the drive or provider cannot be found, the task hides itself and returns an error
		/// text instead of throwing.
		/// </summary>
		protected string BaseSource()
		{
			string baseSource;
			if (!TryGetBaseSource(out baseSource) || baseSource == null)
			{
				Hidden = true;
				return Resources.PendingTaskErrorText;
			}
			return baseSource;
		}

		private bool TryGetBaseSource(out string baseSource)
		{
			baseSource = null;
			// This checks the raw field because the DesktopConnectorService getter would throw
			// when it is null.
			if (_desktopConnectorService == null)
				return false;
			//Efficiently checks to make sure we have a connection the drive
			// that is required before asking for things like, the provider!
			// as this can be really slow if the drive does not exist!
			if (!DesktopConnectorService.ProviderExists(DataSourceId))
			{
				return false;
			}

			ICoreProvider provider = DesktopConnectorService.GetProviderByIdOrNull(DataSourceId);
			if (provider == null)
			{
				return false;
			}

			baseSource = provider.Name;
			return true;
		}

		public virtual string Source => BaseSource();

		/// <summary>
		/// Gets or sets a value indicating the datasource the pending task record belongs to.
		/// </summary>
		[DataMember]
		public Guid DataSourceId { get; internal set; }

		internal IPendingTasksManagerInternal PendingTasksManager
		{
			// Deserialized tasks have no manager until one is assigned; reading this before then
			// throws.
			get => _pendingTaskManager.GetNonNullOrThrow(nameof(_pendingTaskManager));
			set
			{
				value.IsNotNull(nameof(value));
				_pendingTaskManager = value;
			}
		}

		internal IDesktopConnectorServiceInternal DesktopConnectorService
		{
			get => _desktopConnectorService.GetNonNullOrThrow(nameof(_desktopConnectorService));
			set
			{
				value.IsNotNull(nameof(value));
				_desktopConnectorService = value;
			}
		}

		/// <summary>
		/// Gets the list of PendingTaskFiles included in the task.
		/// </summary>
		protected ICollection<PendingTaskFile> PendingTaskFileCollection => _pendingTaskFiles;

		/// <summary>
		/// Takes the given files out of the task and has the manager save the changed task.
		/// </summary>
		public void RemoveFiles(IEnumerable<PendingTaskFile> files)
		{
			var toRemove = new HashSet<PendingTaskFile>(files);
			_pendingTaskFiles.RemoveAll(toRemove.Contains);
			PendingTasksManager.SaveState();
			OnPropertyChanged(nameof(PendingTaskFiles));
		}

		/// <summary>
		/// Reset all of the PendingTaskFiles that comprise the task.
		/// </summary>
		protected void ResetPendingTaskFiles()
		{
			this._pendingTaskFiles = new List<PendingTaskFile>();
		}

		internal abstract IEnumerable<RelativePath> PotentialUploadFiles();

		/// <summary>
		/// Applies the task.
		/// </summary>
		/// <param name="parentWindow">The parent window.</param>
		/// <returns>True if the task was applied successfully, false otherwise.</returns>
		internal abstract bool Apply(IntPtr parentWindow);

		/// <summary>
		/// Returns all of the actual Items that correspond to the PendingTaskFiles contained in this PendingTask.
		/// </summary>
		/// <param name="parentWindowHandle">The parent window handle for the window that will show any potential UI.</param>
		/// <returns>All of the actual Items that correspond to the PendingTaskFiles contained in this PendingTask.</returns>
		public virtual IDictionary<PendingTaskFile, Item> GetItemsForPendingTasks(IntPtr parentWindowHandle)
		{
			// This throws on two files whose paths differ only in case, since the keys ignore
			// case.
			var pendingTaskFilesByRelativePath = PendingTaskFiles.ToDictionary(i => i.RelativePath.Value, i => i, StringComparer.OrdinalIgnoreCase);
			var actualItemMap = DesktopConnectorService.GetItemMapByPathsLegacy(new CoreExecutionContext(parentWindowHandle), DataSourceId, pendingTaskFilesByRelativePath.Keys);
			var result = new Dictionary<PendingTaskFile, Item>();
			// Only paths that were requested are kept; paths the service does not return are left
			// out of the result.
			foreach (var keyValuePair in actualItemMap
					.Where(i => pendingTaskFilesByRelativePath.ContainsKey(i.Key)))
			{
				result[pendingTaskFilesByRelativePath[keyValuePair.Key]] = keyValuePair.Value;
			}

			return result;
		}

		public virtual IDictionary<Item, string> GetLocalStateForItems(IntPtr parentWindowHandle, IEnumerable<Item> items)
		{
			// Items must have relative paths that are unique regardless of case, or ToDictionary
			// throws.
			var itemsByRelativePath = items.ToDictionary(i => i.RelativePath, i => i, StringComparer.OrdinalIgnoreCase);
			var itemIds = items.Select(i => i.Id).ToArray();
			PropertyValues values = DesktopConnectorService.GetProperties(
				new ExecutionContext() {ParentWindowHandle = parentWindowHandle}, 
				itemIds, 
				new[] {"DesktopConnector.Core.LocalState"},
				new PropertySettings());
			var result = new Dictionary<Item, string>();
			foreach (var propertyValue in values.Values.Where(p => itemsByRelativePath.ContainsKey(p.RelativePath)))
			{
				// A property value with a null DisplayValue throws instead of being skipped.
				object displayValue = propertyValue.DisplayValue.GetNonNullOrThrow(nameof(propertyValue.DisplayValue), nameof(PendingTask.GetLocalStateForItems));
				result[itemsByRelativePath[propertyValue.RelativePath]] = displayValue.ToString();
			}

			return result;
		}

		/// <summary>
		/// Gets the icons for items.
		/// </summary>
		/// <param name="parentWindowHandle">The parent window handle for the window that will show any potential UI.</param>
		/// <param name="items">The items.</param>
		public virtual IDictionary<Item, Func<Icon>> GetIconFuncsForItems(IntPtr parentWindowHandle, IEnumerable<Item> items)
		{
			var result = new Dictionary<Item, Func<Icon>>();
			// A null or empty items list returns an empty map without calling the service.
			if (items == null || items.Any() == false)
			{
				return result;
			}

			var itemIds = items.Select(i => i.Id);
			var context = new ExecutionContext()
			{
				ParentWindowHandle = parentWindowHandle
			};

			foreach (var coreItem in DesktopConnectorService.CoreItemsFromIds(context, itemIds))
			{
				// The icon is built only when the function is called, not while the map is filled.
				Func<Icon> iconFunc = () => GetIconForItem(coreItem);
				Guid drive = coreItem.DataSourceId;

				var shellItem = global::Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DesktopConnectorService.ShellItemFromCoreItem(PendingTaskUtil.GetProviderById(DesktopConnectorService, drive), coreItem);
				// The key is a shell item rebuilt from the core item, not the caller's Item
				// instance, so the lookup depends on how Item defines equality.
				result[shellItem] = iconFunc;
			}

			return result;
		}

		private static Icon GetIconForItem(CoreItem coreItem)
		{
			IconFile iconFile = coreItem.MainItem.IconFile;
			// If the item has no icon, it falls back to the large shell icon for the file
			// extension.
			Icon icon = iconFile.ToIcon();
			if (icon != null)
			{
				return icon;
			}

			string extension = Path.GetExtension((string)coreItem.RelativePath);
			return ThumbnailAndIconUtilities.GetIcon(extension, ThumbnailAndIconUtilities.IconSize.Large);
		}


		/// <summary>
		/// Gets the icons for items.
		/// </summary>
		/// <param name="parentWindowHandle">The parent window handle for the window that will show any potential UI.</param>
		/// <param name="items">The items.</param>
		public virtual IReadOnlyDictionary<Item, byte[]> GetThumbnailsForItems(IntPtr parentWindowHandle, IEnumerable<Item> items)
		{
			var results = new Dictionary<Item, byte[]>();
			if (items == null || items.Any() == false)
			{
				// The empty case returns an immutable dictionary, unlike the mutable Dictionary
				// returned otherwise.
				return ImmutableDictionary<Item, byte[]>.Empty;
			}
			var concurrent = new ConcurrentDictionary<Item, byte[]>();
			// At most four thumbnail requests run at the same time.
			var parallelOptions = new ParallelOptions()
			{
				MaxDegreeOfParallelism = 4
			};

			Parallel.ForEach(items, parallelOptions, item =>
			{
				var response = DesktopConnectorService.GetThumbnailLegacy(
					new ExecutionContext()
					{
						ParentWindowHandle = parentWindowHandle
					}, 
					item.DataSourceId, 
					item.Id, 
					48);
				// Items with no response or no bytes are left out of the result rather than given
				// a null value.
				if (response != null && response.Bytes != null)
				{
					concurrent.TryAdd(item, response.Bytes);
				}
			});
			// The concurrent results are copied into an ordinary Dictionary before returning.
			foreach (var pair in concurrent)
			{
				results.Add(pair.Key, pair.Value);
			}
			return results;
		}

		public virtual bool OpenFolderForFile(PendingTaskFile file)
		{
			if (file == null)
			{
				throw new ArgumentNullException(nameof(file));
			}

			// A missing provider returns false, but a missing workspace root throws.
			var provider = DesktopConnectorService.GetProviderByIdOrNull(DataSourceId);
			if(provider == null)
			{
				return false;
			}
			var workspace = provider.Workspace;

			var rootLocation = workspace?.Root.Id;

			if (rootLocation == null)
			{
				string relativePath = file.RelativePath?.Value ?? "";
				Logger?.Log(LogType.Error, "Unable to determine root for file {RelativePath}", relativePath);

				throw new ArgumentOutOfRangeException(nameof(file), "Unable to determine root for file: " + relativePath);
			}

			// Leading backslashes are trimmed, because Path.Combine discards the root when its
			// second argument starts with one.
			string rawFilePath = Path.Combine(rootLocation, file.RelativePath.Value.Trim(new[] { '\\' }));
			// The "/select," form makes Explorer open the parent folder with the file selected.
			string arguments = string.Format(CultureInfo.InvariantCulture, "/select,\"{0}\"", rawFilePath);

			System.Diagnostics.Process.Start("explorer.exe", arguments); 

			return true;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			var handler = PropertyChanged;
			handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
