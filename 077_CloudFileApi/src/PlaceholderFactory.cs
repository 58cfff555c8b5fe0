/*
 * Creates, opens and changes the hydration state of Windows Cloud Files placeholders through the
 * Vanara CldApi and Kernel32 bindings. CreatePlaceholders sends a batch to the native create call
 * and then sorts out each entry's result. An entry that already exists counts as created only if
 * the item on disk is a placeholder of the same kind with the same identity. Every opened
 * placeholder comes from OpenPlaceholder or OplockPlaceholder, which subscribe to its Disposed
 * event so that PlaceholderDisposed is raised once. The bulk hydrate, dehydrate and revert calls
 * open each path, read its attributes and act on it, with a fixed cap on how many run at once.
 */
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Automation.Notifications;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Tasks;
using Melvitia.Common.Windows;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.VirtualFileSystem.Contracts;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Vanara.PInvoke;
using static CloudFileApi.ExtensionMethods.FileAttributesExtensions;
using static CloudFileApi.ExtensionMethods.HresultExtensions;
using static Vanara.PInvoke.CldApi;
using static Vanara.PInvoke.WinErrExtensions;
using Directory = System.IO.Directory;

namespace CloudFileApi
{
	internal sealed class PlaceholderFactory : IPlaceholderFactory
	{
		/// <summary>
		/// Shared with every placeholder handle this factory creates; CloudFilterApi and
		/// ShellNotifyQueue are read through it on each use rather than cached.
		/// </summary>
		private readonly IPlaceholderDependencies _placeholderDependencies;

		private readonly Utilities.IPlaceholderBuilderFactory _placeholderBuilderFactory;
		private ICloudFilterApi CloudFilterApi => _placeholderDependencies.CloudFilterApi;
		private IShellNotifyQueue ShellNotifyQueue => _placeholderDependencies.ShellNotifyQueue;
		private readonly IKernel32 _kernel32;
		private readonly ILogger _logger;
		private readonly IAutomationNotifications _automationNotifications;
		/// <summary>
		/// Each bulk operation passes its own cap to ForEachAsync, so hydrate, dehydrate and revert
		/// calls limit their own concurrency separately.
		/// </summary>
		private const int MaxConcurrentHydrations = 6;
		private const int MaxConcurrentDehydrations = 6;
		private const int MaxConcurrentPlaceholderReverts = 6;
		/// <summary>
		/// Win32 code matched against each entry's Result.Code after the batch create call.
		/// </summary>
		private const int ERROR_ALREADY_EXISTS = 183;

		public PlaceholderFactory(IPlaceholderDependencies placeholderDependencies, IKernel32 kernel32, ILogger logger, Utilities.IPlaceholderBuilderFactory placeholderBuilderFactory, IAutomationNotifications automationNotifications)
		{
			Check.IsNotNull(placeholderDependencies, nameof(placeholderDependencies));
			Check.IsNotNull(kernel32, nameof(kernel32));
			Check.IsNotNull(logger, nameof(logger));
			Check.IsNotNull(placeholderBuilderFactory, nameof(placeholderBuilderFactory));
			Check.IsNotNull(automationNotifications, nameof(automationNotifications));
			_placeholderDependencies = placeholderDependencies;
			_kernel32 = kernel32;
			// Every message from this factory is logged under a context named after the class.
			_logger = logger.CreateContextLogger(nameof(PlaceholderFactory));
			_placeholderBuilderFactory = placeholderBuilderFactory;
			_automationNotifications = automationNotifications;
		}

