using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Melvitia.Server.Core.PendingTasks
{
	/// <summary>
	/// Provides data for the event whenever a pending task is added to or removed from a <see cref="PendingTasksManager"/>.
	/// </summary>
	/// <seealso cref="System.EventArgs" />
	public class PendingTasksEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the tasks associated with the event.
		/// </summary>
		/// <value>
		/// Contains the associated tasks.
		/// </value>
		public IEnumerable<PendingTask> Tasks { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="PendingTasksEventArgs"/> class.
		/// </summary>
		/// <param name="task">The task.</param>
		public PendingTasksEventArgs(PendingTask task)
		{
			// Wraps the single task in a one-element list, so handlers always read Tasks as a
			// collection.
			Tasks = new List<PendingTask>() { task };
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PendingTasksEventArgs"/> class.
		/// </summary>
		/// <param name="tasks">The tasks.</param>
		public PendingTasksEventArgs(IEnumerable<PendingTask> tasks)
		{
			// The sequence is stored as given, without copying, so later changes to it show
			// through.
			Tasks = tasks;
		}
	}
}
