using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;

namespace Melvitia.Core
{
    /// <summary>
    /// Stores recent workspace activity events in a cache for a configurable period. Events can be marked for skipping
    /// in this cache and the overall workspace activity dispatcher can check this cache to determine whether 
    /// a particular event should be skipped.
    /// </summary>
    internal sealed class WorkspaceActivityIgnoreCache : IWorkspaceActivityIgnoreCache
    {
        private readonly IWorkspaceActivityIgnoreCacheOptions _options;
        private readonly object _lock = new object();
        private IList<WorkspaceActivitySkipEvent> _eventsToSkip = new List<WorkspaceActivitySkipEvent>();

        public WorkspaceActivityIgnoreCache(IWorkspaceActivityIgnoreCacheOptions options)
        {
            Check.IsNotNull(options, nameof(options));
            _options = options;
        }

        /// <summary>
        /// Returns false whenever the feature is off, so every event is processed normally; while
        /// on, a match is removed from the cache as a side effect.
        /// </summary>
        public bool CanSkipEvent(WorkspaceActivityEventArgs eventArgs)
        {
            if (!_options.Enabled)
            {
                return false;
            }

            lock (_lock)
            {
                // Expired entries are dropped before matching, so an event older than
                // AutoRemovalTimeThreshold can never suppress a later activity.
                RemoveExpiredEvents();
                var hint = eventArgs.Hint;
                for (var i = 0; i < _eventsToSkip.Count; i++)
                {
                    var eventToEvaluate = _eventsToSkip[i];
                    if (CheckHintAndSkipEventMatch(hint, eventToEvaluate))
                    {
                        // Only the first matching entry is consumed, so each SkipNextEvent call
                        // suppresses exactly one activity; two identical skips suppress two.
                        _eventsToSkip.RemoveAt(i);
                        return true;
                    }
                }

                return false;
            }
        }

        public void SkipNextEvent(WorkspaceActivitySkipEvent skipEvent)
        {
            if (!_options.Enabled)
            {
                return;
            }

            // Adding event to skip
            lock (_lock)
            {
                _eventsToSkip.Add(skipEvent);
            }
        }

        public void RemoveSkipNextEvent(WorkspaceActivitySkipEvent skipEvent)
        {
            if (!_options.Enabled)
            {
                return;
            }

            // Removing event to skip
            lock (_lock)
            {
                // Removes a single pending skip, for example when the action it covered did not
                // happen; a no-op if it was already consumed or expired.
                _eventsToSkip.Remove(skipEvent);
            }
        }

        private void RemoveExpiredEvents()
        {
            // Uses local time, so EventTime on skip events must be local as well. With a 2 second
            // threshold, an entry added at 10:00:00.0 is gone for checks after 10:00:02.0.
            var expirationThreshold = DateTime.Now - _options.AutoRemovalTimeThreshold;

            // Rebuilds the list instead of removing in place; callers must hold _lock because the
            // field is replaced.
            _eventsToSkip = new List<WorkspaceActivitySkipEvent>(
                _eventsToSkip.Where(e => e.EventTime > expirationThreshold));
        }

        private static bool CheckHintAndSkipEventMatch(IWorkspaceActivityHint hint, WorkspaceActivitySkipEvent skipEvent)
        {
            //Both the event type and path must match the same activity in the same order to skip it.
            if (skipEvent.EventType != hint.EventType)
            {
                return false;
            }
            // Path comparison ignores any extended-length prefix, so a prefixed and an unprefixed
            // form of the same path still match.
            return hint.Path.EqualsWhenNonExtended(skipEvent.Path);
        }
    }
}