		public ICreatePlaceholdersResult CreatePlaceholders(IReadOnlyCollection<IPlaceholderMetadata> placeholders, string parentPath, bool forceInSync = false)
		{
			Check.IsNotNull(placeholders, nameof(placeholders));
			Check.IsNotNullOrWhitespace(parentPath, nameof(parentPath));

			// Every requested name starts as Failed, so an entry the loop below never reaches
			// stays Failed; a null name becomes the empty string, and two names that differ only
			// in case (for example "a.txt" and "A.TXT") make ToDictionary throw on the duplicate
			// key.
			var individualResults = placeholders.ToDictionary(k => k.Name ?? string.Empty,
			                                                  v => CreatePlaceholderResult.Failed,
			                                                  StringComparer.OrdinalIgnoreCase);
			var individualExceptions = new Dictionary<FileSystemPath, Exception>();

			// An empty request returns no error, sends no shell notification and raises no
			// PlaceholdersCreated event.
			if (!placeholders.Any())
			{
				return new CreatePlaceholdersResult(individualResults, default, individualExceptions);
			}

			// A trailing-space parent path is rejected before any native call, and every entry is
			// reported Failed with a LeadingOrTrailingWhitespace exception.
			if (parentPath.HasTrailingWhitespace())
			{
				_logger.LogWarning("Failed to create placeholders since \"{parentPath}\" has trailing whitespace", parentPath);
				return new CreatePlaceholdersResult(individualResults, new CloudFileApiException($"Failed to create placeholders since \"{parentPath}\" has trailing whitespace", CloudFileApiExceptionType.LeadingOrTrailingWhitespace), individualExceptions);
			}

			// The builder stays in scope until the method returns, which covers every later read
			// of the create infos, including the identity bytes copied during verification.
			using var placeholderBuilder = _placeholderBuilderFactory.CreatePlaceholderBuilder();

			var createInfos = placeholders.Select(placeholder => placeholderBuilder.GenerateNativePlaceholderCreateInfo(placeholder, forceInSync: forceInSync))
			                              .ToArray();

			// The native call writes a per-entry Result into each create info; a failure of the
			// whole call is only logged, and the per-entry results below still decide each
			// outcome.
			var createResult = CloudFilterApi.CreatePlaceholders(parentPath, createInfos, (uint)createInfos.Length, CF_CREATE_FLAGS.CF_CREATE_FLAG_NONE, out var entriesProcessed);
			if (createResult.Failed)
			{
				_logger.LogWarning(createResult.GetException(),
				                   "Failed to create {count} placeholders in {parentPath}. HRESULT={hresult}", placeholders.Count, parentPath, createResult);
			}

			// A count mismatch is only logged; for example, if 2 of 5 entries were processed, the
			// loop below still reads all 5 Result fields.
			if (entriesProcessed != placeholders.Count)
			{
				_logger.LogWarning(createResult.GetException(), "Create placeholders created {entriesProcessed} placeholders, but {count} were expected in {parentPath}.", entriesProcessed, placeholders.Count, parentPath);
			}

			// Results are written under RelativeFileName, which replaces the entries seeded from
			// the metadata names.
			foreach (var placeholderCreateInfo in createInfos)
			{
				if (placeholderCreateInfo.Result.Failed)
				{
					// An existing item is not deleted or overwritten; it counts as Success only if
					// VerifyExistingPlaceholder accepts it, otherwise it is Failed.
					if (placeholderCreateInfo.Result.Code == ERROR_ALREADY_EXISTS)
					{
						var fullPath = Path.Combine(parentPath, placeholderCreateInfo.RelativeFileName);
						
						// ERROR_ALREADY_EXISTS is NOT an error condition here. The item already exists in the OS. We must NOT
						// throw or delete anything.
						// 
						// Instead: verify the existing placeholder is valid, and if so, treat this as a success
						// so the database can be updated to reflect the existing placeholder.
						
						if (VerifyExistingPlaceholder(fullPath, placeholderCreateInfo))
						{
							// Existing placeholder is valid - treat as success
							_logger.LogTrace("Placeholder already exists and passed validation for {path} - treating create as SUCCESS to allow database update", fullPath);
							individualResults[placeholderCreateInfo.RelativeFileName] = CreatePlaceholderResult.Success;
							continue;
						}

						// Item exists but is NOT a compatible placeholder - check for short/long name conflict
						Exception shortLongConflictException = null;
						// A conflict exception is recorded only when the detector reports a clash
						// and returns the name that is actually on disk; otherwise the entry fails
						// with just a warning.
						if (Utilities.ShortLongNameConflictDetector.IsShortLongNameConflict(fullPath, placeholderCreateInfo.RelativeFileName, _logger, out var actualExistingName) && null != actualExistingName)
						{
							var placeholderPath = Path.Combine(parentPath, placeholderCreateInfo.RelativeFileName).ToFileSystemPath();
							shortLongConflictException = Utilities.ShortLongNameConflictDetector.CreateConflictException((string)placeholderPath, actualExistingName);
							_logger.LogWarning(shortLongConflictException, "Cannot create placeholder for {path} - long/short filename collision detected. Marking as FAILED.", placeholderPath.Value);
							individualExceptions[placeholderPath] = shortLongConflictException;
						}
						else
						{
							_logger.LogWarning("Cannot create placeholder for {path} - validation FAILED (item exists but is not compatible). Marking as FAILED.", fullPath);
						}
						
						individualResults[placeholderCreateInfo.RelativeFileName] = CreatePlaceholderResult.Failed;
						continue;
					}

					// Any other per-entry error is logged here and then falls through to the
					// assignment below, which records Failed.
					var message = $"Failed to create {placeholderCreateInfo.RelativeFileName} in {parentPath}. Error = {placeholderCreateInfo.Result.Code} {placeholderCreateInfo.Result.FormatMessage()}";
					_logger.LogWarning(createResult.GetException(), message);
				}

				// Reached for every entry that succeeded and for every failure other than
				// ERROR_ALREADY_EXISTS.
				individualResults[placeholderCreateInfo.RelativeFileName] = placeholderCreateInfo.Result.Succeeded
					                                                            ? CreatePlaceholderResult.Success
					                                                            : CreatePlaceholderResult.Failed;
			}

			// The shell is told once that the parent's children changed, even when every entry
			// failed.
			ShellNotifyQueue.Enqueue(new IShellNotifyAction.ChildrenChanged(parentPath));
			
			// Subscribers receive the full path of every requested placeholder, whatever its
			// individual outcome.
			PlaceholdersCreated?.Invoke(placeholders.Select(p => Path.Combine(parentPath, p.Name).ToFileSystemPath()).ToArray());
			return new CreatePlaceholdersResult(individualResults, createResult.GetException(), individualExceptions);
		}
		/// <summary>
		/// Raised by OnPlaceholderCreation's handler when a placeholder opened by this factory is
		/// disposed.
		/// </summary>
		public event Action<IPlaceholder.IDisposedEventArgs> PlaceholderDisposed;


