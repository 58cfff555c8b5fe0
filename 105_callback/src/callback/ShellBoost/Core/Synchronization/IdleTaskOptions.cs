using System;

namespace callback.ShellBoost.Core.Synchronization {
	/// <summary>
	/// Settings for work run while idle; the defaults are set in the constructor.
	/// </summary>
	public class IdleTaskOptions {
		/// <summary>
		/// Internal, so only code in the same assembly can set it.
		/// </summary>
		internal Action _action;

		public IdleTaskOptions () {
			MinZeroJobCreatedRunCount = 2;
			AllowJobsRunning = false;
		}

		/// <summary>
		///   Controls the number of zero jobs run to declare that content is in-sync (default 2).
		/// </summary>
		public virtual int MinZeroJobCreatedRunCount { get; set; }

		/// <summary>
		/// Defaults to false, as set in the constructor.
		/// </summary>
		public virtual bool AllowJobsRunning { get; set; }
	}
}
