using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Applications.Tray.Dialogs;
using Melvitia.Server.Core;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// Shows the jobs the server core reports in the multiple job progress dialog, and keeps the
    /// unfinished jobs that must block the exit.
    /// </summary>
    internal sealed class JobReporter : IJobReporter
    {
        private readonly MultipleJobProgressDialog _dialog;
        private readonly ConcurrentDictionary<string, Task> _blockingJobs = new ConcurrentDictionary<string, Task>();

        public JobReporter(MultipleJobProgressDialog dialog)
        {
            _dialog = dialog;
        }

        public void MonitorJob(Task job, string jobId, string dataSourceName, Icon dataSourceIcon, string fileName, bool isOnDemand, bool blockExit, CancellationTokenSource cancellationToken)
        {
            if (blockExit)
            {
                _blockingJobs[jobId] = job;
                job.ContinueWith(_ => _blockingJobs.TryRemove(jobId, out Task _), TaskScheduler.Default);
            }

            _ = _dialog.MonitorJobAsync(job, cancellationToken, jobId, dataSourceName, dataSourceIcon, fileName, isOnDemand);
        }

        public void MonitorPrivateJob(Task job, nint parentWindowHandle, string jobId, string title, string dataSourceName, Icon dataSourceIcon, string fileName, bool shouldParentToWindow, CancellationTokenSource cancellationToken)
        {
            _ = _dialog.MonitorModalJob(job, cancellationToken, jobId, dataSourceName, dataSourceIcon, fileName, title);
        }

        public void UpdateJobProgress(string jobId, int percentComplete) => _dialog.UpdateJobProgress(jobId, percentComplete);

        public void SetJobStepDescription(string jobId, string stepDescription) => _dialog.SetJobStepDescription(jobId, stepDescription);

        public void SetJobThumbnail(string jobId, Icon icon, Task<Bitmap> getThumbnailTask) => _dialog.SetJobThumbnail(jobId, icon, getThumbnailTask);

        public bool HasBlockingJobs() => _blockingJobs.Values.Any(job => !job.IsCompleted);
    }
}