		//for debugging, check for duplicates just so we can surface a file in our source if we have one
		[System.Diagnostics.Conditional("DEBUG")]
		private void DebugOnlyCheckForDuplicates(IReadOnlyCollection<IPlaceholderMetadata> placeholders)
		{
			static string GetPlaceholderName(IPlaceholderMetadata placeholder) => placeholder.Name ?? "";
			placeholders.AnyDuplicates(GetPlaceholderName);
		}
		public event Action<IEnumerable<FileSystemPath>> PlaceholdersCreated;

		/// <summary>
		/// Verifies that an existing placeholder at the specified path is valid for our use.
		/// This is called when CreatePlaceholders returns ERROR_ALREADY_EXISTS.
		/// A valid placeholder means:
		/// 1. It exists and is actually a Cloud Files placeholder
		/// 2. It matches the expected type (file vs folder)
		/// 3. Its identity matches the placeholder being created
		/// </summary>
		private bool VerifyExistingPlaceholder(string fullPath, CF_PLACEHOLDER_CREATE_INFO placeholderCreateInfo)
		{
			// Any exception thrown during the checks is turned into a false result by the catch
			// below, so a verification failure never escapes CreatePlaceholders.
			try
			{
				// Check expected attributes from create info
				var isDirectory = placeholderCreateInfo.FsMetadata.BasicInfo.FileAttributes.HasFlag(FileFlagsAndAttributes.FILE_ATTRIBUTE_DIRECTORY);

				// Try to open the existing placeholder to verify it's valid
				using var existingPlaceholder = TryOpenPlaceholder(fullPath);

				// TryOpenPlaceholder returns null when opening fails with a CloudFileApiException.
				if (existingPlaceholder == null)
				{
					_logger.LogWarning("Placeholder verification failed for {path} - item does not exist or cannot be opened as placeholder", fullPath);
					return false;
				}

				// Get the actual placeholder attributes
				var attributes = existingPlaceholder.GetPlaceholderAttributes();

				// CRITICAL CHECK 1: Must be a placeholder, not a regular file/folder
				if (!attributes.HasFlag(PlaceholderAttributes.IsPlaceholder))
				{
					_logger.LogWarning("Placeholder verification failed for {path} - item exists but is not a placeholder (regular file/folder detected)", fullPath);
					return false;
				}

				// CRITICAL CHECK 2: Must match expected type (file vs folder)
				var actualIsDirectory = attributes.HasFlag(PlaceholderAttributes.IsDirectory);
				// The expected kind comes from the directory attribute in the create info and the
				// actual kind from the placeholder's own attributes; a file created where a folder
				// placeholder exists fails here.
				if (isDirectory != actualIsDirectory)
				{
					_logger.LogWarning("Placeholder verification failed for {path} - type mismatch (expected {expected}, found {actual})", fullPath, isDirectory ? "folder" : "file", actualIsDirectory ? "folder" : "file");
					return false;
				}

				// CRITICAL CHECK 3: Identity must match the placeholder being created
				if (!VerifyPlaceholderIdentityMatches(existingPlaceholder, placeholderCreateInfo, fullPath))
				{
					return false;
				}

				// Placeholder is valid!
				_logger.LogDebug("Successfully verified existing placeholder at {path} - identity matches and sync state is valid, safe to treat create as success", fullPath);
				return true;
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, "Exception during placeholder verification of {path} - treating as validation failure: {message}", fullPath, ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Validates that the existing placeholder's identity matches what we're trying to create.
		/// </summary>
		private bool VerifyPlaceholderIdentityMatches(IPlaceholder placeholder, CF_PLACEHOLDER_CREATE_INFO placeholderCreateInfo, string fullPath)
		{
			// Identity is checked last, so an item that fails here is already known to be a
			// placeholder of the right kind.
			if (!placeholder.TryGetPlaceholderInfo(out var placeholderInfo))
			{
				_logger.LogWarning("Placeholder verification failed for {path} - cannot retrieve placeholder info to verify identity", fullPath);
				return false;
			}

			// Get the expected identity from create info
			if (placeholderCreateInfo.FileIdentity == IntPtr.Zero || placeholderCreateInfo.FileIdentityLength == 0)
			{
				_logger.LogWarning("Placeholder verification failed for {path} - expected identity is null or empty", fullPath);
				return false;
			}

			// Both identities are deserialized into FileSystemId and compared only on UniqueId, so
			// other serialized fields may differ and the check still passes.
			var existingIdentityBytes = placeholderInfo.PlaceholderIdentity.ToByteArray();
			FileSystemId existingIdentity;
			try
			{
				existingIdentity = FileSystemId.Deserialize(existingIdentityBytes);
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, "Placeholder verification failed for {path} - cannot deserialize existing placeholder identity", fullPath);
				return false;
			}

			// The expected identity sits in unmanaged memory pointed to by FileIdentity; exactly
			// FileIdentityLength bytes are copied into a managed array before deserializing.
			var expectedIdentityBytes = new byte[placeholderCreateInfo.FileIdentityLength];
			System.Runtime.InteropServices.Marshal.Copy(placeholderCreateInfo.FileIdentity, expectedIdentityBytes, 0, (int)placeholderCreateInfo.FileIdentityLength);

			FileSystemId expectedIdentity;
			try
			{
				expectedIdentity = FileSystemId.Deserialize(expectedIdentityBytes);
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, "Placeholder verification failed for {path} - cannot deserialize expected identity", fullPath);
				return false;
			}

			// Compare identities - they must match
			if (existingIdentity.UniqueId != expectedIdentity.UniqueId)
			{
				_logger.LogWarning("Placeholder verification failed for {path} - identity mismatch (existing URN: {existingUrn}, expected URN: {expectedUrn})", fullPath, existingIdentity.UniqueId, expectedIdentity.UniqueId);
				return false;
			}

			return true;
		}

