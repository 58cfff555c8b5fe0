/*
 * Makes each new modal activity wait until every running activity it conflicts with has ended,
 * then registers it and hands it back as a disposable handle. _activityBeginLock lets one starter
 * at a time run the wait-and-register steps, and _activityLock guards the shared _activities list
 * on every read and write. Disposing the handle removes the activity and raises
 * ModalActivityEnded, which wakes starters waiting on it. CanExecuteWorkflow and IsActivityRunning
 * check a copy of the list, optionally filtered to one project.
 */
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Core.SubscriptionManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Core.Utils
{
	internal class ModalActivityBlocker
		: IModalActivityReader
		, IModalActivityWriter
	{
		private readonly ILogger _logger;
		private readonly List<ModalActivity> _activities;
		private readonly SemaphoreSlim _activityLock;
		/// <summary>
		/// Held for the whole wait in StartModalActivityBlockingAsync, so a later caller queues
		/// behind an earlier one even when it has no conflicts of its own.
		/// </summary>
		private readonly SemaphoreSlim _activityBeginLock;

		public ModalActivityBlocker(ILogger logger)
		{
			logger.IsNotNull(nameof(logger));
			_logger = logger.CreateContextLogger([nameof(ModalActivityBlocker)]);
			_activities = new List<ModalActivity>();
			_activityLock = new SemaphoreSlim(1);
			_activityBeginLock = new SemaphoreSlim(1);
		}

		/// <summary>
		/// Ids missing from _conflictTable skip the wait. Conflicting starters stay blocked until
		/// the returned handle is disposed. Example: starting Sync while a Scan is registered
		/// awaits that Scan's Dispose before Sync is added.
		/// </summary>
		public async Task<IDisposable> StartModalActivityBlockingAsync(ModalActivityIds activityId, ISubscription projectScope = null, bool checkProjectScope = false)
		{
			_logger.Log(LogType.Debug, "Modal activity requested: {ActivityId}. Project={SubscriptionName}, CheckProjectScope={CheckProjectScope}", activityId, projectScope?.SubscriptionName ?? string.Empty, checkProjectScope);
			await _activityBeginLock.WaitAsync();

			ModalActivity activity;
			try
			{
				if (_conflictTable.TryGetValue(activityId, out ModalActivityIds[] conflictingActivities))
				{
					await WaitForBlockingActivitiesAsync(conflictingActivities, projectScope, checkProjectScope);
				}

				activity = new ModalActivity(activityId, projectScope, OnActivityFinished);
				await _activityLock.WaitAsync();
				try
				{
					_activities.Add(activity);
				}
				finally
				{
					_activityLock.Release();
				}
			}
			finally
			{
				_activityBeginLock.Release();
			}

			return activity;
		}

		private async Task WaitForBlockingActivitiesAsync(ModalActivityIds[] conflictingActivities, ISubscription projectScope, bool checkProjectScope)
		{
			await Task.WhenAll(conflictingActivities.Select((conflictingActivity) => WaitForActivityIdAsync(conflictingActivity, projectScope, checkProjectScope)));
		}

		private async Task WaitForActivityIdAsync(ModalActivityIds activityId, ISubscription projectScope, bool checkProjectScope)
		{
			List<ModalActivity> activities = new List<ModalActivity>();

			await _activityLock.WaitAsync();
			try
			{
				// With checkProjectScope false the project is ignored; otherwise an activity
				// matches when either side has no project or both share a UniqueId, so an unscoped
				// activity conflicts with every project.
				activities = _activities.Where((a) => a.ActivityId == activityId && (!checkProjectScope|| (projectScope == null || a.ProjectScope == null || a.ProjectScope.UniqueId == projectScope.UniqueId))).ToList();

			}
			finally
			{
				_activityLock.Release();
			}

			if (!activities.Any())
			{
				return;
			}

			await Task.WhenAll(activities.Select(WaitForActivityToCompleteAsync));
		}

		private async Task WaitForActivityToCompleteAsync(ModalActivity activity)
		{
			// Subscribing before reading IsDone means an activity that ends in between is still
			// seen, either through IsDone or through the event.
			var tcs = new TaskCompletionSource<bool>();
			void OnActivityEnded(object? sender, ModalActivityEndedEventArgs args)
			{
				if (args.Activity == activity)
				{
					tcs.SetResult(true);
				}
			}

			ModalActivityEnded += OnActivityEnded;

			if (!activity.IsDone)
			{
				await tcs.Task;
			}

			ModalActivityEnded -= OnActivityEnded;
		}

		public event EventHandler<ModalActivityEndedEventArgs>? ModalActivityEnded;

		/// <summary>
		/// Activities with no project always count. Scan is allowed only when every relevant
		/// activity is Permissions, so an empty list allows it; unlisted workflows are always
		/// allowed.
		/// </summary>
		public bool CanExecuteWorkflow(WorkflowIds workflowId, ISubscription projectScope = null)
		{
			var activities = GetRelevantActivities(projectScope);

			switch (workflowId)
			{
				case WorkflowIds.ApplicationOfRemoteChanges:
				case WorkflowIds.Unsubscribe:
					return activities.All(a =>
					{
						switch (a.ActivityId)
						{
							case ModalActivityIds.Scan:
							case ModalActivityIds.Troubleshoot:
							case ModalActivityIds.Permissions:
								return false;
						}

						return true;
					});

				case WorkflowIds.Scan:
					return activities.All(a => a.ActivityId == ModalActivityIds.Permissions);

				case WorkflowIds.Permissions:
					return activities.All(a =>
					{
						switch (a.ActivityId)
						{
							case ModalActivityIds.Permissions:
							case ModalActivityIds.Sync:
							case ModalActivityIds.Troubleshoot:
								return false;
						}

						return true;
					});

				default:
					return true;
			}
		}

		/// <summary>
		/// Maps the activity being started to the running ids it must wait for; Sync does not wait
		/// on Sync, so two Syncs can run at once.
		/// </summary>
		private static readonly Dictionary<ModalActivityIds, ModalActivityIds[]> _conflictTable = new Dictionary<ModalActivityIds, ModalActivityIds[]>
		{
			{
				ModalActivityIds.Sync,
				new ModalActivityIds[] { ModalActivityIds.Scan, ModalActivityIds.Troubleshoot }
			},
			{
				ModalActivityIds.Scan,
				new ModalActivityIds[] { ModalActivityIds.Scan, ModalActivityIds.Sync, ModalActivityIds.Troubleshoot }
			},
			{
				ModalActivityIds.Troubleshoot,
				new ModalActivityIds[] { ModalActivityIds.Scan, ModalActivityIds.Sync, ModalActivityIds.Troubleshoot }
			},
			{
				ModalActivityIds.Permissions,
				new ModalActivityIds[] { ModalActivityIds.Scan, ModalActivityIds.Sync, ModalActivityIds.Troubleshoot }
			}
		};

		/// <summary>
		/// Uses the blocking Wait because it is called from the synchronous Dispose; the event is
		/// raised only after the lock is released.
		/// </summary>
		private void OnActivityFinished(ModalActivity activity)
		{
			_logger.Log(LogType.Debug, "Modal activity ended: {ActivityId}. Project={SubscriptionName}", activity.ActivityId, activity.ProjectScope?.SubscriptionName ?? string.Empty);
			_activityLock.Wait();
			try
			{
				_activities.Remove(activity);
			}
			finally
			{
				_activityLock.Release();
			}

			ModalActivityEnded?.Invoke(this, new ModalActivityEndedEventArgs(activity));
		}

		public bool IsActivityRunning(ModalActivityIds activityId, ISubscription projectScope = null)
		{
			var activities = GetRelevantActivities(projectScope);
			return activities.Any(a => a.ActivityId == activityId);
		}

		/// <summary>
		/// Returns a copy taken under the lock, so callers can enumerate it while activities start
		/// or end. With a project, keeps activities that have no project or a matching UniqueId.
		/// </summary>
		private IEnumerable<ModalActivity> GetRelevantActivities(ISubscription projectScope)
		{
			_activityLock.Wait();
			try
			{
				if (projectScope != null)
				{
					List<ModalActivity> filtered = new List<ModalActivity>();
					filtered.AddRange(_activities.Where(a => a.ProjectScope == null || a.ProjectScope.UniqueId == projectScope.UniqueId));
					return filtered;
				}

				return _activities.ToArray();
			}
			finally
			{
				_activityLock.Release();
			}
		}
	}

	/// <summary>
	/// Dispose sets IsDone before calling back, so IsDone is already true when ModalActivityEnded
	/// fires.
	/// </summary>
	public sealed class ModalActivity : IDisposable
	{
		private Action<ModalActivity> _onDisposedAction;

		public bool IsDone { get; private set; }

		public ModalActivity(ModalActivityIds activityId, ISubscription projectScope, Action<ModalActivity> onDisposed)
		{
			_onDisposedAction = onDisposed;
			ActivityId = activityId;
			ProjectScope = projectScope;
		}

		public void Dispose()
		{
			IsDone = true;
			_onDisposedAction?.Invoke(this);
		}

		public ModalActivityIds ActivityId { get; }

		public ISubscription ProjectScope { get; }
	}

	public sealed class ModalActivityEndedEventArgs : EventArgs
	{
		public ModalActivityEndedEventArgs(ModalActivity activity)
		{
			Activity = activity;
		}

		public ModalActivity Activity { get; }
	}
}
