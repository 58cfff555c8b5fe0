using System;
using System.Linq;
using Melvitia.Applications.Tray.SingleSignOn;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Core.Drive;
using Melvitia.Core.JobProcessor;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen
{
    /// <summary>
    /// Chooses which drive the home screen shows, caching the newest failed job so the job queue is
    /// not rescanned on every query.
    /// </summary>
    internal sealed class ActiveDriveDecider : IActiveDriveDecider, IDisposable
    {
        private readonly IDriveSettingsProvider _driveSettingsProvider;
        private readonly ILoginManager _loginManager;
        private readonly IAutodeskUserSettings _autodeskUserSettingsProvider;
        private readonly IJobProcessorReadonly _jobProcessorReadonly;
        private readonly IDriveDisplayPriority _drivePriority;
        private readonly object _cacheLock = new();

        /// <summary>
        /// Volatile because the job-processor events and UI callers may touch these fields from
        /// different threads.
        /// </summary>
        private volatile string? _currentDriveType;
        private volatile bool _hasInitializedCacheFromJobsChanged;

        private bool IsLoggedIn => _loginManager.IsAuthenticated();

        // Cache for the newest failed job drive type (because scanning the entire job queue every time is expensive)
        private (string DriveType, DateTime CreationDateTime)? _lastFailedJob = null;

        public ActiveDriveDecider(
            IDriveSettingsProvider driveSettingsProvider,
            ILoginManager loginManager,
            IAutodeskUserSettings autodeskUserSettings,
            IJobProcessorReadonly jobProcessor,
            IDriveDisplayPriority drivePriority)
        {
            _driveSettingsProvider = driveSettingsProvider;
            _loginManager = loginManager;
            _autodeskUserSettingsProvider = autodeskUserSettings;
            _jobProcessorReadonly = jobProcessor;
            _drivePriority = drivePriority;

            // Subscribe to events to maintain the cache
            _jobProcessorReadonly.JobEnded += OnJobEnded;
            _jobProcessorReadonly.JobsChanged += OnJobsChanged;
        }

        /// <summary>
        /// Returns the <see cref="Guid"/> of the drive to activate based on the following rules:
        /// 1. If there are failed jobs, use the last drive type to find the matching drive
        /// 2. Otherwise, use the saved drive from user settings
        /// 3. If not logged in, returns null
        /// </summary>
        public Guid? GetDriveToActivate()
        {
            var driveSettings = _driveSettingsProvider.GetAllDriveSettings().FirstOrDefault();
            // Requires login and at least one configured drive; otherwise no drive is chosen.
            if (!IsLoggedIn || driveSettings == default)
            {
                return null;
            }

            var lastFailedJobDriveType = GetLastFailedJobDriveType();

            // A failed job's drive wins; if its type matches no drive settings, the user's saved
            // selection is used.
            var selectedDriveId =
                 _driveSettingsProvider.FindDriveSettingsByDriveType(lastFailedJobDriveType)?.Id
                 ?? _autodeskUserSettingsProvider.SelectedDriveId;

            // An empty Guid means nothing was saved, so it is reported as no drive.
            if (selectedDriveId == Guid.Empty)
                return null;
            else
                return selectedDriveId;
        }

        /// <summary>
        /// Gets the drive type of the most recent failed job using cached state.
        /// </summary>
        private string GetLastFailedJobDriveType()
        {
            // Checking the live failure count first means a stale cache is ignored once failures
            // are gone, even before JobsChanged clears it.
            if (_jobProcessorReadonly.JobFailedCount <= 0)
                return string.Empty;

            lock (_cacheLock)
            {
                return _lastFailedJob?.DriveType ?? string.Empty;
            }
        }

        /// <summary>
        /// Initializes the cache by scanning existing failed jobs. Called once, on the first change of the job set.
        /// </summary>
        private void InitializeCacheFromExistingFailures()
        {
            if (_jobProcessorReadonly.JobFailedCount <= 0)
                return;

            // Takes the lock per job, not around the scan, so concurrent JobEnded updates can
            // interleave; the newer-timestamp comparison keeps the result correct.
            foreach (var job in _jobProcessorReadonly.GetJobSet())
            {
                if (job.State is not IJobStateFailure failureState)
                    continue;

                lock (_cacheLock)
                {
                    if (_lastFailedJob is null
                        || failureState.Details.CreationDateTime > _lastFailedJob.Value.CreationDateTime)
                    {
                        _lastFailedJob = (job.Subscription.DriveType, failureState.Details.CreationDateTime);
                    }
                }
            }
        }

        /// <summary>
        /// Event handler that updates cache when a job ends in failure state.
        /// </summary>
        private void OnJobEnded(object? sender, JobEndedEventArgs e)
        {
            if (e.Job.State is not IJobStateFailure failureState)
                return;

            lock (_cacheLock)
            {
                if (_lastFailedJob is null
                        || failureState.Details.CreationDateTime > _lastFailedJob.Value.CreationDateTime)
                {
                    _lastFailedJob = (e.Job.Subscription.DriveType, failureState.Details.CreationDateTime);
                }
            }
        }

        /// <summary>
        /// Event handler that initializes the cache once and clears it when no failed jobs remain.
        /// </summary>
        private void OnJobsChanged(object? sender, EventArgs e)
        {
            // The flag is set before the scan so a reentrant or repeated event does not scan
            // again; it is not atomic, so two racing threads could both scan, which is harmless
            // since updates only keep the newest.
            if (!_hasInitializedCacheFromJobsChanged)
            {
                _hasInitializedCacheFromJobsChanged = true;
                InitializeCacheFromExistingFailures();
            }
            //This block is needed to clear the cache when there are no more failed jobs
            if (_jobProcessorReadonly.JobFailedCount == 0)
            {
                lock (_cacheLock)
                {
                    _lastFailedJob = null;
                }
            }
        }

        /// <summary>
        /// Records which drive was manually selected by the user by persisting the ID.
        /// </summary>
        /// <param name="driveId">The <see cref="Guid"/> of the drive that was manually selected.</param>
        public void RecordUserSelectedDrive(Guid? driveId)
        {
            // A null id or a logged-out state leaves the saved selection unchanged.
            if (driveId.HasValue && IsLoggedIn)
            {
                _autodeskUserSettingsProvider.SelectedDriveId = driveId.Value;
            }
        }

        /// <summary>
        /// Gets the drive type of the currently active drive.
        /// </summary>
        /// <returns>The drive type as a string</returns>
        public string GetActiveDriveType()
        {
            if (!IsLoggedIn)
                return string.Empty;

            var selectedDriveId = _autodeskUserSettingsProvider.SelectedDriveId;
            var allDrives = _driveSettingsProvider.GetAllDriveSettings();

            // Precedence: saved selection that still exists, then the type set by
            // SetActiveDriveType, then the highest-priority configured drive.
            var selectedDrive = allDrives.FirstOrDefault(x => x.Id == selectedDriveId);
            if (selectedDrive is not null)
                return selectedDrive.DriveType;

            if (_currentDriveType is not null)
                return _currentDriveType;

            // Lower number sorts first; unknown types get int.MaxValue and go last. With no drives
            // the result is an empty string.
            var defaultDrive = allDrives.OrderBy(d => _drivePriority.GetPriority(d.DriveType)).FirstOrDefault();
            return defaultDrive?.DriveType ?? string.Empty;
        }

        /// <summary>
        /// Sets the active drive type for tracking purposes.
        /// This is called when the drive selector switches drives manually.
        /// </summary>
        /// <param name="driveType">The drive type to set as active</param>
        public void SetActiveDriveType(string driveType)
        {
            _currentDriveType = driveType;
        }

        /// <summary>
        /// Unsubscribes from event handlers to prevent memory leaks.
        /// Should be called when the service is disposed.
        /// </summary>
        public void Dispose()
        {
            _jobProcessorReadonly.JobEnded -= OnJobEnded;
            _jobProcessorReadonly.JobsChanged -= OnJobsChanged;
        }
    }
}