		public async Task HydratePlaceholdersAsync(IEnumerable<FilePath> paths, HydrationOptions options, CancellationToken cancellationToken)
		{
			// The paths sequence is counted once here for the telemetry tag and enumerated again
			// by ForEachAsync.
			using var hydrating = _logger.CreatePerformanceLog(LogType.Info, Tags.Telemetry, new[] { new KeyValuePair<string, string>("file.count", paths.Count().ToString(CultureInfo.InvariantCulture)) }, "HydratePlaceholder");

			try
			{
				// At most MaxConcurrentHydrations items are processed at once; each item opens its
				// own handle and disposes it when it finishes.
				await paths.ForEachAsync(async (fileName, ct) =>
				{
					try
					{
						using var placeholder = OpenPlaceholder(fileName);
						var placeholderAttributes = placeholder.GetPlaceholderAttributes();
						// Only offline placeholders are hydrated. With CheckPinnedStatus an
						// offline item must also be pinned: offline and unpinned is skipped with
						// the option and hydrated without it.
						var shouldHydrate = placeholderAttributes.HasFlag(PlaceholderAttributes.Offline);
						if (options.CheckPinnedStatus && shouldHydrate)
						{
							shouldHydrate &= placeholderAttributes.HasFlag(PlaceholderAttributes.Pinned);
						}

						if (shouldHydrate)
						{
							await placeholder.HydratePlaceholderAsync(ct).ConfigureAwait(false);
						}
					}
					catch (CloudFileApiException ex)
					{
						// A CloudFileApiException for one file is logged at debug level and does
						// not stop the others; other exception types are not caught here.
						_logger.LogDebug(ex, "Failed to hydrate {fileName}. {message}", fileName, ex.Message);
					}
				}, MaxConcurrentHydrations, cancellationToken).ConfigureAwait(false);
			}
			catch(OperationCanceledException)
			{

			}
		}

