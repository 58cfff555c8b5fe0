namespace Melvitia.Server.Core.PendingTasks
{
    /// <summary>
    /// Enumeration representing the task states
    /// </summary>
    public enum TaskState
    {
        /// <summary>
        /// These are the states that IPendingTasksManager.AllPendingTasks spans. Failed tasks are
        /// added through AddFailedTask rather than AddPendingTask.
        /// </summary>
        Scheduled,
        Running,
        Pending,
        Failed
    }
}
