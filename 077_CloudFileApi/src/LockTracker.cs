/*
 * Tracks which processes hold each file path and raises events when that set changes.
 * UpdateLocks(path) asks the lock check and the locking rule which processes use the path. It
 * stores a non-empty result in Locks or removes the entry. It then raises LockStateChanged or
 * sends a monitored-access notification, and raises LockStateRecalculated in either case.
 * UpdateLocks(processId) re-runs this for every path the process is recorded against, and
 * DeleteLocks drops a path and reports it as unlocked.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Automation.Notifications;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using CloudFileApi.Rules;
using CloudFileApi.Utilities;

namespace CloudFileApi
{
	internal sealed class LockTracker : ILockTracker
	{
		private readonly ILockCheck _lockCheck;
		private readonly ILockPathFilter _lockPathFilter;
		private readonly IAutomationNotifications _automationNotifications;
		private readonly ILogger _logger;
		private readonly ILockingRule _lockingRule;

		public event EventHandler<LockStateEventArgs> LockStateChanged;
		public event EventHandler<LockStateEventArgs> LockStateRecalculated;

		/// <summary>
		/// Maps each path, compared ordinally and so case-sensitively, to the processes last seen
		/// using it; UpdateLocks removes an entry rather than storing an empty list.
		/// </summary>
		internal IDictionary<string, List<ProcessInfo>> Locks { get; } = new ConcurrentDictionary<string, List<ProcessInfo>>(StringComparer.Ordinal);

		public LockTracker(ILockCheck lockCheck, ILockPathFilter lockPathFilter, IAutomationNotifications automationNotifications, ILogger logger, ILockingRuleProvider lockingRuleProvider)
		{
			Check.IsNotNull(lockCheck, nameof(lockCheck));
			Check.IsNotNull(lockPathFilter, nameof(lockPathFilter));
			Check.IsNotNull(automationNotifications, nameof(automationNotifications));
			Check.IsNotNull(logger, nameof(logger));
			Check.IsNotNull(lockingRuleProvider, nameof(lockingRuleProvider));

			_lockCheck = lockCheck;
			_lockPathFilter = lockPathFilter;
			_automationNotifications = automationNotifications;
			_logger = logger.CreateContextLogger([nameof(LockTracker)]);
			_lockingRule = lockingRuleProvider.GetLockingRule();
		}

		public void UpdateLocks(string path, bool isInit = false)
		{
			// A null answer makes the method return at once with no event, not even
			// LockStateRecalculated; true means query processes unconditionally, and false means
			// query only when the locking rule lists the file's extension.
			var shouldGetProcessesUsingFile = _lockCheck.ShouldGetProcessesUsingFile(path);

			if (!shouldGetProcessesUsingFile.HasValue)
			{
				return;
			}

			if (_lockPathFilter.IsPathFiltered(path))
			{
				_logger.Log(LogType.Info, "Skipping implicit lock for path becuase it is filtered: {path}", path);
				return;
			}

			var isExtensionConfiguredInRule = _lockingRule.IsExtensionConfiguredInRule(path);

			var processesUsingFile = shouldGetProcessesUsingFile.Value || isExtensionConfiguredInRule ? _lockCheck.GetProcessesUsingFile(path).ToList() : new List<ProcessInfo>();

			// In the rule-driven case only processes that the rule names for this path count as
			// lockers.
			if (!shouldGetProcessesUsingFile.Value && isExtensionConfiguredInRule && processesUsingFile.Any())
			{
				processesUsingFile = processesUsingFile.Where(p => _lockingRule.IsProcessConfiguredInRule(path, p)).ToList();
			}

			// The previous holders are read before the entry is overwritten so the change test
			// below can compare old and new.
			Locks.TryGetValue(path, out var lockedBy);

			if (processesUsingFile.Any())
			{
				Locks[path] = processesUsingFile;
			}
			else
			{
				Locks.Remove(path);
			}

			// Change is judged by process count only: replacing holder A with holder B keeps the
			// count at 1 and is treated as unchanged, while isInit forces a change.
			var didChange = isInit;

			if (lockedBy == null)
			{
				if (processesUsingFile.Any())
				{
					didChange = true;
				}
			}
			else if (lockedBy.Count != processesUsingFile.Count)
			{
				didChange = true;
			}

			var lockArgs = new LockStateEventArgs(path, processesUsingFile);

			if (didChange)
			{
				try
				{
					LockStateChanged?.Invoke(this, lockArgs);
				}
				catch (Exception ex)
				{
					// Handler failures are logged and swallowed so that LockStateRecalculated
					// below still fires.
					_logger.Log(LogType.Info, null, null, ex, "An error occured notifying the application of a lock change for {Path}", path);
				}
			}
			else
			{
				_automationNotifications.SendImplicitLockObtainedNotification(new FilePath(path), ImplicitLockStatus.MonitoredAccess);
			}

			// We always need to let auto-save know about even if the lock didn't change,
			// otherwise the monitor will never be registered if the file was already locked.
			LockStateRecalculated?.Invoke(this, lockArgs);
		}

		public void UpdateLocks(int processId)
		{
			// Enumerating the concurrent dictionary does not throw when UpdateLocks(path) replaces
			// or removes entries inside the loop.
			foreach (var path in Locks.Where(kvp => kvp.Value.Exists(process => process.ProcessId == processId)).Select(kvp => kvp.Key))
			{
				UpdateLocks(path);
			}
		}

		public void DeleteLocks(string path)
		{
			Locks.TryGetValue(path, out var lockedBy);
			Locks.Remove(path);

			var didChange = false;
			// A missing entry gives null, which is not equal to 0, so the event is also raised for
			// a path with no recorded lock.
			if (lockedBy?.Count != 0)
			{
				didChange = true;
			}

			if (didChange)
			{
				try
				{
					var lockArgs = new LockStateEventArgs(path, Array.Empty<ProcessInfo>());
					LockStateChanged?.Invoke(this, lockArgs);
				}
				catch (Exception ex)
				{
					_logger.Log(LogType.Info, null, null, ex, "An error occured notifying the application of a lock change for {Path}", path);
				}
			}
		}
	}
}
