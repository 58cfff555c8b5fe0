/*
 * Keeps the list of running tasks that a progress dialog shows, and derives the dialog title,
 * group icon and taskbar progress from that list. MonitorJobAsync wraps each awaited task in a
 * JobItem. It registers the item by id in a concurrent dictionary and places it in either Jobs or
 * OnDemandJobs, then removes it from all of them once the task ends. ActivateOnDemandJobs moves
 * waiting on-demand items into Jobs. Progress, step-description, thumbnail and cancel updates
 * arrive by id and are resolved through GetJob against that dictionary. TitleText follows the
 * first item in Jobs and is re-announced whenever Jobs changes.
 */
using Autodesk.Common;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.Wpf;
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Shell;

namespace Melvitia.Applications.Tray.ViewModels
{
    public class MultipleJobProgressDialogViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Holds every monitored item, whether it sits in Jobs or OnDemandJobs, so id lookups work
        /// for both; MonitorJobAsync rejects a duplicate id here before the item is shown anywhere.
        /// </summary>
        private readonly ConcurrentDictionary<object, JobItem> _itemsById = new ConcurrentDictionary<object, JobItem>();
        private BitmapSource _defaultIcon;

        public MultipleJobProgressDialogViewModel()
        {
            Jobs = new ObservableCollection<JobItem>();

            // On-demand jobs which have not been moved Jobs
            OnDemandJobs = new ObservableCollection<JobItem>();

            // TitleText depends on Jobs[0], so any add, remove or clear of Jobs must re-raise it.
            Jobs.CollectionChanged += (sender, e) =>
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TitleText)));
            };
        }

        /// <summary>
        /// Returns true when there is at least one job in progress, false otherwise.
        /// </summary>
        public bool HasJobsRemaining => Jobs.Count > 0;

        /// <summary>
        /// Returns true when there is at least on on-demand job in progress, false otherwise.
        /// </summary>
        public bool HasOnDemandJobsRemaining => OnDemandJobs.Count > 0;

        public ObservableCollection<JobItem> Jobs { get; private set; }

        /// <summary>
        /// On demand jobs that have been suspended but not yet added to the main Jobs collection
        /// </summary>
        public ObservableCollection<JobItem> OnDemandJobs { get; private set; }

        public Action LastJobFinishedAction { get; set; }

        /// <summary>
        /// With no jobs this falls back to the same resource string that JobItem uses as its
        /// default StepDescription, so the title only changes once the first job reports a step.
        /// </summary>
        public string TitleText =>
            (Jobs.Count > 0)
                ? Jobs[0].StepDescription
                : Resources.TransferringFilesDialogTitle;

        public bool IsMonitoringJob(object jobId)
        {
            // True for on-demand items too, since they are registered in the dictionary as soon as
            // monitoring starts.
            return _itemsById.ContainsKey(jobId);
        }

        public void ActivateOnDemandJobs()
        {
            foreach (var job in OnDemandJobs)
            {
                // The list is cleared after the loop instead of removing items inside it, which
                // would break the enumeration; the items stay in _itemsById, so their pending
                // MonitorJobAsync calls still clean them up.
                job.IsOnDemand = false;
                Jobs.Add(job);
            }

            OnDemandJobs.Clear();
        }

        public void Clear()
        {
            // Only forgets the items; their cancellation sources are not cancelled and their tasks
            // keep running.
            Jobs.Clear();
            OnDemandJobs.Clear();
            _itemsById.Clear();
        }

        /// <summary>
        /// If the jobs list has jobs of exactly one type, then return their icon source. 
        /// If the jobs list has more than one type of job or zero jobs, return a Connector icon.
        /// </summary>
        public BitmapSource GetGroupIcon()
        {
            // The default icon is converted once and reused on later calls.
            _defaultIcon ??=
                Autodesk.Common.Windows.Imaging.ThumbnailAndIconUtilities.IconToBitmapSource(Resources.Tray_Icon);
            BitmapSource icon = _defaultIcon;

            // Distinct goes through JobItemGroup's Equals and GetHashCode, which compare
            // GroupName, so jobs sharing a group name count as one group; zero or several groups
            // keep the default icon.
            var groups = Jobs.Select((j) => j.Group).Distinct();
            if (groups.Count() == 1)
            {
                icon = groups.First().GroupIcon;
            }

            return icon;
        }

        public async Task MonitorJobAsync(
            Task job,
            CancellationTokenSource cancellationToken,
            object jobId,
            string groupName,
            BitmapSource groupIcon,
            string jobDetails,
            bool isOnDemand)
        {
            // The command receives a job id as its parameter and routes it through
            // CancelJobCommand to that item's token source.
            var cancelJobCommand = new DelegateCommand<object>(CancelJobCommand);
            var item = new JobItem(jobId, groupName, groupIcon, jobDetails, cancelJobCommand, cancellationToken);

            item.IsOnDemand = isOnDemand;

            if (!_itemsById.TryAdd(jobId, item))
            {
                throw new ArgumentException(Resources.IDisAlreadyInUse);
            }

            if (isOnDemand)
            {
                OnDemandJobs.Add(item);
            }
            else
            {
                Jobs.Add(item);
            }

            try
            {
                // Any fault or cancellation of the task is swallowed so that the cleanup below
                // always runs; the outcome of the task is not reported anywhere.
                await job;
            }
            catch
            {
            }

            // Fires before removal and only when this item is the sole entry in Jobs; an on-demand
            // item that was never activated does not trigger it.
            if (LastJobFinishedAction != null && (Jobs.Count == 1) && Jobs[0].Equals(item))
            {
                LastJobFinishedAction();
            }

            // Removed from both collections because ActivateOnDemandJobs may have moved the item
            // while the task was being awaited.
            Jobs.Remove(item);
            OnDemandJobs.Remove(item);

            // Failure at this point is expected since the job can get the status results from more than one source, including, internally by the DesktopConnector engine. This is not an error.
            // (The _itemsById dictionary does not require FIFO behavior.)
            _itemsById.TryRemove(jobId, out JobItem removed);
        }

        /// <summary>
        /// Returns the taskbar state and a 0–1 value. An unknown id yields Normal with the raw,
        /// unscaled progress. If any job in Jobs still has a negative progress, the result is
        /// Indeterminate with 0; otherwise the value is the average, e.g. 50 and 100 give 150 / 2 /
        /// 100 = 0.75.
        /// </summary>
        public Tuple<TaskbarItemProgressState, double> UpdateJobProgress(object jobId, int progress)
        {
            var job = GetJob(jobId, false);
            if (job == null)
            {
                return Tuple.Create<TaskbarItemProgressState, double>(TaskbarItemProgressState.Normal, progress);
            }

            job.Progress = progress;

            // Works on a snapshot so the check and the sum see the same set of items; on-demand
            // items waiting outside Jobs are updated but not counted.
            var items = Jobs.ToArray();
            var state = Array.TrueForAll(items, i => i.Progress >= 0) // all in-progress 
                ? TaskbarItemProgressState.Normal
                : TaskbarItemProgressState.Indeterminate;
            double value = 0.0;
            if (state == TaskbarItemProgressState.Normal && items.Length > 0)
            {
                // average progress
                value = items.Sum(i => i.Progress) / (double)items.Length / 100;
            }

            return Tuple.Create<TaskbarItemProgressState, double>(state, value);
        }

        public void SetJobStepDescription(string jobId, string stepDescription)
        {
            var job = GetJob(jobId, false);
            if (job != null)
            {
                job.StepDescription = stepDescription;
            }

            // Raised even for an unknown id; only the description of Jobs[0] actually changes the
            // title.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TitleText)));
        }

        public void SetJobThumbnail(string jobId, BitmapSource iconSource)
        {
            var job = GetJob(jobId, false);
            if (job != null)
            {
                job.Thumbnail = iconSource;
            }
        }

        /// <summary>
        /// Unknown or null ids are ignored, so cancelling a job that has already finished does
        /// nothing.
        /// </summary>
        private void CancelJobCommand(object jobId)
        {
            var job = GetJob(jobId, false);
            if (job != null)
            {
                job.Cancel();
            }
        }

        /// <summary>
        /// With throwIfInvalid false, a null or unknown id returns null instead of throwing; every
        /// caller here passes false.
        /// </summary>
        private JobItem GetJob(object id, bool throwIfInvalid)
        {
            if (id == null)
            {
                if (throwIfInvalid)
                {
                    throw new ArgumentNullException(nameof(id));
                }

                return null;
            }

            JobItem job = null;
            if (!_itemsById.TryGetValue(id, out job) && throwIfInvalid)
            {
                throw new ArgumentOutOfRangeException(nameof(id));
            }

            return job;
        }

        public class JobItem : INotifyPropertyChanged
        {
            public string StepDescription { get; set; } = Resources.TransferringFilesDialogTitle;
            private BitmapSource _thumbnail;

            /// <summary>
            /// -1 marks progress as not yet known, which drives IsIndeterminate and makes
            /// UpdateJobProgress report Indeterminate.
            /// </summary>
            private int _progress = -1;

            public class JobItemGroup
            {
                public JobItemGroup(string groupName, BitmapSource groupIcon)
                {
                    GroupName = groupName;
                    GroupIcon = groupIcon;
                }

                public string GroupName { get; private set; }
                public BitmapSource GroupIcon { get; private set; }

                /// <summary>
                /// Equality and hashing both key on GroupName so that Distinct in GetGroupIcon can
                /// group items by name.
                /// </summary>
                public override int GetHashCode()
                {
                    return GroupName.GetHashCode();
                }

                public override bool Equals(object obj)
                {
                    var groupItem = obj as JobItemGroup;
                    if (groupItem == null)
                    {
                        return false;
                    }

                    return GroupName.Equals(groupItem.GroupName, StringComparison.OrdinalIgnoreCase);
                }
            }

            public JobItem(
                object jobId,
                string groupName,
                BitmapSource groupIcon,
                string details,
                DelegateCommand<object> cancellationCommand,
                CancellationTokenSource cancellationTokenSource)
            {
                JobId = jobId;
                Details = details;
                CancelJobCommand = cancellationCommand;
                CancelToken = cancellationTokenSource;
                // Goes through the setter, but no handlers are attached yet during construction,
                // so nothing is raised.
                Progress = -1;

                Group = new JobItemGroup(groupName, groupIcon);
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public CancellationTokenSource CancelToken { get; private set; }

            /// <summary>
            /// The On-Demand property determines whether this file is part of an on-demand progress dialog that was spawned by the File Explorer Shell as opposed its own process.
            /// </summary>
            public bool IsOnDemand { get; set; }
            public object JobId { get; private set; }
            public string Details { get; private set; }
            public JobItemGroup Group { get; private set; }

            public BitmapSource Thumbnail
            {
                get
                {
                    return _thumbnail;
                }
                set
                {
                    // Also names ThumbnailVisibility, because that property is derived from
                    // _thumbnail and has no setter of its own to announce changes.
                    PropertyChanged.ChangeValueAndNotify(this, ref _thumbnail, value, nameof(Thumbnail),
                        nameof(ThumbnailVisibility));
                }
            }

            public Visibility ThumbnailVisibility
            {
                get
                {
                    if (_thumbnail == null)
                    {
                        return Visibility.Collapsed;
                    }

                    return Visibility.Visible;
                }
            }

            public DelegateCommand<object> CancelJobCommand { get; private set; }

            public int Progress
            {
                get
                {
                    return _progress;
                }
                set
                {
                    // There is no equality check, so every assignment raises both notifications,
                    // including repeats of the same value.
                    _progress = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsIndeterminate)));
                        PropertyChanged(this, new PropertyChangedEventArgs(nameof(Progress)));
                    }
                }
            }

            public bool IsIndeterminate => Progress < 0;

            /// <summary>
            /// Reads the token source directly, so cancellation by another holder of the source is
            /// visible here, though change notifications come only from Cancel.
            /// </summary>
            public bool IsCanceled => CancelToken.IsCancellationRequested;

            public bool IsRunning => !IsCanceled;

            public void Cancel()
            {
                // The token is cancelled before IsCanceled and IsRunning are raised, so handlers
                // read the new state.
                CancelToken.Cancel();
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsCanceled)));
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsRunning)));
                }
            }
        }
    }
}
