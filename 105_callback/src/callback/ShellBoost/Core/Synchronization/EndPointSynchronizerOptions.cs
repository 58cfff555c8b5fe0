using System;

namespace callback.ShellBoost.Core.Synchronization {
	/// <summary>
	/// Option bag read by the synchronizer; all members are virtual so a subclass can supply fixed
	/// or computed values instead of stored ones.
	/// </summary>
	public class EndPointSynchronizerOptions {
		/// <summary>
		/// EventsGroupingTimeout and JobMaximumErrorCount are left at 0 here; no limit or delay is
		/// applied by this class.
		/// </summary>
		public EndPointSynchronizerOptions () {
			ProcessEvents = true;
			EnableDirectContentAccess = true;
			StartEventMonitoring = true;
			// Only these four members get non-default values here; every other bool stays false,
			// every int 0 and SynchronizationStatePriority null, so UploadsWaitForParents starts
			// false.
			OrphanedEntriesMaximumLifetime = TimeSpan.FromMinutes (1);
		}

		/// <summary>
		/// Not set by the constructor, so it stays false unless a caller turns it on.
		/// </summary>
		public virtual bool ClearState { get; set; }

		/// <summary>
		///   If this is true, do not automatically call Dispose() on the end point synchronizer request event.
		/// </summary>
		public virtual bool DontDisposeFileSystem { get; set; }

		/// <summary>
		///   The time to wait for more events after an batch of events to avoid jittering.
		/// </summary>
		public virtual int EventsGroupingTimeout { get; set; }

		/// <summary>
		///   The maximum number of times the synchronizer will try a job before giving up on it.
		/// </summary>
		public virtual int JobMaximumErrorCount { get; set; }

		/// <summary>
		///   The maximum amount of time an orphaned entry is kept (default is 1 minute).
		/// </summary>
		public virtual TimeSpan OrphanedEntriesMaximumLifetime { get; set; }

		/// <summary>
		///   True to define and use the file system entities collection interface in EndPointSynchronizerRequestEventArgs
		///   (default is True).
		/// </summary>
		public virtual bool EnableDirectContentAccess { get; set; }

		/// <summary>
		///   True to intercept file system changed notifications and pass them as requests to the consumer
		///   (default is true).
		/// </summary>
		public virtual bool ProcessEvents { get; set; }

		/// <summary>
		///   True to start event monitoring asynchronously after the synchronizer is created (default is true).
		///   If your OnSynchronizerRequestEvent event handler wants to do additional setup before events
		///   start coming, then set this property to false, do the setup and then call the object's
		///   Run method.
		/// </summary>
		public virtual bool StartEventMonitoring { get; set; }

		/// <summary>
		///   True to queue file content uploads only after their parents have been successfully
		///   transferred. This is a useful property for keeping bookkeping in synch with server.
		///   Set this to false to also enable simultaneous uploads to/before their parents (and avoids deadlocks
		///   in the case of loops). Set it to false to have control over the loop problem
		///   using the SynchronizationContext.UploadCanBeCanceled method.
		/// </summary>
		public virtual bool UploadsWaitForParents { get; set; }

		/// <summary>
		///   The synchronization state priority. If null, use the same value as the file system altitude
		///   (default is null).
		/// </summary>
		public virtual int? SynchronizationStatePriority { get; set; }
	}
}