		public async Task DehydratePlaceholdersAsync(IEnumerable<FilePath> paths, DehydrationOptions options, CancellationToken cancellationToken)
		{
			using var dehydrating = _logger.CreatePerformanceLog(LogType.Info, Tags.Telemetry, new[] { new KeyValuePair<string, string>("file.count", paths.Count().ToString(CultureInfo.InvariantCulture)) }, "DehydratePlaceholder");

			try
			{
				await paths.ForEachAsync(async (fileName, ct) =>
				{
					try
					{
						using var placeholder = OpenPlaceholder(fileName);
						var placeholderAttributes = placeholder.GetPlaceholderAttributes();
						// Only unpinned placeholders are dehydrated. With CheckOffline, items that
						// are already offline are skipped, so unpinned and offline is left alone
						// with the option and dehydrated again without it.
						var shouldDehydrate = placeholderAttributes.HasFlag(PlaceholderAttributes.Unpinned);
						if (options.CheckOffline && shouldDehydrate)
						{
							shouldDehydrate &= ! placeholderAttributes.HasFlag(PlaceholderAttributes.Offline);
						}

						if (shouldDehydrate)
						{
							await placeholder.DehydratePlaceholderAsync(ct).ConfigureAwait(false);
						}
					}
					catch (CloudFileApiException ex)
					{
						// Per-file CloudFileApiException is logged and swallowed; cancellation is
						// caught below, so a cancelled call returns without throwing.
						_logger.LogDebug(ex, "Failed to dehydrate {fileName}. {message}", fileName, ex.Message);
					}
				}, MaxConcurrentDehydrations, cancellationToken).ConfigureAwait(false);
			}
			catch(OperationCanceledException)
			{

			}
		}


