namespace Melvitia.RemoteFileSystem.Forma.ActivityService
{
    /// <summary>
    /// Registry of ACC project GUIDs for which the Activity Service has permanently rejected requests.
    /// Pending outbox records for a disabled project are purged on the next worker flush.
    /// </summary>
    internal interface IActivityServiceProjectFilter
    {
        bool IsDisabled(string projectId);
        void MarkDisabled(string projectId);
        /// <summary>
        /// Re-enables every project.
        /// </summary>
        void Clear();
    }
}
