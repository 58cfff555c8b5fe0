/*
 * Represents exclusive permission to set jobs. The async factory waits on the shared semaphore
 * before constructing, so each JobSetter holds one count. SetJobs forwards to the supplied
 * delegate, and Dispose gives the count back.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Extensions;

namespace Melvitia.Core.JobProcessor
{
    sealed class JobSetter : IJobSetter
    {
        readonly SemaphoreSlim _semaphore;
        readonly Action<IEnumerable<IJob>, DriveJobFamily, bool> _setJobs;

        bool _isDisposed;

        /// <summary>
        /// Private, so instances come only from the factory after the semaphore wait has completed.
        /// </summary>
        JobSetter(SemaphoreSlim semaphore, Action<IEnumerable<IJob>, DriveJobFamily, bool> setJobs)
        {
            Check.IsNotNull(semaphore, nameof(semaphore));
            Check.IsNotNull(setJobs, nameof(setJobs));

            _semaphore = semaphore;
            _setJobs = setJobs;
        }

        public static async Task<JobSetter> CreateJobSetterAsync(SemaphoreSlim semaphore, Action<IEnumerable<IJob>, DriveJobFamily, bool> setJobs)
        {
            await semaphore.WaitAsync().ConfigureAwait(false);
            return new JobSetter(semaphore, setJobs);
        }

        public void SetJobs(IEnumerable<IJob> jobs, DriveJobFamily jobFamily, bool clearStaleErrors = false)
        {
            _setJobs(jobs, jobFamily, clearStaleErrors);
        }

        public void Dispose()
        {
            // Prevents releasing the semaphore twice for one acquisition.
            if (_isDisposed)
                return;

            _semaphore.Release();
            
            _isDisposed = true;
        }
    }
}