		public async Task RevertPlaceholdersAsync(IEnumerable<FilePath> paths, CancellationToken cancellationToken)
		{
			using var reverting = _logger.CreatePerformanceLog(LogType.Info, null, null, "Reverting {count} placeholders", paths.Count());
			try
			{
				await paths.ForEachAsync(async (fileName, ct) =>
				{
					try
					{
						using var placeholder = OpenPlaceholder(fileName);
						var placeholderAttributes = placeholder.GetPlaceholderAttributes();
						// This InvalidOperationException is not a CloudFileApiException, so the
						// per-item catch does not handle it.
						if (placeholderAttributes.HasFlag(PlaceholderAttributes.IsDirectory))
						{
							throw new InvalidOperationException("RevertPlaceholder should not be called for a folder.");
						}

						if (placeholderAttributes.HasFlag(PlaceholderAttributes.IsPlaceholder))
						{
							// RevertPlaceholder is synchronous, so it runs on the thread pool to
							// keep the concurrent loop from being blocked; items that are not
							// placeholders are skipped.
							await Task.Run(() => placeholder.RevertPlaceholder(), ct).ConfigureAwait(false);
						}
					}
					catch (CloudFileApiException ex)
					{
						_logger.LogDebug(ex, "Failed to revert placeholder for {fileName}. {message}", fileName, ex.Message);
					}
				}, MaxConcurrentPlaceholderReverts, cancellationToken).ConfigureAwait(false);
			}
			catch (OperationCanceledException)
			{

			}
		}

		public IPlaceholder OplockPlaceholder(string path, bool exclusive = true, bool writeAccess = false, bool openFallback = false)
		{
			Check.IsNotNull(path, nameof(path));

			// The raw attributes are read first so that a missing path or an offline file can be
			// handled before asking for an oplock.
			var attributes = Vanara.PInvoke.Kernel32.GetFileAttributes(path.GetExtendedPath());
			// GetFileAttributes reports failure as all bits set, which is -1 as an int; the last
			// Win32 error becomes the inner exception.
			if ((int) attributes == -1)
			{
				throw new CloudFileApiException("Could not oplock the specified file or folder as it was not found.", Vanara.PInvoke.Kernel32.GetLastError().GetException(), CloudFileApiExceptionType.CouldNotObtainOplock);
			}

			if (attributes.HasFlag(FileFlagsAndAttributes.FILE_ATTRIBUTE_OFFLINE))
			{
				if (openFallback)
				{
					// With openFallback an offline item is opened with no access rights unless
					// writeAccess asks for ReadWrite, and the result is a plain handle without an
					// oplock.
					var acc = (FileAccess) 0;
					const FileMode mode = FileMode.Open;
					const FileShare shares = FileShare.Delete | FileShare.Read | FileShare.Write;
					if (writeAccess)
					{
						acc |= FileAccess.ReadWrite;
					}

					return OpenPlaceholder(path, acc, mode, shares);
				}
				throw new CloudFileApiException("Cannot oplock a file that is offline.", CloudFileApiExceptionType.CouldNotObtainOplock);
			}

			// Foreground is always set; exclusive adds the exclusive flag, and writeAccess adds
			// both write and delete access.
			CF_OPEN_FILE_FLAGS flags = CF_OPEN_FILE_FLAGS.CF_OPEN_FILE_FLAG_FOREGROUND;
			if(exclusive)
			{
				flags |= CF_OPEN_FILE_FLAGS.CF_OPEN_FILE_FLAG_EXCLUSIVE;
			}
			if(writeAccess)
			{
				flags |= CF_OPEN_FILE_FLAGS.CF_OPEN_FILE_FLAG_WRITE_ACCESS | CF_OPEN_FILE_FLAGS.CF_OPEN_FILE_FLAG_DELETE_ACCESS;
			}
			// A failing HRESULT is thrown as CouldNotObtainOplock with the path in the message.
			CloudFilterApi.OpenFileWithOplock(path, flags, out var safeFileHandle)
			              .CfapiThrowIfFailed($"Could not oplock the specified placeholder {path}.", CloudFileApiExceptionType.CouldNotObtainOplock);

			// The oplock placeholder is registered like a plain handle, so its disposal also
			// raises PlaceholderDisposed.
			var opLockPlaceholder = new OpLockPlaceholder(safeFileHandle, path, _placeholderDependencies, _logger);
			OnPlaceholderCreation(opLockPlaceholder);
			return opLockPlaceholder;
		}

		public IPlaceholder OpenPlaceholder(string path)
		{
			// Zero FileAccess requests no data access; the handle can still read placeholder
			// attributes and be shared with other readers, writers and deleters.
			return OpenPlaceholder(path, (FileAccess) 0, FileMode.Open, FileShare.Delete | FileShare.Read | FileShare.Write);
		}

