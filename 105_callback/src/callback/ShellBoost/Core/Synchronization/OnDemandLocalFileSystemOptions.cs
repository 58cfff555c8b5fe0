/*
 * Holds the tunable settings for an on-demand local file system, extending LocalFileSystemOptions
 * with feature flags, numeric timings and counts, and a list of synchronizer identifiers. The
 * constructor fills in the defaults, so a new instance is usable as is, and callers then change
 * single values through the settable properties. Every property is virtual, so a subclass can
 * compute or constrain a value. Each property also carries attributes that hide it from
 * IntelliSense, debugger variable windows and property grids. The identifier list is the only
 * member without a setter: it is created with the object and filled in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using callback.ShellBoost.Core.Ipc;

namespace callback.ShellBoost.Core.Synchronization
{
	/// <summary>
	/// Class to store the options of a ShellBoost On-Demand
	/// CloudFile API file system.
	/// </summary>
	///
	public class OnDemandLocalFileSystemOptions : LocalFileSystemOptions
	{
		/// <summary>
		/// Backing store for SynchronizationStateEndPointSynchronizerIdentifiers, created with the
		/// object and never replaced because the field is readonly. It starts empty and nothing
		/// here rejects duplicate or null entries, so its contents are whatever callers add through
		/// the property.
		/// </summary>
		private readonly List<String> _synchronizationStateEndPointSynchronizerIdentifiers =
			new List<String>();

		/// <summary>
		/// Creates a new instance of this options class.
		/// </summary>
		public OnDemandLocalFileSystemOptions()
		{
			// default values here
			EnableOnDemandContent = true;
			// Because these properties are virtual, each assignment in this constructor runs any
			// override in a derived class before that class's own constructor body has executed.
			UpdateAllEntriesStatesAtInitialization = true;
			ConvertInvalidFileTimes = true;

			// Numeric defaults follow. HydrationChunkSize is not assigned anywhere in this
			// constructor, so it keeps the Int32 default of 0 unless a caller sets it.
			SynchronizationCheckTime = 1000;
			CloudFileInUseRetryCount = 100;
			CloudFileInUseWaitTime = 300;

			CloudFileRetriesDeferred = true;
			ReportProgressToShell = true;
			IsAutomaticReportingEnabled = true;

			ForceFullHydration = true;
			IsHydrationAsynchronous = true;
			DehydrateNotPinnedHydrating = true;

			FixSyncTransferStatus = true;
			// Evaluates to 30000, which is thirty times the SynchronizationCheckTime default of
			// 1000.
			HydrationIOTimeoutRestartTime = 30 * 1000;
		}

		/// See the <see cref="OnDemandLocalFileSystemOptions.EnableOnDemandContent"/> property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean EnableOnDemandContent { get; set; }

		/// See the <see
		/// cref="OnDemandLocalFileSystemOptions.UpdateAllEntriesStatesAtInitialization"/>
		/// property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean UpdateAllEntriesStatesAtInitialization { get; set; }

		/// See the <see cref="OnDemandLocalFileSystemOptions.ConvertInvalidFileTimes"/>
		/// property.
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean ConvertInvalidFileTimes { get; set; }

		/// See the <see
		/// cref="OnDemandLocalFileSystemOptions.SynchronizationCheckTime"/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Int32 SynchronizationCheckTime { get; set; }

		/// See the <see
		/// cref="OnDemandLocalFileSystemOptions.CloudFileInUseRetryCount"/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Int32 CloudFileInUseRetryCount { get; set; }

		/// See the <see
		/// cref="OnDemandLocalFileSystemOptions.CloudFileInUseWaitTime"/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Int32 CloudFileInUseWaitTime { get; set; }


		/// See the <see cref="OnDemandLocalFileSystemOptions.CloudFileRetriesDeferred"/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean CloudFileRetriesDeferred { get; set; }

		/// See the <see cref="OnDemandLocalFileSystemOptions.ReportProgressToShell"/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean ReportProgressToShell { get; set; }

		/// See the <see cref="OnDemandLocalFileSystemOptions.HydrationChunkSize"/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Int32 HydrationChunkSize { get; set; }

		/// See the <see
		/// cref="OnDemandLocalFileSystemOptions.IsAutomaticReportingEnabled"/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean IsAutomaticReportingEnabled { get; set; }

		/// See the <see cref="OnDemandLocalFileSystemOptions.ForceFullHydration"/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean ForceFullHydration { get; set; }

		/// See the <see cref="OnDemandLocalFileSystemOptions.IsHydrationAsynchronous"/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean IsHydrationAsynchronous { get; set; }

		/// See the <see
		/// cref="OnDemandLocalFileSystemOptions.DehydrateNotPinnedHydrating"/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean DehydrateNotPinnedHydrating { get; set; }


		/// See the <see cref="OnDemandLocalFileSystemOptions.FixSyncTransferStatus"/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Boolean FixSyncTransferStatus { get; set; }


		/// See the <see
		/// cref="OnDemandLocalFileSystemOptions.HydrationIOTimeoutRestartTime"/>

		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual Int32 HydrationIOTimeoutRestartTime { get; set; }

		/// See the <see
		/// cref="OnDemandLocalFileSystemOptions.SynchronizationStateEndPointSynchronizerIdentifiers"/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Browsable(false)]
		public virtual IList<String> SynchronizationStateEndPointSynchronizerIdentifiers
		{
			// Returns the live list rather than a copy, so a caller's Add or Clear changes these
			// options directly. With no setter, the list itself cannot be swapped out, but an
			// override in a derived class may return a different one.
			get { return _synchronizationStateEndPointSynchronizerIdentifiers; }
		}
	}
}
