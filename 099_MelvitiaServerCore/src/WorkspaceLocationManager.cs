/*
 * Decides whether the workspace folder may move, and moves it. It checks a path the user asked for
 * or one an admin imposes, and applies it to user settings at startup. It can also archive a
 * leftover workspace by renaming it with a timestamp. Each validation helper returns a result
 * code, or null when it finds no problem; the callers chain them so the first failure wins. The
 * pending location lives in user settings, and a successful change copies it into the current
 * workspace setting and then clears it. CheckForAndFixLeftoverWorkspace sets a flag that makes
 * later processing calls return NoChange, so the order of these two calls matters.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Core;
using Melvitia.Core.JobHistorian.Persistence;
using Melvitia.Core.JobErrorManager.Persistence;
using Melvitia.Core.SubscriptionManager;
using static Melvitia.Server.Core.Utils.ConfigurationSettings;
using Microsoft.Extensions.Options;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Server.Core.Utils;
using ISystem = Melvitia.Common.Utilities.ISystem;
using Melvitia.Common.Contracts.Interfaces;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Server.Core
{
	/// <summary>
	/// Serves as both the manager and a location provider, but for the provider role it only
	/// forwards WorkspacePath to the injected provider.
	/// </summary>
	public sealed class WorkspaceLocationManager : IWorkspaceLocationManager, IWorkspaceLocationProvider
	{

		/// <summary>
		/// Set to true once a leftover workspace has been renamed and never reset here. From then
		/// on, every processing call on this instance returns NoChange.
		/// </summary>
		private bool _leftoverWorkspaceRenamed;

		/// <summary>
		/// Source label sent to analytics when no admin registry hive owns the change.
		/// </summary>
		private const string _isUser = "User";

		private readonly IWorkspaceLocationProvider _workspaceLocationProvider;

		private readonly IUserSettings _userSettings;

		private readonly IAnalytics _analytics;

		private readonly IFileSystem _fileSystem;

		private readonly ILogger _logger;

		private readonly ISubscriptionManager _subscriptionManager;

		private readonly IVirtualFileSystemOperations _virtualFileSystemOperations;

		private readonly IFileSystemUtils _fileSystemUtils;

		/// <summary>
		/// Admin override path exactly as configured, not yet made absolute. A null or whitespace
		/// value means there is no override.
		/// </summary>
		private readonly string? _rawAdminOverridePath;

		/// <summary>
		/// Computed once in the constructor, so this instance does not see later edits to the
		/// administrator settings.
		/// </summary>
		private readonly bool _isAdminOverride;

		/// <summary>
		/// Registry hive that supplied the override. None means no admin hive, and the value is
		/// used only to label the analytics source.
		/// </summary>
		private readonly RegistryHiveType _adminOverridePathType;

		/// <summary>
		/// Full path of the job error database file. If this file exists, a leftover workspace is
		/// not archived.
		/// </summary>
		private readonly string _jobErrorDbLocation;

		/// <summary>
		/// Full path of the job history database file, which blocks archiving in the same way.
		/// </summary>
		private readonly string _jobHistoryDbLocation;

		private readonly ISystem _system;

		#region Constructor

		public WorkspaceLocationManager(
			IWorkspaceLocationProvider workspaceLocationProvider,
			IUserSettings userSettings,
			IFileSystem fileSystem,
			IAnalytics analytics,
			ILogger logger,
			ISubscriptionManager subscriptionManager,
			IVirtualFileSystemOperations virtualFileSystemOperations,
			IFileSystemUtils fileSystemUtils,
			IAdministratorSettings advancedSettings,
			IOptions<JobErrorManagerStorageOptions> jobErrorManagerOptions,
			IOptions<JobHistorianStorageOptions> jobHistoryStorageOptions,
			ISystem system)
		{
			Autodesk.Extensions.Check.IsNotNull(workspaceLocationProvider, "workspaceLocationProvider");
			Autodesk.Extensions.Check.IsNotNull(userSettings, "userSettings");
			Autodesk.Extensions.Check.IsNotNull(analytics, "analytics");
			Autodesk.Extensions.Check.IsNotNull(fileSystem, "fileSystem");
			Autodesk.Extensions.Check.IsNotNull(logger, "logger");
			Autodesk.Extensions.Check.IsNotNull(subscriptionManager, "subscriptionManager");
			Autodesk.Extensions.Check.IsNotNull(virtualFileSystemOperations, "virtualFileSystemOperations");
			Autodesk.Extensions.Check.IsNotNull(fileSystemUtils, "fileSystemUtils");
			Autodesk.Extensions.Check.IsNotNull(advancedSettings, "advancedSettings");
			Autodesk.Extensions.Check.IsNotNull(jobErrorManagerOptions, "jobErrorManagerOptions");
			Autodesk.Extensions.Check.IsNotNull(jobHistoryStorageOptions, "jobHistoryStorageOptions");
			Autodesk.Extensions.Check.IsNotNull(system, "system");

			_workspaceLocationProvider = workspaceLocationProvider;
			_userSettings = userSettings;
			_analytics = analytics;
			_fileSystem = fileSystem;
			// Log entries from this class carry the workspace manager tag.
			_logger = logger.CreateContextLogger(Tags.WorkspaceManager);
			_subscriptionManager = subscriptionManager;
			_virtualFileSystemOperations = virtualFileSystemOperations;
			_fileSystemUtils = fileSystemUtils;
			_rawAdminOverridePath = advancedSettings.AdminOverrideWorkspaceLocation;
			_adminOverridePathType = advancedSettings.AdminOverrideWorkspaceLocationType;
			_isAdminOverride = !string.IsNullOrWhiteSpace(_rawAdminOverridePath);
			// The configured location is passed through FileSystemPath and kept as a plain string
			// for the later FileExists checks.
			_jobErrorDbLocation = ((FileSystemPath)jobErrorManagerOptions.Value.DatabaseLocation).Value;
			_jobHistoryDbLocation = ((FileSystemPath)jobHistoryStorageOptions.Value.DatabaseLocation).Value;
			_system = system;
		}

		#endregion
		public string WorkspacePath => _workspaceLocationProvider.WorkspacePath;

		private bool HasSubscriptions()
		{
			return _subscriptionManager.HasSubscriptions();
		}

		/// <summary>
		/// Tells the nullable analysis that _rawAdminOverridePath is non-null whenever this is
		/// true. That holds because _isAdminOverride requires a non-whitespace path.
		/// </summary>
		[MemberNotNullWhen(true, nameof(_rawAdminOverridePath))]
		public bool IsAdminOverride => _isAdminOverride;

		/// <summary>
		/// Stored in user settings, so a pending request survives restarts. An empty string means
		/// no change is pending.
		/// </summary>
		public string PendingWorkspaceLocation
		{
			get { return _userSettings.UserRequestedWorkspace; }
			set { _userSettings.UserRequestedWorkspace = value; }
		}

		private static string GetChangeWorkspaceLocationSource(RegistryHiveType adminOverrideWorkspaceLocationType, WorkspaceLocationChangeResultEnum changeWorkspaceLocationResult)
		{
			// With no admin hive, the label is User for every outcome, successful or not.
			// Otherwise it is the hive's enum name.
			if (adminOverrideWorkspaceLocationType == RegistryHiveType.None && changeWorkspaceLocationResult == WorkspaceLocationChangeResultEnum.Success)
			{
				// No admin overrides, workspace is changed by user
				return _isUser;
			}
			return adminOverrideWorkspaceLocationType != RegistryHiveType.None ? $"{adminOverrideWorkspaceLocationType}" : _isUser;
		}

		/// <summary>
		/// Runs the startup checks in a fixed order and returns the first result that blocks the
		/// change. Only when every check passes do the settings get rewritten.
		/// </summary>
		private async Task<WorkspaceLocationChangeResult> ProcessWorkspaceLocationChangeIfNecessaryAsync_Internal(bool hasPendingActions, bool isOffline)
		{
			string currentWorkspaceLocation = WorkspacePath;

			// After a leftover workspace has been archived, no move is attempted for the rest of
			// this instance's life.
			if (_leftoverWorkspaceRenamed)
			{
				return new WorkspaceLocationChangeResult(WorkspaceLocationChangeResultEnum.NoChange);
			}

			// The current workspace must exist before a move is considered, even when no move is
			// pending.
			if (!_fileSystem.DirectoryExists(currentWorkspaceLocation))
			{
				return new WorkspaceLocationChangeResult(WorkspaceLocationChangeResultEnum.CurrentWorkspaceIsUnreachableDirectory);
			}

			// Readability is tested by listing the directory; see IsDirectoryReadable.
			if (!IsDirectoryReadable(currentWorkspaceLocation))
			{
				return new WorkspaceLocationChangeResult(WorkspaceLocationChangeResultEnum.CurrentWorkspaceIsInaccessibleDirectory);
			}

			// An admin override replaces any user request. The raw path is checked, made absolute
			// and written as the pending location, then goes through the same steps as a user
			// request.
			if (IsAdminOverride)
			{
				_logger.Log(LogType.Information, "Admin workspace override - {adminOverridePath}", _rawAdminOverridePath);

				// Check return values. If we are not ok to proceed with admin override, return
				WorkspaceLocationChangeResultEnum? adminOverrideCheck = CheckIsValidDirectoryPath(_rawAdminOverridePath);
				if (adminOverrideCheck != null)
				{
					return new WorkspaceLocationChangeResult(adminOverrideCheck.Value);
				}

				adminOverrideCheck = TryWriteAdminFullPathToPendingWorkspaceSetting();
				if (adminOverrideCheck != null)
				{
					return new WorkspaceLocationChangeResult(adminOverrideCheck.Value);
				}
			}

			if (string.IsNullOrWhiteSpace(PendingWorkspaceLocation))
			{
				return new WorkspaceLocationChangeResult(WorkspaceLocationChangeResultEnum.NoChange);
			}

			// Asking for the current location is a no-op. The comparison ignores case, so C:\Work
			// and c:\work match, and the pending setting is cleared so it is not raised again at
			// the next start.
			if (PendingWorkspaceLocation.Equals(currentWorkspaceLocation, StringComparison.OrdinalIgnoreCase))
			{
				PendingWorkspaceLocation = "";
				return new WorkspaceLocationChangeResult(WorkspaceLocationChangeResultEnum.NoChange);
			}

			// Unsynced data, offline mode and subscriptions each leave the pending location in
			// place, so the change is tried again on a later call.
			if (hasPendingActions)
			{
				return new WorkspaceLocationChangeResult(WorkspaceLocationChangeResultEnum.UnsyncedDataInWorkspace);
			}

			if (isOffline)
			{
				return new WorkspaceLocationChangeResult(WorkspaceLocationChangeResultEnum.OfflineMode);
			}

			if (HasSubscriptions())
			{
				return new WorkspaceLocationChangeResult(WorkspaceLocationChangeResultEnum.HasSubscriptions);
			}

			// The directory is created first because the validation that follows rejects a
			// directory that does not exist.
			WorkspaceLocationChangeResultEnum? createDirectoryResult = TryCreateDirectory(PendingWorkspaceLocation);
			if (createDirectoryResult != null)
			{
				return new WorkspaceLocationChangeResult(createDirectoryResult.Value);
			}

			// Check if chosen directory is empty, unreachable. or otherwise invalid
			WorkspaceLocationChangeResult validLocationCheckResult = await IsValidWorkspaceLocationAsync(PendingWorkspaceLocation).ConfigureAwait(false);
			// Any validation failure is returned unchanged, including the message text carried by
			// VirtualDriveError.
			if (validLocationCheckResult.WorkspaceLocationManagerResult != WorkspaceLocationChangeResultEnum.Success)
			{
				return validLocationCheckResult;
			}

			// Delete Instance.XMLs, but return failure if there are remaining files.
			if (DeleteInstanceXMLs().Any())
			{
				// Any path returned by the delete means files remained, so the change stops before
				// the mounted drives or settings are touched.
				return new WorkspaceLocationChangeResult(WorkspaceLocationChangeResultEnum.ExceptionCaught); // Let user know that we can not fully proceed
			}

			// Mounted virtual drives are cleaned up before the setting switches to the new
			// location.
			_virtualFileSystemOperations.CleanupMountedDrives();

			//Set current workspace setting and clear pending workspace setting.
			SetCurrentWorkspaceAndClearPendingWorkspace();

			return new WorkspaceLocationChangeResult(WorkspaceLocationChangeResultEnum.Success);
		}

		/// <inheritdoc />
		public async Task<WorkspaceLocationChangeResult> ProcessWorkspaceLocationChangeIfNecessaryAsync(bool hasPendingActions, bool isOffline)
		{
			// Public entry point. It wraps the internal checks with logging and analytics.
			WorkspaceLocationChangeResult changeResult = await ProcessWorkspaceLocationChangeIfNecessaryAsync_Internal(hasPendingActions, isOffline).ConfigureAwait(false);

			// NoChange is logged but never sent to analytics.
			if (changeResult.WorkspaceLocationManagerResult == WorkspaceLocationChangeResultEnum.NoChange)
			{
				_logger.Log(LogType.Information, "No workspace change requested.");
				return changeResult;
			}

			// Every other result, whether success or failure, is tracked with the result name as
			// its label and the change source in custom dimension 12.
			AnalyticsEvent analyticsEvent = new AnalyticsEvent("Applicaton Lifecycle", "ChangeWorkspaceCompleted", changeResult.WorkspaceLocationManagerResult.ToString());
			analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Dimension12] = GetChangeWorkspaceLocationSource(_adminOverridePathType, changeResult.WorkspaceLocationManagerResult);
			_analytics.TrackEvent(analyticsEvent);

			_logger.Log(LogType.Verbose, "Start up time workspace change result - {message}", changeResult.WorkspaceLocationManagerResult.ToString());
			return changeResult;
		}

		/// <inheritdoc />
		public WorkspaceLocationChangeResultEnum? CanChangeLocation(bool hasPendingActions, bool isOffline)
		{
			// Returns null when the user may change the location. An admin override whose pending
			// path is non-empty and differs from the current one reports pending restart. Any
			// other admin override blocks the user outright. The admin checks come before the
			// unsynced data, offline and subscription checks.
			if (IsAdminOverride && !PendingWorkspaceLocation.Equals(WorkspacePath, StringComparison.OrdinalIgnoreCase) && PendingWorkspaceLocation.Length > 0)
			{
				return WorkspaceLocationChangeResultEnum.AdminOverridePendingRestart;
			}

			if (IsAdminOverride)
			{
				return WorkspaceLocationChangeResultEnum.AdminOverride;
			}

			if (hasPendingActions)
			{
				return WorkspaceLocationChangeResultEnum.UnsyncedDataInWorkspace;
			}

			if (isOffline)
			{
				return WorkspaceLocationChangeResultEnum.OfflineMode;
			}

			return HasSubscriptions() ? WorkspaceLocationChangeResultEnum.HasSubscriptions : null;
		}

		/// <inheritdoc />
		public async Task<WorkspaceLocationChangeResult> SetPendingWorkspaceLocationIfValidAsync(string path)
		{
			// Only a path that passes every check is stored as pending. The result is returned
			// either way, so the caller can show the reason.
			WorkspaceLocationChangeResult isValidWorkspaceLocation = await IsValidWorkspaceLocationAsync(path).ConfigureAwait(false);
			if (isValidWorkspaceLocation.WorkspaceLocationManagerResult == WorkspaceLocationChangeResultEnum.Success)
			{
				PendingWorkspaceLocation = path;
			}

			return isValidWorkspaceLocation;
		}

		/// <summary>
		/// Deletes all Instance.XML files of the current (old) or new workspace
		/// </summary>
		private IEnumerable<string> DeleteInstanceXMLs()
		{
			// The directory comes from the statically imported configuration settings. The
			// returned sequence lists whatever could not be deleted.
			string instanceXMLsDirectory = DataSourceInstanceConfigDirectory;
			return _fileSystemUtils.DeleteDirectoryWithReadOnlyFiles(instanceXMLsDirectory, _logger);
		}

		private WorkspaceLocationChangeResultEnum? CheckIfValidDrive(string path)
		{
			try
			{
				// A drive that is not fixed and a subst-mapped path both give PathIsNotFixedDrive.
				// Access and length exceptions map to their own codes, and any other exception
				// propagates to the caller.
				if (_fileSystemUtils.GetPathDriveType(path) != DriveType.Fixed)
				{
					return WorkspaceLocationChangeResultEnum.PathIsNotFixedDrive;
				}

				if (_fileSystem.IsSubstpath(path))
				{
					return WorkspaceLocationChangeResultEnum.PathIsNotFixedDrive;
				}
			}
			catch (UnauthorizedAccessException)
			{
				return WorkspaceLocationChangeResultEnum.UnauthorizedAccessException;
			}
			catch (PathTooLongException)
			{
				return WorkspaceLocationChangeResultEnum.PathTooLongException;
			}

			return null;
		}

		private WorkspaceLocationChangeResultEnum? CheckIfWorkspaceDirectoryExists(string path)
		{
			if (!_fileSystem.DirectoryExists(path))
			{
				return WorkspaceLocationChangeResultEnum.DirectoryNotFound;
			}

			return null;
		}

		internal WorkspaceLocationChangeResultEnum? TryCreateDirectory(string path)
		{
			WorkspaceLocationChangeResultEnum? directoryValid = CheckIsValidDirectoryPath(path);
			if (directoryValid != null)
			{
				return directoryValid;
			}

			// The helper returns the exception instead of throwing it; null means the directory
			// was created or already exists.
			Exception ex = _fileSystemUtils.TryCreateDirectory(path);
			if (ex == null)
			{
				return null;
			}

			_logger?.Log(LogType.Error, "Failed to create workspace folder at {path}. {ex}", PendingWorkspaceLocation, ex);
			// PathTooLongException and DirectoryNotFoundException derive from IOException, so they
			// must be tested before IOException. Any remaining exception maps to
			// ArgumentException.
			return ex switch
			{
				UnauthorizedAccessException => WorkspaceLocationChangeResultEnum.UnauthorizedAccessException,
				PathTooLongException => WorkspaceLocationChangeResultEnum.PathTooLongException,
				DirectoryNotFoundException => WorkspaceLocationChangeResultEnum.DirectoryNotFound,
				IOException => WorkspaceLocationChangeResultEnum.ArgumentException,
				ArgumentException => WorkspaceLocationChangeResultEnum.ArgumentException,
				_ => WorkspaceLocationChangeResultEnum.ArgumentException
			};
		}

		internal WorkspaceLocationChangeResultEnum? CheckIsValidDirectoryPath(string path)
		{
			// Only checks the string and never touches the disk. Invalid characters, a trailing
			// dot such as C:\Work. and a relative path such as Work\Sub each give
			// ArgumentException.
			bool pathHasInvalidChars = _fileSystemUtils.PathHasInvalidChars(path);
			bool pathEndsWithDot = path.EndsWith(".", StringComparison.InvariantCultureIgnoreCase);
			if (pathHasInvalidChars || pathEndsWithDot)
			{
				return WorkspaceLocationChangeResultEnum.ArgumentException;
			}

			if (!Path.IsPathRooted(path))
			{
				return WorkspaceLocationChangeResultEnum.ArgumentException;
			}
			return null;
		}

		private WorkspaceLocationChangeResultEnum? TryWriteAdminFullPathToPendingWorkspaceSetting()
		{
			try
			{
				// Path.GetFullPath normalizes the admin path before it is stored as pending; for
				// example, C:\A\..\B becomes C:\B.
				string adminOverrideFullWorkspaceLocation = Path.GetFullPath(_rawAdminOverridePath);
				PendingWorkspaceLocation = adminOverrideFullWorkspaceLocation;
				return null;
			}
			catch (Exception e) when (e is ArgumentException || e is NotSupportedException)
			{
				return WorkspaceLocationChangeResultEnum.ArgumentException;
			}
			catch (Exception e) when (e is System.Security.SecurityException)
			{
				return WorkspaceLocationChangeResultEnum.UnauthorizedAccessException;
			}
			catch (Exception e) when (e is PathTooLongException)
			{
				return WorkspaceLocationChangeResultEnum.PathTooLongException;
			}
		}

		private WorkspaceLocationChangeResultEnum? CheckIfWorkspaceDirectoryIsDirectoryJunction(string path)
		{
			try
			{
				// A reparse point, such as a junction or symbolic link, is rejected as a workspace
				// location.
				if (_fileSystem.IsReparsePoint(path))
				{
					return WorkspaceLocationChangeResultEnum.PendingWorkspaceIsDirectoryJunction;
				}
			}
			catch (PathTooLongException)
			{
				return WorkspaceLocationChangeResultEnum.PathTooLongException;
			}
			catch (DirectoryNotFoundException)
			{
				return WorkspaceLocationChangeResultEnum.DirectoryNotFound;
			}
			catch (UnauthorizedAccessException)
			{
				return WorkspaceLocationChangeResultEnum.UnauthorizedAccessException;
			}

			return null;
		}

		private WorkspaceLocationChangeResultEnum? CheckIsEmpty(string path)
		{
			// A new workspace must start empty, so any existing content rejects the location.
			if (!_fileSystemUtils.IsDirectoryEmpty(path))
			{
				return WorkspaceLocationChangeResultEnum.WorkspaceDirectoryIsNotEmpty;
			}

			return null;
		}

		/// <inheritdoc/>
		public async Task<WorkspaceLocationChangeResult> IsValidWorkspaceLocationAsync(string path)
		{
			// Checks stop at the first non-null code, in this order: syntax, existence, drive
			// type, junction, emptiness. The virtual file system is consulted only when all of
			// them pass.
			WorkspaceLocationChangeResultEnum returnValue = CheckIsValidDirectoryPath(path)
				?? CheckIfWorkspaceDirectoryExists(path)
				?? CheckIfValidDrive(path)
				?? CheckIfWorkspaceDirectoryIsDirectoryJunction(path)
				?? CheckIsEmpty(path)
				?? WorkspaceLocationChangeResultEnum.Success;
			if (returnValue != WorkspaceLocationChangeResultEnum.Success)
			{
				return new WorkspaceLocationChangeResult(returnValue);
			}

			var folderPath = new FolderPath(path);
			// A null message means the virtual drive layer accepts the location. Any other value
			// becomes the text of a VirtualDriveError result.
			string checkDriveError = await _virtualFileSystemOperations.IsValidDriveWorkspaceLocationAsync(folderPath).ConfigureAwait(false);

			return checkDriveError == null
				? new WorkspaceLocationChangeResult(WorkspaceLocationChangeResultEnum.Success)
				: new WorkspaceLocationChangeResult(WorkspaceLocationChangeResultEnum.VirtualDriveError, checkDriveError);
		}

		/// <summary>
		/// Determines whether specified directory is accessible.
		/// </summary>
		/// <param name="path">The path to a directory.</param>
		/// <returns>Whether the specified directory is accessible.</returns>
		private bool IsDirectoryReadable(string path)
		{
			try
			{
				// The emptiness answer is discarded; the call is made only to see whether listing
				// the directory throws.
				_fileSystemUtils.IsDirectoryEmpty(path);
				return true;
			}
			catch (Exception e) when (e is UnauthorizedAccessException || e is PathTooLongException || e is DirectoryNotFoundException)
			{
				return false;
			}
		}

		private void SetCurrentWorkspaceAndClearPendingWorkspace()
		{
			// The pending value must be copied into CurrentWorkspace before it is cleared.
			_userSettings.CurrentWorkspace = PendingWorkspaceLocation;
			PendingWorkspaceLocation = "";
		}

		///<inheritdoc/>
		public string? CheckForAndFixLeftoverWorkspace()
		{
			try
			{
				// When an admin path is configured, only that path is archived and the user's
				// current workspace is left alone.
				if (_rawAdminOverridePath != null)
				{
					WorkspaceLocationChangeResultEnum? pathValidationResult = CheckIsValidDirectoryPath(_rawAdminOverridePath);
					if (pathValidationResult != null)
					{
						_logger.Log(LogType.Warning, "Unable to rename admin-imposed workspace at {adminWorkspaceLocation}: {result}", _rawAdminOverridePath, pathValidationResult);
						return null;
					}

					string? fixedAdminWorkspacePath = TryMoveLeftoverWorkspaceAtPath(_rawAdminOverridePath);
					if (fixedAdminWorkspacePath == null)
					{
						return null;
					}

					WorkspaceLocationChangeResultEnum? writeSettingResult = TryWriteAdminFullPathToPendingWorkspaceSetting();
					if (writeSettingResult == null)
					{
						// After the archive, the absolute admin path is written as pending and
						// then copied straight into the current workspace, so the settings point
						// at the recreated folder.
						SetCurrentWorkspaceAndClearPendingWorkspace();
						return fixedAdminWorkspacePath;
					}

					_logger.Log(LogType.Warning, "Unable to save admin-imposed workspace location at {adminWorkspaceLocation} to user settings: {result}", _rawAdminOverridePath, writeSettingResult);

					return null;
				}

				// With no admin path set, the current workspace itself is the archive candidate.
				return TryMoveLeftoverWorkspaceAtPath(WorkspacePath);
			}
			catch (Exception e) when (e is UnauthorizedAccessException || e is PathTooLongException || e is DirectoryNotFoundException || e is NotSupportedException || e is IOException)
			{
				// The log names the admin path when one is set, and the current workspace
				// otherwise.
				string rawPathInEvent = _rawAdminOverridePath ?? WorkspacePath;
				_logger.Log(LogType.Warning, "Unable to rename leftover workspace location at {currentWorkspaceLocation}. {ex}", rawPathInEvent, e);
				return null;
			}
		}

		/// <summary>
		/// Renames a leftover workspace folder if present.
		/// </summary>
		/// <param name="path">The path to the workspace folder.</param>
		/// <returns> Returns null if the workspace was not moved, otherwise the path to the archived workspace directory.</returns>

		private string? TryMoveLeftoverWorkspaceAtPath(string path)
		{
			try
			{
				// An empty or whitespace path means there is nothing to archive.
				if (string.IsNullOrWhiteSpace(path))
				{
					return null;
				}

				// Archiving is skipped when the folder is empty, when either job database file
				// exists, or when subscriptions exist. The single | operator evaluates all four
				// checks every time.
				if (_fileSystemUtils.IsDirectoryEmpty(path) | _fileSystem.FileExists(_jobHistoryDbLocation) | _fileSystem.FileExists(_jobErrorDbLocation) | HasSubscriptions())
				{
					return null;
				}

				// Rename the leftover workspace to include the current datetime in yyyyMMddHHmmss.
				string workspaceWithDateTime = CreatePathForArchivedWorkspace(path);
				// The \\?\ prefix makes Windows treat both paths as extended-length, so the move
				// is not bound by the usual path length limit.
				string pathToLeftoverWorkspace = "\\\\?\\" + path;
				string forwardWorkspacePath = "\\\\?\\" + workspaceWithDateTime;

				// The old folder keeps its contents under the timestamped name.
				_fileSystem.DirectoryMove(pathToLeftoverWorkspace, forwardWorkspacePath);

				//Recreate the empty workspace folder that we moved, to enable its inheritance.
				_fileSystem.CreateDirectory(path);
				// Set only after both the move and the re-creation of the empty folder have
				// succeeded.
				_leftoverWorkspaceRenamed = true;

				return workspaceWithDateTime;
			}
			catch (Exception e) when (e is UnauthorizedAccessException || e is PathTooLongException || e is DirectoryNotFoundException || e is NotSupportedException || e is IOException)
			{
				_logger.Log(LogType.Warning, "Unable to rename leftover workspace location at {currentWorkspaceLocation}. {ex}", path, e);
				return null;
			}
		}

		///<inheritdoc/>
		public string CreatePathForArchivedWorkspace(string? path = null)
		{
			// A null or whitespace argument falls back to the current workspace path.
			if (string.IsNullOrWhiteSpace(path))
			{
				path = WorkspacePath;
			}
			// The invariant culture keeps the stamp as 14 plain digits: year, month, day, hour,
			// minute and second. For example, C:\Work becomes C:\Work_ followed by those digits.
			string archiveTimeStamp = _system.DateTimeNow.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
			return $"{path}_{archiveTimeStamp}";
		}
	}
}