		public IPlaceholder OpenPlaceholder(string path, FileAccess access, FileMode mode, FileShare share)
		{
			Check.IsNotNull(path, nameof(path));

			var desiredAccess = VanaraKernel32.ConvertFileAccess(access);

			// FILE_FLAG_BACKUP_SEMANTICS lets CreateFile open folders as well as files, and
			// FILE_FLAG_OVERLAPPED opens the handle for asynchronous I/O.
			var placeholder = _kernel32.CreateFile(path.GetExtendedPath(), desiredAccess, share, mode, FileFlagsAndAttributes.FILE_FLAG_BACKUP_SEMANTICS | FileFlagsAndAttributes.FILE_FLAG_OVERLAPPED);

			// Checked immediately after CreateFile so that the last error still belongs to this
			// call.
			ValidateSafeHandle(placeholder, $"Could not open the specified placeholder '{path}'.");

			var hFilePlaceholder = new HFilePlaceholder(placeholder, path, _placeholderDependencies, _logger);
			OnPlaceholderCreation(hFilePlaceholder);
			return hFilePlaceholder;
		}

		private void OnPlaceholderCreation(IPlaceholder placeholder)
		{
			// The handler removes itself before forwarding, so each placeholder raises
			// PlaceholderDisposed at most once even if Disposed fires again.
			void OnDisposed(IPlaceholder.IDisposedEventArgs eventArgs)
			{
				placeholder.Disposed -= OnDisposed;
				PlaceholderDisposed?.Invoke(eventArgs);
			}

			placeholder.Disposed += OnDisposed;
		}

		public IPlaceholder TryOpenPlaceholder(string path)
		{
			// Only CloudFileApiException is turned into a null result; any other exception from
			// OpenPlaceholder still propagates.
			return Melvitia.Common.Utilities.Exceptions.ExceptionUtils.IgnoreExceptions(() => OpenPlaceholder(path), IsOpenPlaceholderKnownException, default);
		}

		public IPlaceholder TryOpenPlaceholder(string path, FileAccess access, FileMode mode, FileShare share)
		{
			return Melvitia.Common.Utilities.Exceptions.ExceptionUtils.IgnoreExceptions(() => OpenPlaceholder(path, access, mode, share), IsOpenPlaceholderKnownException, default);
		}


		/// <summary>
		/// Attempts to set the availability status of a file or folder (placeholder) to excluded. In other words, this will remove the placeholder state of a file.
		/// </summary>
		/// <param name="path">The path to the file or folder.</param>
		/// <remarks>If setting the availability status to excluded fails, the exception is logged to warning.</remarks>
		public void TrySetPlaceholderPinStateToExcluded(string path)
		{
			try
			{
				// A path that cannot be opened is skipped without logging; only a failure while
				// setting the pin state is logged.
				using var placeholder = TryOpenPlaceholder(path);
				placeholder?.SetPinStateToExcluded();
			}
			catch (CloudFileApiException ex)
			{
				_logger.LogWarning(ex, "Failed to set availability status to file : `{Path}`", path);
			}
		}

		/// <summary>
		/// Decides which exceptions the TryOpenPlaceholder overloads turn into null.
		/// </summary>
		private static bool IsOpenPlaceholderKnownException(Exception ex) => ex is CloudFileApiException;


		public IEnumerable<string> EnumerateFileSystemEntries(string path)
		{
			Check.IsNotNull(path, nameof(path));
			try
			{
				// Only errors raised during this call are wrapped; errors that come up while the
				// returned sequence is iterated later happen outside this try.
				return Directory.EnumerateFileSystemEntries(path);
			}
			catch (Exception ex) when (ex is UnauthorizedAccessException or System.Security.SecurityException or IOException)
			{
				throw new CloudFileApiException($"Could not enumerate the filesystem entries of {path}", ex);
			}
		}

