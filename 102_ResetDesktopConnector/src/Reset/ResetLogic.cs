/*
 * Runs the local-user reset as a fixed sequence of steps: shut the product down, run the database
 * folder preflight, then clear databases, shell extensions, sync roots and workspaces, restart
 * Explorer, clear configuration and stage the subscription reconnect. Each step is wrapped so that
 * it announces its start through IResetMessaging, reports the items it removed on success, and on
 * any exception reports a translated message and yields false. The sequence stops at the first
 * failed step, except the Explorer restart, whose outcome is ignored. The public events only
 * forward subscriptions to the shell-extension and sync-root resetters, so handlers fire while
 * those steps run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Process;
using Melvitia.Common.Utilities.Reset.Utils;
using Melvitia.Common.Windows.Utilities.Reset.Exceptions;
using Melvitia.Common.Windows.Utilities.Reset.Utils;
using ResetDesktopConnector.Utils;

namespace ResetDesktopConnector.Reset
{
	internal sealed class ResetLogic : IResetLogic
	{
		/// <summary>
		/// Upper bound handed to the graceful shutdown in ShutdownProductAsync.
		/// </summary>
		private const int ShutdownTimeoutSeconds = 30;
		private readonly IResetMessaging _resetMessaging;
		private readonly IWorkspaceResetter _workspaceResetter;
		private readonly IDatabaseResetter _databaseResetter;
		private readonly ISyncRootResetter _syncRootResetter;
		private readonly IShellExtensionResetter _shellExtensionResetter;
		private readonly IProductProcessUtils _productProcessUtils;
		private readonly IWindowsProductProcessUtils _windowsProductProcessUtils;
		private readonly IResetUtilityProcessUtils _resetUtilityProcessUtils;
		private readonly IConfigResetter _configResetter;
		private readonly ISubscriptionListReconnectStager _subscriptionListReconnectStager;

		/// <summary>
		/// Adding or removing a handler attaches it directly to the shell-extension resetter;
		/// ResetLogic keeps no handler list of its own.
		/// </summary>
		public event Action<string> DeletingRegistryKey
		{
			add { _shellExtensionResetter.DeletingRegistryKey += value; }
			remove { _shellExtensionResetter.DeletingRegistryKey -= value; }
		}

		public event Action< string, int> ExaminingRegistryKeys
		{
			add { _shellExtensionResetter.ExaminingRegistryKeys += value; }
			remove { _shellExtensionResetter.ExaminingRegistryKeys -= value; }
		}

		public event Action <IReadOnlyCollection<string>> SyncRootIdsDiscovered
		{
			add { _syncRootResetter.SyncRootIdsDiscovered += value; }
			remove { _syncRootResetter.SyncRootIdsDiscovered -= value; }
		}

		public event Action<string> UnregistringSyncRoot
		{
			add { _syncRootResetter.UnregistringSyncRoot += value; }
			remove { _syncRootResetter.UnregistringSyncRoot -= value; }
		}

		public ResetLogic(
			IProductProcessUtils productProcessUtils,
			IWindowsProductProcessUtils windowsProductProcessUtils,
			IResetMessaging resetMessaging,
			IWorkspaceResetter workspaceResetter,
			IDatabaseResetter databaseResetter,
			ISyncRootResetter syncRootResetter,
			IShellExtensionResetter shellExtensionResetter,
			IConfigResetter configResetter,
			ISubscriptionListReconnectStager subscriptionListReconnectStager,
			IResetUtilityProcessUtils resetUtilityProcessUtils)
		{
			Check.IsNotNull(productProcessUtils, nameof(productProcessUtils));
			Check.IsNotNull(windowsProductProcessUtils, nameof(windowsProductProcessUtils));
			Check.IsNotNull(resetMessaging, nameof(resetMessaging));
			Check.IsNotNull(workspaceResetter, nameof(workspaceResetter));
			Check.IsNotNull(databaseResetter, nameof(databaseResetter));
			Check.IsNotNull(syncRootResetter, nameof(syncRootResetter));
			Check.IsNotNull(shellExtensionResetter, nameof(shellExtensionResetter));
			Check.IsNotNull(configResetter, nameof(configResetter));
			Check.IsNotNull(resetUtilityProcessUtils, nameof(resetUtilityProcessUtils));

			_resetMessaging = resetMessaging;
			_workspaceResetter = workspaceResetter;
			_databaseResetter = databaseResetter;
			_syncRootResetter = syncRootResetter;
			_shellExtensionResetter = shellExtensionResetter;
			_productProcessUtils = productProcessUtils;
			_windowsProductProcessUtils = windowsProductProcessUtils;
			_configResetter = configResetter;
			_subscriptionListReconnectStager = subscriptionListReconnectStager;
			_resetUtilityProcessUtils = resetUtilityProcessUtils;
		}

		public async Task<bool> RunLocalUserAsync(bool reconnectExistingProjects)
		{
			return await RunResetLogicAsync(reconnectExistingProjects).ConfigureAwait(false);
		}

		private async Task<bool> RunResetLogicAsync(bool reconnectExistingProjects)
		{
			// Shutdown runs first; if it fails, none of the database, registry, sync-root or
			// configuration steps run.
			if (!await ExecuteResetStepAndContinueAsync(ShutdownProductAsync, ResetStep.ShutdownDC)
				.ConfigureAwait(false))
			{
				return false;
			}
			// The preflight must pass before the database reset runs, because folders it could not
			// rename stop the whole run.
			if (!RunResetPreflightCheck()) return false;

			if (!ExecuteResetStepAndContinue(() => _databaseResetter.RunDatabaseReset(),
				ResetStep.Database,
				(DatabaseResetterResult d) => d.RemovedDatabaseDirectories)) return false;
			// Each removed key is shown as the part of its value before the first dot followed by
			// the key, e.g. a value Foo.Bar with key K prints Foo: K.
			if (!ExecuteResetStepAndContinue(() => _shellExtensionResetter.RunShellExtensionReset(),
				ResetStep.ShellExtensions,
				(ShellExtensionResetterResult s) => s.RemovedRegistryKeys
					.Select(k => $"{k.Value.Split('.')[0]}: {k.Key}"))) return false;
			// Several removed sync roots can share a display name, so Distinct lists each name
			// once.
			if (!ExecuteResetStepAndContinue(() => _syncRootResetter.RunSyncRootReset(),
				ResetStep.SyncRoots,
				(SyncRootResetterResult s) => s.RemovedSyncRoots.Select(r => r.DisplayNameResource).Distinct())) return false;
			if (!ExecuteResetStepAndContinue(() => _workspaceResetter.RunWorkspaceReset(),
				ResetStep.Workspace,
				(WorkspaceResetterResult w) => w.WorkspacesCleared)) return false;
			// Its result is ignored: a failed Explorer restart is reported, but the configuration
			// and reconnect steps still run.
			ExecuteResetStepAndContinue(() => _resetUtilityProcessUtils.RestartExplorerIfRequired(),
				ResetStep.RestartExplorer);
			if (!ExecuteResetStepAndContinue(() => _configResetter.RunConfigReset(),
				ResetStep.Config,
				(ConfigResetterResult c) => c.RemovedDirectories)) return false;

			// The stager already returns the strings to report, so the selector passes its result
			// through unchanged.
			if (!ExecuteResetStepAndContinue(
				() => _subscriptionListReconnectStager.RunSubscriptionListReconnect(reconnectExistingProjects),
				ResetStep.SubscriptionListReconnect,
				(IReadOnlyCollection<string> r) => r)) return false;

			return true;
		}

		/// <summary>
		/// Kept outside the generic wrapper because failure here comes back as data in the result,
		/// not as an exception.
		/// </summary>
		private bool RunResetPreflightCheck()
		{
			_resetMessaging.ResetStepStarted(ResetStep.DatabasePreflight);
			DatabaseResetterResult preflightResult = _databaseResetter.RunDatabaseResetPreflightCheck();

			// The exception is only built to reuse the rename-failure formatting in
			// GetResetExceptionMessage and is never thrown; false marks the folders as
			// non-workspace, which picks the general guidance text.
			if (preflightResult.RenameFailedDatabaseDirectories.Any())
			{
					string errorMessage = _resetMessaging.GetResetExceptionMessage(
						new UnableToRenameFoldersException(preflightResult.RenameFailedDatabaseDirectories, false));

					// A null message falls back to an empty string so ResetStepFailed still prints
					// the indented failure line.
					_resetMessaging.ResetStepFailed(errorMessage ?? string.Empty, ResetStep.DatabasePreflight);
					return false;
			}
			else
			{
				// Each successful rename is listed as key -> value, e.g. key A and value B print A
				// -> B.
				_resetMessaging.ResetStepCompleted(
					preflightResult.RenamedDatabaseDirectories.Select(kvp => kvp.Key + " -> " + kvp.Value),
					ResetStep.DatabasePreflight);
				return true;
			}
		}

		/// <summary>
		/// Announces the step, runs it, projects its result to the strings to list and reports
		/// completion. Any exception is caught, translated by GetResetExceptionMessage or, when
		/// that returns null, by its own Message, reported as a failure and turned into false.
		/// </summary>
		private bool ExecuteResetStepAndContinue<T>(
			Func<T> resetStep,
			ResetStep currentStep,
			Func<T, IEnumerable<string>> getRemovedItemsFromResult)
		{
			_resetMessaging.ResetStepStarted(currentStep);
			try
			{
				T result = resetStep();
				IEnumerable<string> removed = getRemovedItemsFromResult(result);
				_resetMessaging.ResetStepCompleted(removed, currentStep);
				return true;
			}
			catch (Exception ex)
			{
				string message = _resetMessaging.GetResetExceptionMessage(ex) ?? ex.Message;
				_resetMessaging.ResetStepFailed(message, currentStep);
				return false;
			}
		}

		/// <summary>
		/// Adapts a step with no result by returning a dummy true and an empty item list, so
		/// completion prints at most a no-items note and Success.
		/// </summary>
		private void ExecuteResetStepAndContinue( Action resetStep, ResetStep currentStep)
		{
			ExecuteResetStepAndContinue(
				() => { resetStep(); return true; },
				currentStep,
				_ => Enumerable.Empty<string>());
		}

		/// <summary>
		/// Async form of the wrapper, used for shutdown; it reports no items, and exceptions raised
		/// while awaiting are handled the same way.
		/// </summary>
		private async Task<bool> ExecuteResetStepAndContinueAsync(Func<Task> resetStep, ResetStep currentStep)
		{
			_resetMessaging.ResetStepStarted(currentStep);
			try
			{
				await resetStep().ConfigureAwait(false);
				_resetMessaging.ResetStepCompleted(Enumerable.Empty<string>(), currentStep);
				return true;
			}
			catch (Exception ex)
			{
				string message = _resetMessaging.GetResetExceptionMessage(ex) ?? ex.Message;
				_resetMessaging.ResetStepFailed(message, currentStep);
				return false;
			}
		}

		/// <summary>
		/// Converts the seconds constant into the TimeSpan the process utility expects.
		/// </summary>
		private Task ShutdownProductAsync()
		{
			return _windowsProductProcessUtils.TryShutdownProductGracefullyAsync(
				TimeSpan.FromSeconds(ShutdownTimeoutSeconds));
		}
	}
}
