/*
 * Decides how many concurrent uploads to allow by merging two sources of throttling settings,
 * taking the server value for each setting when present and the local one otherwise. The
 * constructor resolves all five limits once. After that, FileUploaded records a finish time for
 * each upload, and GetUploadSettings drops records older than the period and compares the
 * remaining count plus the upcoming batch with the per-period maximum. Within the limit it hands
 * out the full thread count, otherwise the throttled count; IsFileWithinSizeLimits checks files
 * against the resolved maximum size.
 */
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using System;
using System.Collections.Concurrent;
using System.IO;
using Autodesk.Common;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;

namespace Melvitia.Connector.Forge.Common.Throttling
{
    internal class ThrottlingManager
    {
        private readonly IThrottlingSettings _serverSettings;
        private readonly IThrottlingSettings _localSettings;

        private readonly int _maxThreads;
        private readonly int _throttledThreads;
        private readonly int _maxNumberOfFilesInPeriod;
        private readonly TimeSpan _numberOfFilesPeriod;
        private readonly string _maxThreadsMessage;
        private readonly string _throttledThreadsMessage;

        /// <summary>
        /// Finish times of uploads, oldest at the front because entries are only ever enqueued with
        /// the current time.
        /// </summary>
        private readonly ConcurrentQueue<DateTime> fileUploadTimes;

        internal  ThrottlingManager(IThrottlingSettings serverSettings, IThrottlingSettings localSettings)
        {
            // We want to use the server settings if they have a value, so configure accordingly
            if (serverSettings == null && localSettings == null)
            {
                // One source may be null; each setting then comes entirely from the other.
                throw new ArgumentNullException("Cannot pass null for both arguments serverSettings and localSettings", null as Exception);
            }
            _serverSettings = serverSettings;
            _localSettings = localSettings;

            // Chosen per setting, not per source: a server object that is null for one setting
            // still wins for the others.
            var maxThreads = GetSettingPreferringServer(_serverSettings?.MaxConcurrentFileTransfers, _localSettings?.MaxConcurrentFileTransfers);
            var throttledThreads = GetSettingPreferringServer(_serverSettings?.ThrottledConcurrentFileTransfers, _localSettings?.ThrottledConcurrentFileTransfers);
            var maxFileSize = GetSettingPreferringServer(_serverSettings?.MaximumFileSizeForUpload, _localSettings?.MaximumFileSizeForUpload);
            var maxNumberOfFilesInPeriod = GetSettingPreferringServer(_serverSettings?.MaximumNumberOfUploadsPerPeriod, _localSettings?.MaximumNumberOfUploadsPerPeriod);
            var numberOfFilesPeriod = GetSettingPreferringServer(_serverSettings?.PeriodForMaximumUploadCountReset, _localSettings?.PeriodForMaximumUploadCountReset);

            // Every resolved value must be non-null; reading .Value on a null below would throw
            // InvalidOperationException.
            maxThreads.GetNonNullOrThrow(nameof(maxThreads));
            throttledThreads.GetNonNullOrThrow(nameof(throttledThreads));
            maxFileSize.GetNonNullOrThrow(nameof(maxFileSize));
            maxNumberOfFilesInPeriod.GetNonNullOrThrow(nameof(maxNumberOfFilesInPeriod));
            numberOfFilesPeriod.GetNonNullOrThrow(nameof(numberOfFilesPeriod));

            _maxThreads = maxThreads.Value;
            _throttledThreads = throttledThreads.Value;
            MaxFileSize = maxFileSize.Value;
            _maxNumberOfFilesInPeriod = maxNumberOfFilesInPeriod.Value;
            _numberOfFilesPeriod = numberOfFilesPeriod.Value;

            // A zero thread count is passed along with an explanatory message; otherwise the
            // message is empty.
            _maxThreadsMessage = _maxThreads == 0 ? "Max threads set to 0 in configuration." : "";
            _throttledThreadsMessage = _throttledThreads == 0 ? "Throttled threads set to 0 in configuration." : "";

            fileUploadTimes = new ConcurrentQueue<DateTime>();
        }

        public UploadSettings GetUploadSettings(int numberOfUpcomingTransfers)
        {
            // Expire upload times that have no influence in the current period
            FlushQueue();

            // Counted after flushing, so only uploads that finished within the last period are
            // included.
            int numberOfFilesInPeriod = fileUploadTimes.Count;

            // With the defaults: a limit of 300, 290 recorded uploads and 15 upcoming gives 305,
            // which exceeds 300, so the throttled count (default 1) is used; with 10 upcoming, 300
            // is still within the limit.
            bool notThrottled = (numberOfUpcomingTransfers + numberOfFilesInPeriod) <= _maxNumberOfFilesInPeriod;
            if (notThrottled)
            {
                return new UploadSettings(_maxThreads, _maxThreadsMessage);
            }
            else
            {
                return new UploadSettings(_throttledThreads, _throttledThreadsMessage);
            }
        }

        /// <summary>
        /// Called each time a file has finished uploading
        /// </summary>
        public void FileUploaded()
        {
            // Record the time the upload finished
            fileUploadTimes.Enqueue(DateTime.Now);
        }

        /// <summary>
        /// Method to remove timestamps (representing file uploads) older than the current throttling period defined in configuration
        /// </summary>
        private void FlushQueue()
        {
            if (fileUploadTimes.IsEmpty)
                return;

            // The ConcurrentQueue enumerator works on a snapshot, so dequeuing inside the loop is
            // allowed. Each expired timestamp found removes one entry from the front, which holds
            // the oldest times.
            foreach (var downloadTime in fileUploadTimes)
            {
                // An entry expires once it plus the period lies in the past; with the one-hour
                // default, an upload that finished 61 minutes ago no longer counts.
                if (downloadTime.Add(_numberOfFilesPeriod) < DateTime.Now)
                {
                    fileUploadTimes.TryDequeue(out DateTime _);
                }
            }
        }

        public long MaxFileSize { get; }

        public bool IsFileWithinSizeLimits(FilePath filePath)
        {
            var localFile = new FileInfo(filePath.Value);
            // A missing file counts as within limits; only an existing file longer than
            // MaxFileSize fails, for example 3 GiB against the 2 GiB default.
            if (!localFile.Exists || localFile.Length <= MaxFileSize)
                return true;
            return false;
        }

        private static T GetSettingPreferringServer<T>(T serverSetting, T localSetting)
        {
            // For nullable value types null means no value, so a server value of 0 counts as set
            // and wins.
            if (serverSetting != null) { return serverSetting; }
            else { return localSetting; }
        }
    }
}