		private void ValidateSafeHandle(Vanara.PInvoke.Kernel32.SafeHFILE safeHandle, string errorMessage)
		{
			if (!safeHandle.IsInvalid)
			{
				return;
			}
			// When no last error is available, the exception is typed Unknown instead of carrying
			// an inner exception.
			var innerException = _kernel32.GetLastErrorAsException();
			throw innerException != null ? new CloudFileApiException(errorMessage, innerException) : new CloudFileApiException(errorMessage, CloudFileApiExceptionType.Unknown);
		}

		public async Task CheckAndHydrateAsync(IPlaceholder placeholder)
		{
			// This flag also picks the wording of the warning; it is cleared once the unpinned
			// state is set, so a failure at that point is logged as "dehydrate".
			bool performedHydration = false;
			try
			{
				var attributes = placeholder.GetPlaceholderAttributes();
				// Hydration wins when both tests could match; dehydration is attempted only when
				// hydration is not needed, and only dehydration sends an automation notification.
				if (ShouldHydrate(attributes))
				{
					performedHydration = true;
					await placeholder.HydratePlaceholderAsync(CancellationToken.None).ConfigureAwait(false);
				}
				else if (ShouldDehydrate(attributes))
				{
					await placeholder.DehydratePlaceholderAsync(CancellationToken.None).ConfigureAwait(false);
					_automationNotifications.SendFileDehydratedNotification(new FilePath(placeholder.Path));
				}
				if (performedHydration)
				{
					var currentAttributes = placeholder.GetPlaceholderAttributes();
					// After hydrating, an item that is in sync but has no pinned, unpinned or
					// offline flag is set to unpinned, so it falls under the unpinned dehydration
					// rules later.
					if (!currentAttributes.HasFlag(PlaceholderAttributes.Pinned) && !currentAttributes.HasFlag(PlaceholderAttributes.Unpinned) && !currentAttributes.HasFlag(PlaceholderAttributes.Offline) && currentAttributes.HasFlag(PlaceholderAttributes.InSync))
					{
						performedHydration = false;
						placeholder.SetUnpinnedState();
					}
				}
			}
			catch (CloudFileApiException ex)
			{
				var operation = performedHydration ? "hydrate" : "dehydrate";
				_logger.LogWarning(ex, "Failed to {operation} {placeholder}. {message}", operation, placeholder, ex.Message);
			}
		}

		public bool ShouldDehydrate(PlaceholderAttributes placeholderAttributes)
		{
			// True only for an unpinned, in-sync item whose data is local; for example unpinned
			// plus in sync without Offline is true, and adding Offline makes it false.
			return placeholderAttributes.HasFlag(PlaceholderAttributes.Unpinned) && !placeholderAttributes.HasFlag(PlaceholderAttributes.Offline) && placeholderAttributes.HasFlag(PlaceholderAttributes.InSync);
		}

		public bool ShouldHydrate(PlaceholderAttributes placeholderAttributes)
		{
			// True only for a pinned, in-sync item whose data is still offline; a pinned item that
			// is not in sync is left alone.
			return placeholderAttributes.HasFlag(PlaceholderAttributes.Pinned) && placeholderAttributes.HasFlag(PlaceholderAttributes.Offline) && placeholderAttributes.HasFlag(PlaceholderAttributes.InSync);
		}

		/// <summary>
		/// Immutable result returned by CreatePlaceholders: per-name outcomes, the batch-level
		/// exception and exceptions keyed by full placeholder path.
		/// </summary>
		private sealed class CreatePlaceholdersResult : ICreatePlaceholdersResult
		{
			public CreatePlaceholdersResult(IReadOnlyDictionary<string, CreatePlaceholderResult> individualResults, Exception exception, IReadOnlyDictionary<FileSystemPath, Exception> individualExceptions = default)
			{
				Check.IsNotNull(individualResults, nameof(individualResults));
				IndividualResults = individualResults;
				Exception = exception;
				// A null argument becomes an empty map, so callers can always read
				// IndividualExceptions without a null check.
				IndividualExceptions = individualExceptions ?? new Dictionary<FileSystemPath, Exception>();
			}

			public IReadOnlyDictionary<string, CreatePlaceholderResult> IndividualResults { get; }

			public Exception Exception { get; }
			public IReadOnlyDictionary<FileSystemPath, Exception> IndividualExceptions { get; }
		}
	}
}
