namespace Melvitia.Server.Core
{
    using System.Drawing;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// An interface controlling the partial display UI for immediate operations
    /// that do not appear in the Transfer Queue.
    /// </summary>
    /// <remarks>
    /// This interface and object are now used for all kinds jobs, but should likely be renamed.
    /// </remarks>
    public interface IJobReporter
    {
        /// <summary>
        /// Adds a task to MYPC workspace and updates the client with appropriate status and progress.
        /// </summary>
        /// <param name="job">The task to be run.</param>
        /// <param name="jobId">The mapping id.</param>
        /// <param name="dataSourceName">The name of the data source to which the item(s) will be uploaded.</param>
        /// <param name="dataSourceIcon">The icon of the data source to which the item(s) will be uploaded.</param>
        /// <param name="fileName">The name of the file being uploaded.</param>
        /// <param name="isOnDemand">Indicates if this file transfer must occur in a timely manner (true), or if it could be batched with other transfers (false).</param>
        void MonitorJob(Task job, string jobId, string dataSourceName, Icon dataSourceIcon, string fileName, bool isOnDemand, bool blockExit, CancellationTokenSource cancellationToken);

        /// <summary>
        /// Adds a private task and updates the client with appropriate status and progress.
        ///
        /// A private task is 1) NOT tracked in the monitor event log's processingStatus
        /// 2) don't block Correctly-Close, and 3) don't display a balloon in the tray
        /// </summary>
        /// <remarks>
        /// Private jobs still have a partial progress UI, but they do not block doc close,
        /// do not block shut-down, and do not trigger sync-in-progress type balloon tips.
        /// </remarks>
        /// <param name="job">The task to be run.</param>
        /// <param name="parentWindowHandle">The handle of the window to parent this monitor on.</param>
        /// <param name="jobId">An identifier to associate with the job being monitored.</param>
        /// <param name="title">An optional title to display for the job (ex. Reverting local changes)</param>
        /// <param name="dataSourceName">The name of the data source to which the item(s) will be uploaded.</param>
        /// <param name="dataSourceIcon">The icon of the data source to which the item(s) will be uploaded.</param>
        /// <param name="fileName">The name of the file being uploaded.</param>
        /// <param name="shouldParentToWindow">Indicates if you wish to parent the dialog for this to the calling window.</param>
        void MonitorPrivateJob(Task job, nint parentWindowHandle, string jobId, string title, string dataSourceName, Icon dataSourceIcon, string fileName, bool shouldParentToWindow, CancellationTokenSource cancellationToken);

        /// <summary>
        /// Updates the progress of a monitored job.
        /// </summary>
        /// <param name="jobId">The id of the job to be updated.</param>
        /// <param name="percentComplete">The percent complete.</param>
        void UpdateJobProgress(string jobId, int percentComplete);

        /// <summary>
        /// Sets the job step description of a monitored job.
        /// This is also known as the Job Progress lines.
        /// </summary>
        /// <param name="jobId">The id of the job to be updated.</param>
        /// <param name="stepDescription">The Job Progress lines string to be used.</param>
        void SetJobStepDescription(string jobId, string stepDescription);

        /// <summary>
        /// Sets the thumbnail of a monitored job.
        /// </summary>
        /// <param name="jobId">The id of the job to be updated.</param>
        /// <param name="icon">The icon to be used.</param>
        /// <param name="getThumbnailTask">The task to retrieve the thumbnail from, if available.</param>
        void SetJobThumbnail(string jobId, Icon icon, Task<Bitmap> getThumbnailTask);

        /// <summary>
        /// Gets a value indicating whether there are blocking jobs.
        /// </summary>
        bool HasBlockingJobs();
    }
}
