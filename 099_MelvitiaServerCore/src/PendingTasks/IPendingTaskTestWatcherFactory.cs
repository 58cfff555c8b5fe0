namespace Melvitia.Server.Core.PendingTasks
{
    /// <summary>
    /// Interface describing the PendingTaskTestWatcherFactory.
    /// </summary>
    internal interface IPendingTaskTestWatcherFactory
    {
        /// <summary>
        /// This returns a new watcher on every call.
        /// </summary>
        IPendingTaskTestWatcher Create();
    }
}
