using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Defines information to filter local file system events. This information consists of a timespan, for which the events
    /// going to be filtered, and a list of event definitions.
    /// </summary>
    public class LocalFileSystemEventFilter
    {
        /// <summary>
        /// A set, so adding a def equal to one already present (same action and paths, ignoring
        /// case) is a no-op and keeps the first one's counts.
        /// </summary>
        private readonly HashSet<LocalFileSystemEventFilterDef> _defs = new HashSet<LocalFileSystemEventFilterDef>();

        /// <summary>
        /// Constructs a new instance of the <see cref="LocalFileSystemEventFilter"/> class.
        /// </summary>
        /// <param name="maximumDuration">The maximum timespan for this filter should be used.</param>
        public LocalFileSystemEventFilter(TimeSpan maximumDuration)
        {
            CreationTime = DateTime.Now;
            MaximumDuration = maximumDuration;
        }

        /// <summary>
        /// The moment this filter has been created.
        /// </summary>
        public DateTime CreationTime { get; }
        /// <summary>
        /// Maximum timespan of this filter.
        /// </summary>
        public TimeSpan MaximumDuration { get; }
        /// <summary>
        /// If the filter has been expired.
        /// </summary>
        public bool IsExpired => LeftDuration.TotalMilliseconds <= 0;
        /// <summary>
        /// True for an empty set, since All over no items is true; false while any def has no
        /// limit, because such a def never reaches its maximum.
        /// </summary>
        internal bool HasReachedMaximum => Defs.All(d => d.HasReachedMaximum);
        /// <summary>
        /// Current duration left.
        /// </summary>
        public TimeSpan LeftDuration
        {
            get
            {
                // Time left is the maximum minus elapsed wall time, e.g. 2000 ms maximum and 500
                // ms elapsed leaves 1500 ms.
                var timeSpan = MaximumDuration - (DateTime.Now - CreationTime);
                // Clamped to zero so callers never see a negative span once the filter has
                // outlived its maximum.
                if (timeSpan.TotalMilliseconds <= 0)
                {
                    timeSpan = TimeSpan.Zero;
                }
                return timeSpan;
            }
        }

        /// <summary>
        /// List of event definitions defined for this filter.
        /// </summary>
        public virtual ISet<LocalFileSystemEventFilterDef> Defs => _defs;

        /// <summary>
        /// If the given data matches to any of the <see cref="Defs"/>.
        /// </summary>
        /// <param name="e">The event data.</param>
        /// <returns><c>True</c>, if it matches to any of these.</returns>
        public virtual bool Matches(LocalFileSystemWatcherEventArgs e)
        {
            if (e == null) throw new ArgumentNullException(nameof(e));

            // Any stops at the first def that matches, so only that def's Count goes up for a
            // given event.
            return Defs.Any(d => d.Matches(e));
        }
    }

    /// <summary>
    /// Defines an event to filter.
    /// </summary>
    public class LocalFileSystemEventFilterDef : IEquatable<LocalFileSystemEventFilterDef>
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="LocalFileSystemEventFilterDef"/> class.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="path">The path.</param>
        /// <param name="oldPath">The previous path.</param>
        public LocalFileSystemEventFilterDef(WatcherChangeTypes? action = null, string path = null, string oldPath = null)
        {
            Action = action;
            Path = path;
            OldPath = oldPath;
            // By default a def absorbs a single event and then stops matching.
            MaximumCount = 1;
        }

        /// <summary>
        /// The action.
        /// </summary>
        public WatcherChangeTypes? Action { get; }

        /// <summary>
        /// The path.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// The previous path.
        /// </summary>
        public string OldPath { get; }

        /// <summary>
        /// Maximum matching event count this definition is valid for. Can be set to <c>null</c> indicating there is no limit,
        /// so this definition should match until filter expires.
        /// </summary>
        public virtual int? MaximumCount { get; set; }

        /// <summary>
        /// Current count.
        /// </summary>
        public virtual int Count { get; set; }

        /// <summary>
        /// If the maximum matching event count has been reached or not.
        /// </summary>
        public bool HasReachedMaximum => MaximumCount.HasValue && (Count >= MaximumCount.Value);

        /// <summary>
        /// If the given data matches this definition. Increases the <see cref="Count"/> if matched.
        /// </summary>
        /// <param name="e">The event data.</param>
        /// <returns><c>True</c>, if it matches. False otherwise.</returns>
        public virtual bool Matches(LocalFileSystemWatcherEventArgs e)
        {
            if (e == null) throw new ArgumentNullException(nameof(e));

            // Checked first so a def that has used up its count no longer matches and no longer
            // counts.
            if (HasReachedMaximum) return false;
            // A null Action, Path or OldPath acts as a wildcard for that part of the event.
            if (Action.HasValue && e.Action != Action.Value) return false;
            // Paths are compared ignoring case.
            if (Path != null && !Conversions.EqualsIgnoreCase(e.Path, Path, false)) return false;
            if (OldPath != null && !Conversions.EqualsIgnoreCase(e.OldPath, OldPath, false)) return false;

            // Count only goes up once every set criterion has matched, so events that fail a check
            // do not use up the limit.
            Count++;
            return true;
        }

        /// <summary>
        /// Human reable string representing this definition.
        /// </summary>
        /// <returns>A <see cref="string"/> contains human readable information of this definition.</returns>
        public override string ToString()
        {
            var segments = new List<string>();
            if (Action.HasValue)
            {
                segments.Add("Action: " + Action.Value);
            }
            if (Path != null)
            {
                segments.Add("Path: '" + Path + "'");
            }
            if (OldPath != null)
            {
                segments.Add("OldPath: '" + OldPath + "'");
            }
            return string.Join(", ", segments);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Null parts add nothing, so a def with no criteria hashes to zero. The paths are
            // hashed ignoring case, as Equals compares them.
            var hashCode = 0;
            if (Action.HasValue)
            {
                hashCode ^= Action.Value.GetHashCode();
            }
            if (Path != null)
            {
                hashCode ^= StringComparer.OrdinalIgnoreCase.GetHashCode(Path);
            }
            if (OldPath != null)
            {
                hashCode ^= StringComparer.OrdinalIgnoreCase.GetHashCode(OldPath);
            }
            return hashCode;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return Equals(obj as LocalFileSystemEventFilterDef);
        }

        /// <inheritdoc />
        public bool Equals(LocalFileSystemEventFilterDef other)
        {
            // Action and the paths are all compared, and nulls compare equal. MaximumCount and
            // Count are left out, so two defs can be equal while holding different counts.
            return other != null && other.Action == Action && Conversions.EqualsIgnoreCase(other.Path, Path, false) && Conversions.EqualsIgnoreCase(other.OldPath, OldPath, false);
        }
    }
}
