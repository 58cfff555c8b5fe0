/*
 * Tracks which processes a file-system filter driver should watch and which file paths it should
 * skip for each one. SetProcessConfigs installs name-keyed process configs (included, excluded,
 * default-override), each merged with a global config, and drops every driver process-id
 * registration from the previous setup. FilterProcess resolves each new process id to a name once,
 * picks the matching config, registers the id with the driver's include or exclude list and caches
 * a ProcessInfo; FilterFileName later uses that cached config to decide whether a path is ignored.
 * A one-shot timer, re-armed five seconds after each run, removes ids of processes that are no
 * longer running from the cache and the driver lists, and raises ProcessExitedWhichFiredFileEvents
 * for those whose FileEventFired flag is set. All config and cache updates happen under
 * _resetDataLock.
 */
namespace FileSystemMonitor.Core.EaseFilter
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using Autodesk.Common.Collections;
	using Autodesk.Common.Exceptions;
	using Autodesk.Common.Logging;
	using Autodesk.Extensions;
	using Melvitia.Common.Contracts.Interfaces;
	using Melvitia.Common.Utilities.Process;
	using global::EaseFilter.FilterControl;

	[ExcludeFromCodeCoverage]
	internal sealed class ProcessMgr : IDisposable
	{
		public ProcessMgr(IProcessRetriever processRetriever)
		{
			Check.IsNotNull(processRetriever, nameof(processRetriever));

			this._processRetriever = processRetriever;

			// The timer is created disarmed and then started once; ProcessCleanupCallback re-arms
			// it only after finishing, so two cleanup runs never overlap.
			this._processCleanupTimer = new System.Threading.Timer(new System.Threading.TimerCallback(this.ProcessCleanupCallback), null, Timeout.Infinite, Timeout.Infinite);
			this._processCleanupTimer.Change(ProcessMgr._processCleanupTimerInterval * 1000, Timeout.Infinite);
		}

		public event EventHandler<ProcessExitedEventArgs> ProcessExitedWhichFiredFileEvents;

		/// <summary>
		/// Goes through ExceptionUtils.GetNonNullOrThrow, so it is meant to be read only after
		/// SetProcessConfigs has set _globalProcessConfig; FilterProcess reads it for process names
		/// that have no config of their own.
		/// </summary>
		private GlobalProcessConfig GlobalProcessConfig => ExceptionUtils.GetNonNullOrThrow(this._globalProcessConfig);

		/// <summary>
		/// Replaces all process configuration at once. Null or empty sets are skipped, each config
		/// is taken from a CloneHashSet copy before AppendGlobalProcessConfig is applied, and names
		/// are matched case-insensitively.
		/// </summary>
		public void SetProcessConfigs(GlobalProcessConfig globalProcessConfig, HashSet<ProcessConfig> includedProcessConfigs, HashSet<ProcessConfig> defaultOverrideProcessConfigs, HashSet<ProcessConfig> excludedProcessConfigs)
		{
			lock (this._resetDataLock)
			{
				// Ids registered under the old configuration must be removed from the driver now,
				// because the sets that record them are replaced below and nothing would remain to
				// unregister them later.
				foreach (var oldIncludedId in this._includedProcIds)
				{
					FilterAPI.RemoveIncludeProcessId(Convert.ToUInt32(oldIncludedId));
				}
				foreach (var oldExcludedId in this._excludedProcIds)
				{
					FilterAPI.RemoveExcludeProcessId(Convert.ToUInt32(oldExcludedId));
				}

				// A fresh cache makes FilterProcess evaluate every process again under the new
				// configuration.
				this._filterAttemptedProcIds_toProcess = new ConcurrentDictionary<int, ProcessInfo>();
				this._includedProcIds = new ConcurrentSet<int>();
				this._excludedProcIds = new ConcurrentSet<int>();
				this._syncPreparedFilesOnlyOnOpen_ProcessNames = new ConcurrentBag<string>();
				this._syncRequiredDesiredAccess_ProcessNames = new ConcurrentDictionary<string, WinData.DesiredAccess[]>(StringComparer.OrdinalIgnoreCase);
				this._syncRequiredShareAccess_ProcessNames = new ConcurrentDictionary<string, WinData.ShareAccess[]>(StringComparer.OrdinalIgnoreCase);

				this._globalProcessConfig = globalProcessConfig;
				this._includedProcNames_to_AppConfig.Clear();
				this._excludedProcNames_to_AppConfig.Clear();
				this._defaultOverrideProcNames_to_AppConfig.Clear();

				// When true, FilterProcess works as a whitelist: only ids registered from the
				// included names pass.
				this._includedProcNamesInUse = false;
				if (includedProcessConfigs != null && includedProcessConfigs.Any())
				{
					var clonedList = ProcessConfig.CloneHashSet(includedProcessConfigs);
					this._includedProcNamesInUse = true;
					foreach (var appCfg in clonedList)
					{
						appCfg.AppendGlobalProcessConfig(this._globalProcessConfig);
						// If two configs share a name (ignoring case), the one enumerated last
						// wins.
						this._includedProcNames_to_AppConfig.AddOrUpdate(appCfg.Name, appCfg, (nm, cfg) => appCfg);
						if (appCfg.SyncOnOpenInfo != null && appCfg.SyncOnOpenInfo.ConfiguredToSync() && appCfg.SyncOnOpenInfo.PreparedFilesOnly)
						{
							this._syncPreparedFilesOnlyOnOpen_ProcessNames.Add(appCfg.Name);
						}
						if (appCfg.SyncOnOpenInfo != null && appCfg.SyncOnOpenInfo.ConfiguredToSync() && appCfg.SyncOnOpenInfo.RequiredDesiredAccess != null)
						{
							this._syncRequiredDesiredAccess_ProcessNames[appCfg.Name] = appCfg.SyncOnOpenInfo.RequiredDesiredAccess;
						}
						if (appCfg.SyncOnOpenInfo != null && appCfg.SyncOnOpenInfo.ConfiguredToSync() && appCfg.SyncOnOpenInfo.RequiredShareAccess != null)
						{
							this._syncRequiredShareAccess_ProcessNames[appCfg.Name] = appCfg.SyncOnOpenInfo.RequiredShareAccess;
						}
					}
				}

				if (excludedProcessConfigs != null && excludedProcessConfigs.Any())
				{
					var clonedList = ProcessConfig.CloneHashSet(excludedProcessConfigs);
					foreach (var appCfg in clonedList)
					{
						appCfg.AppendGlobalProcessConfig(this._globalProcessConfig);
						this._excludedProcNames_to_AppConfig.AddOrUpdate(appCfg.Name, appCfg, (nm, cfg) => appCfg);
					}
				}

				if (defaultOverrideProcessConfigs != null && defaultOverrideProcessConfigs.Any())
				{
					var clonedList = ProcessConfig.CloneHashSet(defaultOverrideProcessConfigs);
					foreach (var appCfg in clonedList)
					{
						appCfg.AppendGlobalProcessConfig(this._globalProcessConfig);
						this._defaultOverrideProcNames_to_AppConfig.AddOrUpdate(appCfg.Name, appCfg, (nm, cfg) => appCfg);
						// Sync-on-open rules from default-override configs are recorded only when
						// there is no include list; in whitelist mode those processes are filtered
						// out by FilterProcess anyway.
						if (!this._includedProcNamesInUse)
						{
							if (appCfg.SyncOnOpenInfo != null && appCfg.SyncOnOpenInfo.ConfiguredToSync() && appCfg.SyncOnOpenInfo.PreparedFilesOnly)
							{
								this._syncPreparedFilesOnlyOnOpen_ProcessNames.Add(appCfg.Name);
							}
							if (appCfg.SyncOnOpenInfo != null && appCfg.SyncOnOpenInfo.ConfiguredToSync() && appCfg.SyncOnOpenInfo.RequiredDesiredAccess != null)
							{
								this._syncRequiredDesiredAccess_ProcessNames[appCfg.Name] = appCfg.SyncOnOpenInfo.RequiredDesiredAccess;
							}
							if (appCfg.SyncOnOpenInfo != null && appCfg.SyncOnOpenInfo.ConfiguredToSync() && appCfg.SyncOnOpenInfo.RequiredShareAccess != null)
							{
								this._syncRequiredShareAccess_ProcessNames[appCfg.Name] = appCfg.SyncOnOpenInfo.RequiredShareAccess;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns true when the process should be ignored. The first call for an id resolves its
		/// name and config and caches the result, including failed lookups, which keep a null
		/// ProcessCfg until the cleanup timer removes the id. Name lookup order is included, then
		/// excluded, then default-override, else a config built from the global settings.
		/// </summary>
		public bool FilterProcess(uint processIdUint, out ProcessInfo processInfo)
		{
			lock (this._resetDataLock)
			{
				// Convert.ToInt32 throws OverflowException for ids above int.MaxValue.
				int processId = Convert.ToInt32(processIdUint);

				if (!this._filterAttemptedProcIds_toProcess.TryGetValue(processId, out processInfo))
				{
					var processFound = this.GetProcessFromMessage(processId, out var process, out var processName);
					processInfo = new ProcessInfo(processId, processName);
					this._filterAttemptedProcIds_toProcess.TryAdd(processId, processInfo);

					if (processFound && processName != null)
					{
						var convertedProcessId = Convert.ToUInt32(processId);

						if (this._includedProcNames_to_AppConfig.TryGetValue(processName, out var procCfg))
						{
							// Null means the config lists no parent processes or the parent could
							// not be determined, and both are accepted; only a known parent
							// missing from the list rejects the config, leaving ProcessCfg null
							// and the id unregistered.
							var abc = ParentProcessConfigMatch(processId, procCfg);
							if (abc == null || abc == true)
							{
								processInfo.ProcessCfg = procCfg;
								FilterAPI.AddIncludedProcessId(convertedProcessId);
								this._includedProcIds.Add(processId);
							}
						}
						else if (this._excludedProcNames_to_AppConfig.TryGetValue(processName, out procCfg))
						{
							var abc = ParentProcessConfigMatch(processId, procCfg);
							if (abc == null || abc == true)
							{
								processInfo.ProcessCfg = procCfg;
								FilterAPI.AddExcludedProcessId(convertedProcessId);
								this._excludedProcIds.Add(processId);
							}
						}
						else if (this._defaultOverrideProcNames_to_AppConfig.TryGetValue(processName, out procCfg))
						{
							var abc = ParentProcessConfigMatch(processId, procCfg);
							if (abc == null || abc == true)
							{
								processInfo.ProcessCfg = procCfg;
							}
						}
						else
						{
							// An unlisted process still gets the global sync and filter settings,
							// so FilterFileName applies the global file filters to it.
							procCfg = new ProcessConfig(processName, true, true, this.GlobalProcessConfig.AutoSyncInfo, null, this.GlobalProcessConfig.FiltersConfigInfo, null, false, false);
							processInfo.ProcessCfg = procCfg;
						}
					}
				}

				// With an include list, a process named "foo" that is not included gives true.
				// With only excluded ids, just those ids give true. With neither list in use,
				// every process gives false.
				bool isFiltered = false;
				if (this._includedProcNamesInUse)
				{
					isFiltered = !this._includedProcIds.Contains(processId);
				}
				else if (this._excludedProcIds != null && this._excludedProcIds.Any())
				{
					isFiltered = this._excludedProcIds.Contains(processId);
				}

				return isFiltered;
			}
		}

		/// <summary>
		/// A case-insensitive linear scan of the bag; a null name is never matched.
		/// </summary>
		public bool SyncPreparedFilesOnlyOnOpen_ApplyProcessFilter(string processName)
		{
			if (processName == null)
			{
				return false;
			}

			lock (this._resetDataLock)
			{
				return this._syncPreparedFilesOnlyOnOpen_ProcessNames.Any(item => string.Equals(item, processName, StringComparison.OrdinalIgnoreCase));
			}
		}

		internal bool ProcessConfiguredForDesiredAccess(string processName)
		{
			if (string.IsNullOrEmpty(processName))
			{
				return false;
			}

			lock (this._resetDataLock)
			{
				if (this._syncRequiredDesiredAccess_ProcessNames.ContainsKey(processName))
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Passes when desiredAccess contains every bit of at least one required entry. With the
		/// single entry A|B, a request of A|B|C passes and a request of A alone fails.
		/// </summary>
		internal bool IsSyncAllowedByDesiredAccess(string processName, WinData.DesiredAccess desiredAccess)
		{
			if (string.IsNullOrEmpty(processName))
			{
				return false;
			}

			lock (this._resetDataLock)
			{
				if (this._syncRequiredDesiredAccess_ProcessNames.ContainsKey(processName))
				{
					var desiredAccesses = this._syncRequiredDesiredAccess_ProcessNames[processName];
					return desiredAccesses != null && Array.Exists(desiredAccesses, a => (desiredAccess & a) == a);
				}

				return false;
			}
		}

		internal bool ProcessConfiguredForShareAccess(string processName)
		{
			if (string.IsNullOrEmpty(processName))
			{
				return false;
			}

			lock (this._resetDataLock)
			{
				if (this._syncRequiredShareAccess_ProcessNames.ContainsKey(processName))
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Unlike desired access, share access must equal one listed value exactly. With the list
		/// [A|B], a share access of A fails.
		/// </summary>
		internal bool IsSyncAllowedByShareAccess(string processName, WinData.ShareAccess shareAccess)
		{
			if (string.IsNullOrEmpty(processName))
			{
				return false;
			}

			lock (this._resetDataLock)
			{
				if (this._syncRequiredShareAccess_ProcessNames.ContainsKey(processName))
				{
					var shareAccesses = this._syncRequiredShareAccess_ProcessNames[processName];
					return shareAccesses != null && shareAccesses.Contains(shareAccess);
				}

				return false;
			}
		}

		private static bool HasInvalidPathChars(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return false;
			}

			var invalidChars = Path.GetInvalidPathChars();
			return path.IndexOfAny(invalidChars) >= 0;
		}

		/// <summary>
		/// A path with an extension counts as a file unless a directory of that name exists, so a
		/// not-yet-created "new.txt" is a file. A path without an extension counts only if a file
		/// already exists there.
		/// </summary>
		internal static bool IsPathFile(string path)
		{
			if (HasInvalidPathChars(path))
			{
				Logging.Logger?.Log(LogType.Warning, "FileSystemMonitor encountered a path with invalid character: {path}", path);
				return false;
			}

			if (Path.HasExtension(path))
			{
				return !Directory.Exists(path);
			}
			else
			{
				return File.Exists(path);
			}
		}

		/// <summary>
		/// Returns true when the path should be ignored. Empty paths and paths with invalid
		/// characters are ignored; a process without a config ignores nothing. After that the
		/// checks run in order: extension rules for files, then exact file name, file-name
		/// substring, and directory substring, all case-insensitive.
		/// </summary>
		public static bool FilterFileName(string fullFileName, ProcessInfo processInfo, bool checkIfExtensionRequired)
		{
			if (string.IsNullOrWhiteSpace(fullFileName))
			{
				return true;
			}

			if (HasInvalidPathChars(fullFileName))
			{
				Logging.Logger?.Log(LogType.Warning, "FileSystemMonitor encountered a path with invalid characters: {path}", fullFileName);
				return true;
			}

			var procCfg = processInfo.ProcessCfg;
			if (procCfg == null)
			{
				return false;
			}

			if (IsPathFile(fullFileName))
			{
				var fileNameExt = Path.GetExtension(fullFileName);
				if (procCfg.FiltersConfigInfo.AllowFilesWithoutExtension == false && string.IsNullOrEmpty(fileNameExt))
				{
					return true;
				}

				// Entries are matched against the end of the extension, so an entry "tmp" matches
				// ".tmp" as well as ".tmp".
				if (procCfg.FiltersConfigInfo.FileExtensions.Any(x => fileNameExt.EndsWith(x, StringComparison.OrdinalIgnoreCase)))
				{
					return true;
				}
			}
			else
			{
				// Paths that are not files (directories, or extensionless paths with no existing
				// file) are ignored only when the caller asks for this check and the config's
				// sync-on-open settings require an extension.
				if (checkIfExtensionRequired && procCfg.SyncOnOpenInfo.FileExtensionRequired)
				{
					return true;
				}
			}

			var fileNameWithExtension = Path.GetFileName(fullFileName);

			if (procCfg.FiltersConfigInfo.FileNames.Any(x => fileNameWithExtension.Equals(x, StringComparison.OrdinalIgnoreCase)))
			{
				return true;
			}

			if (procCfg.FiltersConfigInfo.FileNameContains.Any(x => fileNameWithExtension.IndexOf(x, StringComparison.OrdinalIgnoreCase) >= 0))
			{
				return true;
			}

			// A path too long for GetDirectoryName is treated as ignored.
			string pathName;
			try
			{
				pathName = Path.GetDirectoryName(fullFileName);
			}
			catch (PathTooLongException)
			{
				return true;
			}

			if (pathName != null && procCfg.FiltersConfigInfo.PathContains.Any(x => pathName.IndexOf(x, StringComparison.OrdinalIgnoreCase) >= 0))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Nulling the field makes a callback that is already queued return at its first check, or
		/// skip re-arming the timer.
		/// </summary>
		public void Dispose()
		{
			if (this._processCleanupTimer != null)
			{
				this._processCleanupTimer.Change(Timeout.Infinite, Timeout.Infinite);
				this._processCleanupTimer.Dispose();
				this._processCleanupTimer = null;
			}
		}

		/// <summary>
		/// The name is the main module's file name without its extension. If reading MainModule
		/// throws, the code falls back to Process.ProcessName. It returns true only when a name was
		/// found, so a process that has already exited comes back with a non-null process and
		/// false.
		/// </summary>
		public bool GetProcessFromMessage(int processId, [NotNullWhen(true)] out Process process, [NotNullWhen(true)] out string processName)
		{
			processName = null;
			process = null;
			try
			{
				process = this._processRetriever.GetProcessById(processId);

				if (process != null && !process.HasExited)
				{
					processName = Path.GetFileNameWithoutExtension(process.MainModule.ModuleName);
				}
			}
			catch
			{
				if (process != null)
				{
					try
					{
						processName = process.ProcessName;
					}
					catch
					{
					}
				}
			}

			return processName != null;
		}

		/// <summary>
		/// Returns null when no parent list is configured or when the parent lookup fails or
		/// throws; otherwise returns whether the parent's name is in the list, ignoring case.
		/// </summary>
		private static bool? ParentProcessConfigMatch(int processId, ProcessConfig procCfg)
		{
			bool? parentMatch = null;
			if (procCfg.FiltersConfigInfo.ParentProcesses.Any() == false)
			{
				return parentMatch;
			}

			try
			{
				if (Processes.GetParentProcess(processId, out var parentProcess))
				{
					parentMatch = procCfg.FiltersConfigInfo.ParentProcesses.Any(item => item.Equals(parentProcess.ProcessName, StringComparison.OrdinalIgnoreCase));
				}
			}
			catch
			{
			}

			return parentMatch;
		}

		/// <summary>
		/// Takes a snapshot of the cached ids without the lock and compares it with
		/// Process.GetProcesses(). If id 1234 is cached but not running, HandleProcessExited drops
		/// it from the cache and the driver lists. The per-id TryRemove there makes a concurrent
		/// removal of the same id harmless.
		/// </summary>
		private void ProcessCleanupCallback(object state)
		{
			if (this._processCleanupTimer == null)
			{
				return;
			}

			try
			{
				var openProcessIds = this._filterAttemptedProcIds_toProcess.Keys;
				if (openProcessIds != null && openProcessIds.Any())
				{
					var processlist = Process.GetProcesses();
					foreach (var procId in openProcessIds.Where(procId => { return !processlist.Any(pr => pr.Id == procId); }).ToList())
					{
						this.HandleProcessExited(procId);
					}
				}
			}
			finally
			{
				// Re-arms the one-shot timer after the work is done; an ObjectDisposedException
				// from a concurrent Dispose is ignored.
				var timer = this._processCleanupTimer;
				if (timer != null)
				{
					try
					{
						timer.Change(ProcessMgr._processCleanupTimerInterval * 1000, Timeout.Infinite);
					}
					catch (ObjectDisposedException)
					{
					}
				}
			}
		}

		/// <summary>
		/// FilterProcess puts an id into at most one of the two id sets, so at most one driver
		/// removal runs. The event is raised while _resetDataLock is held, so its handlers block
		/// every other caller of this class until they return.
		/// </summary>
		private void HandleProcessExited(int processId)
		{
			lock (this._resetDataLock)
			{
				if (this._filterAttemptedProcIds_toProcess.TryRemove(processId, out var processInfo))
				{
					var convertedProcessId = Convert.ToUInt32(processInfo.ProcessId);

					if (this._includedProcIds.Remove(processInfo.ProcessId))
					{
						FilterAPI.RemoveIncludeProcessId(convertedProcessId);
					}
					else if (this._excludedProcIds.Remove(processInfo.ProcessId))
					{
						FilterAPI.RemoveExcludeProcessId(convertedProcessId);
					}

					if (processInfo.FileEventFired && this.ProcessExitedWhichFiredFileEvents != null)
					{
						this.ProcessExitedWhichFiredFileEvents(this, new ProcessExitedEventArgs(processInfo));
					}
				}
			}
		}

		private GlobalProcessConfig _globalProcessConfig;
		/// <summary>
		/// Holds every id FilterProcess has seen, with or without a matching config; the cleanup
		/// timer uses it as the list of ids to check.
		/// </summary>
		private ConcurrentDictionary<int, ProcessInfo> _filterAttemptedProcIds_toProcess = new ConcurrentDictionary<int, ProcessInfo>();
		private bool _includedProcNamesInUse;
		private ConcurrentSet<int> _includedProcIds = new ConcurrentSet<int>();
		private ConcurrentSet<int> _excludedProcIds = new ConcurrentSet<int>();
		private readonly ConcurrentDictionary<string, ProcessConfig> _includedProcNames_to_AppConfig = new ConcurrentDictionary<string, ProcessConfig>(StringComparer.OrdinalIgnoreCase);
		private readonly ConcurrentDictionary<string, ProcessConfig> _excludedProcNames_to_AppConfig = new ConcurrentDictionary<string, ProcessConfig>(StringComparer.OrdinalIgnoreCase);
		private readonly ConcurrentDictionary<string, ProcessConfig> _defaultOverrideProcNames_to_AppConfig = new ConcurrentDictionary<string, ProcessConfig>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Names of processes whose sync-on-open is limited to prepared files, filled by
		/// SetProcessConfigs.
		/// </summary>
		private ConcurrentBag<string> _syncPreparedFilesOnlyOnOpen_ProcessNames = new ConcurrentBag<string>();
		private ConcurrentDictionary<string, WinData.DesiredAccess[]> _syncRequiredDesiredAccess_ProcessNames = new ConcurrentDictionary<string, WinData.DesiredAccess[]>(StringComparer.OrdinalIgnoreCase);
		private ConcurrentDictionary<string, WinData.ShareAccess[]> _syncRequiredShareAccess_ProcessNames = new ConcurrentDictionary<string, WinData.ShareAccess[]>(StringComparer.OrdinalIgnoreCase);
		private System.Threading.Timer _processCleanupTimer;
		private const int _processCleanupTimerInterval = 5;  // time in seconds
		private readonly object _resetDataLock = new object();
		private readonly IProcessRetriever _processRetriever;
	}
}
