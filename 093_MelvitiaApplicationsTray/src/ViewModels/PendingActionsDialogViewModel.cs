/*
 * Backs a dialog that lists the tasks held by an IPendingTasksManager and lets the user apply or
 * clear them, or remove files from them. Each core task and file is wrapped in a nested bindable
 * model. The constructor captures the UI scheduler and loads the current tasks. Manager add and
 * remove events are posted back onto that scheduler. SetSelection rebuilds the file list when
 * exactly one task is selected, then LoadDynamicContentAsync resolves items in the background and
 * fills in local status and thumbnails. Disconnect detaches the manager events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.Wpf;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Utils.LoggingInterfaces;
using Melvitia.Wpf;
using Autodesk.Common.Windows.Imaging;
using PendingTaskBase = Melvitia.Server.Core.PendingTasks.PendingTask;
using CorePendingTaskFile = Melvitia.Server.Core.PendingTasks.PendingTaskFile;

namespace Melvitia.Applications.Tray.ViewModels
{
    public class PendingActionsDialogViewModel : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Receives all apply and remove requests; the dialog's list only changes when this manager
        /// raises PendingTaskAdded or PendingTaskRemoved.
        /// </summary>
        private readonly IPendingTasksManager _pendingActionsManager;
        /// <summary>
        /// Scheduler taken from the synchronization context at construction time, so the view model
        /// must be created on the UI thread for the posted event work to touch the bound lists
        /// safely.
        /// </summary>
        private readonly TaskScheduler _uiContext;
        /// <summary>
        /// Starts as an empty collection and is replaced as a whole by SetSelection, so the
        /// CanExecute checks can call Any and Count without a null check.
        /// </summary>
        private IEnumerable<PendingTask> _selectedPendingTasks;
        private IEnumerable<PendingTaskFile> _selectedPendingTaskFiles;
        private readonly ICoreLogger _iCoreLogger;
        private string _message = "";
        private string _pendingTaskCount = "";

        /// <summary>
        /// Bindable wrapper around one core task that mirrors the task's state as a localized
        /// string and exposes a snapshot of its files.
        /// </summary>
        public class PendingTask : NotifyPropertyChangedBase
        {
            private string _state;
            private readonly PendingTaskBase _task;
            readonly TaskScheduler _uiContext;

            public PendingTask(PendingTaskBase task)            
            {
                Check.IsNotNull(task, nameof(task));
                _task = task;
                // Each wrapper captures its own scheduler, so it must be constructed on the UI
                // thread, as both the constructor loop and the added-event handler do.
                _uiContext = TaskScheduler.FromCurrentSynchronizationContext();

                // FileList is a snapshot taken here; later changes to the core task's files are
                // only seen after RefreshFileList.
                FileList = GetFileList();
                _state = StateToString(task.State);
                // The subscription links the core task to this wrapper until Disconnect removes
                // it.
                task.PropertyChanged += Task_PropertyChanged;
            }

            public void Disconnect()
            {
                _task.PropertyChanged -= Task_PropertyChanged;
            }

            internal PendingTaskBase CoreTask
            {
                get
                {
                    return _task;
                }
            }           

            public DateTime Time
            {
                get
                {
                    return _task.Time;
                }
            }

            public Guid Id
            {
                get
                {
                    return _task.TaskId;
                }
            }

            public string Name
            {
                get
                {
                    var name = string.Empty;

                    // A null file collection counts as zero. For example, 0 files gives an empty
                    // name, 1 file gives that file's name, and 3 files give the
                    // MultipleFilesTaskName resource.
                    var fileCount = _task.PendingTaskFiles != null ? _task.PendingTaskFiles.Count() : 0;

                    if (fileCount == 1)
                        name = _task.PendingTaskFiles.First().FileName;
                    else if (fileCount > 1)
                        name = Properties.Resources.MultipleFilesTaskName;


                    return name;
                }
            }

            public string Action
            {
                get
                {
                    return _task.Action;
                }
            }

            public string Source
            {
                get
                {
                    return _task.Source;
                }
            }

            public string Message
            {
                get
                {
                    return _task.ErrorMessage;
                }
            }

            public string State
            {
                get
                {
                    return _state;
                }
                set
                {
                    SetField(ref _state, value);
                }
            }

            public IEnumerable<PendingTaskFile> FileList
            {
                get;
                private set;
            }

            /// <summary>
            /// Builds new file wrappers, so thumbnails and local status set on the previous
            /// wrappers are not carried over.
            /// </summary>
            public void RefreshFileList()
            {
                FileList = GetFileList();
            }

            private IEnumerable<PendingTaskFile> GetFileList()
            {
                var fileList = _task.PendingTaskFiles;

                if (fileList == null)
                {
                    return Array.Empty<PendingTaskFile>();
                }
                else
                {
                    var models = new List<PendingTaskFile>();

                    // Every core file gets a fresh wrapper, and the read-only collection stops
                    // callers from changing the snapshot.
                    models.AddRange(fileList.Select(f => new PendingTaskFile(f)));

                    return new ReadOnlyCollection<PendingTaskFile>(models);
                }
            }

            /// <summary>
            /// Any property change on the core task, whatever its name, re-reads the state. The
            /// work is posted to the UI scheduler because the event may come from another thread.
            /// State is read when the posted work runs, not when the event fired.
            /// </summary>
            private void Task_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                Task.Factory.StartNew(() =>
                {
                    SetState(_task.State);                    

                }, CancellationToken.None, TaskCreationOptions.None, _uiContext);
            }

            private void SetState(TaskState state)
            {              
                State = StateToString(state);
            }

            /// <summary>
            /// Only Running, Pending, Scheduled and Failed have display text; any other state shows
            /// as an empty string.
            /// </summary>
            private static string StateToString(TaskState state)
            {
                string stateName;
                switch (state)
                {
                    case TaskState.Running:                        
                        stateName = Resources.TaskStateRunning;
                        break;
                    case TaskState.Pending:
                        stateName = Resources.TaskStatePending;
                        break;
                    case TaskState.Scheduled:
                        stateName = Resources.TaskStateScheduled;
                        break;
                    case TaskState.Failed:
                        stateName = Resources.TaskStateFailed;
                        break;
                    default:
                        stateName = string.Empty;
                        break;
                }

                return stateName;
            }
        }

        /// <summary>
        /// Bindable wrapper around one core file; Name and Path read through to it, while Thumbnail
        /// and LocalStatus are filled in later by LoadDynamicContentAsync.
        /// </summary>
        public class PendingTaskFile : NotifyPropertyChangedBase
        {
            private BitmapSource _thumbnail;
            private string _localStatus;
            private readonly CorePendingTaskFile _file;

            public PendingTaskFile(CorePendingTaskFile file)
            {
                // Stays empty until LoadDynamicContentAsync sets the computing text.
                _localStatus = "";
                _file = file;
            }

            internal CorePendingTaskFile CoreFile
            {
                get
                {
                    return _file;
                }
            }

            public BitmapSource Thumbnail
            {
                get
                {
                    return _thumbnail;
                }
                set
                {
                    SetField(ref _thumbnail, value);
                }
            }

            public string Name
            {
                get
                {
                    return _file.FileName;
                }
            }

            public string Path
            {
                get
                {
                    // Null when the file has no parent folder path.
                    return _file.ParentFolderPath?.Value;
                }
            }

            public string LocalStatus
            {
                get
                {
                    return _localStatus;
                }
                set
                {
                    SetField(ref _localStatus, value);
                }
            }
        }

        public PendingActionsDialogViewModel(IPendingTasksManager pendingActionsManager,
            ICoreLogger coreLogger)
        {
            Check.IsNotNull(pendingActionsManager, nameof(pendingActionsManager));
            _pendingActionsManager = pendingActionsManager;
            // Must run on the UI thread, because the manager event handlers post their list
            // changes to this scheduler.
            _uiContext = TaskScheduler.FromCurrentSynchronizationContext();
            // Zero until the owner assigns a window; every background core call passes whatever
            // value is set at that moment.
            ParentWindowHandle = IntPtr.Zero;

            // Sets the count text before the list exists; after that, ListChanged keeps it
            // current.
            SetPendingTaskCountText(0);

            PendingTasks = new BindingList<PendingTask>();
            // The subscription comes before the initial loop, so each Add updates the count, and
            // the text ends at the number of loaded tasks.
            PendingTasks.ListChanged += PendingTasks_ListChanged;

            var tasks = pendingActionsManager.AllPendingTasks();
            foreach (var task in tasks)
            {
                PendingTasks.Add(new PendingTask(task));
            }

            PendingTaskFiles = new BindingList<PendingTaskFile>();

            // Empty selections let CanExecute checks run before any selection is made.
            _selectedPendingTasks = new ObservableCollection<PendingTask>();
            _selectedPendingTaskFiles = new ObservableCollection<PendingTaskFile>();

            pendingActionsManager.PendingTaskAdded += PendingActionsManager_PendingTaskAdded;
            pendingActionsManager.PendingTaskRemoved += PendingActionsManager_PendingTaskRemoved;

            // Apply and Clear need at least one selected task; the two All commands are built with
            // no CanExecute predicate.
            ApplyCommand = new DelegateCommand<object>(ApplyCommand_Execute, SelectionCommand_CanExecute);
            ClearCommand = new DelegateCommand<object>(ClearCommand_Execute, SelectionCommand_CanExecute);
            ApplyAllCommand = new DelegateCommand<object>(ApplyAllCommand_Execute, null);
            ClearAllCommand = new DelegateCommand<object>(ClearAllCommand_Execute, null);
            ClearFilesCommand = new DelegateCommand<object>(ClearFilesCommand_Execute, ClearFilesCommand_CanExecute);
            GoToFileCommand = new DelegateCommand<object>(GoToFileCommand_Execute, GoToFileCommand_CanExecute);
            _iCoreLogger = coreLogger;
        }

        public IntPtr ParentWindowHandle
        {
            get;
            set;
        }

        public BindingList<PendingTask> PendingTasks
        {
            get;
        }

        public BindingList<PendingTaskFile> PendingTaskFiles
        {
            get;
        }

        /// <summary>
        /// The setter re-evaluates every command because each CanExecute depends on the current
        /// selection.
        /// </summary>
        public IEnumerable<PendingTask> SelectedPendingTasks
        {
            get
            {
                return _selectedPendingTasks;
            }
            set
            {
                SetField(ref _selectedPendingTasks, value);
                UpdateCommands();
            }
        }

        public IEnumerable<PendingTaskFile> SelectedPendingTaskFiles
        {
            get
            {
                return _selectedPendingTaskFiles;
            }
            set
            {
                SetField(ref _selectedPendingTaskFiles, value);
                UpdateCommands();
            }
        }

        /// <summary>
        /// The null-conditional calls allow this to run before the commands have been assigned.
        /// </summary>
        private void UpdateCommands()
        {
            ApplyCommand?.RaiseCanExecuteChanged();
            ClearCommand?.RaiseCanExecuteChanged();
            ApplyAllCommand?.RaiseCanExecuteChanged();
            ClearAllCommand?.RaiseCanExecuteChanged();
            ClearFilesCommand?.RaiseCanExecuteChanged();
            GoToFileCommand?.RaiseCanExecuteChanged();
        }

        public DelegateCommand<object> ApplyCommand { get; private set; }
        public DelegateCommand<object> ClearCommand { get; private set; }
        public DelegateCommand<object> ApplyAllCommand { get; private set; }
        public DelegateCommand<object> ClearAllCommand { get; private set; }
        public DelegateCommand<object> ClearFilesCommand { get; private set; }
        public DelegateCommand<object> GoToFileCommand { get; private set; }

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                SetField(ref _message, value);
            }
        }

        public string PendingTaskCount
        {
            get
            {
                return _pendingTaskCount;
            }
            set
            {
                SetField(ref _pendingTaskCount, value);
            }
        }

        /// <summary>
        /// Copies the given tasks into a new collection, so later changes to the caller's sequence
        /// do not affect the selection, then rebuilds the file list.
        /// </summary>
        public async Task SetSelection(IEnumerable<PendingTask> pendingTasks)
        {            
            SelectedPendingTasks = new ObservableCollection<PendingTask>(pendingTasks);
            await ReloadPendingTaskFilesAsync();
        }

        /// <summary>
        /// Only replaces the file selection and refreshes commands; nothing is reloaded.
        /// </summary>
        public void SetDetailSelection(IEnumerable<PendingTaskFile> pendingTaskFiles)
        {
            SelectedPendingTaskFiles = new ObservableCollection<PendingTaskFile>(pendingTaskFiles);
        }

        /// <summary>
        /// Detaches only the manager events; task wrappers still in the list keep their own
        /// subscriptions.
        /// </summary>
        public void Disconnect()
        {
            _pendingActionsManager.PendingTaskAdded -= PendingActionsManager_PendingTaskAdded;
            _pendingActionsManager.PendingTaskRemoved -= PendingActionsManager_PendingTaskRemoved;
        }

        /// <summary>
        /// Resets every listed file to the computing status. It maps core files to items on a
        /// background thread, inverts that map to go from item to model file, then runs the
        /// local-status and thumbnail lookups at the same time. WhenAll rethrows if either lookup
        /// fails.
        /// </summary>
        public async Task LoadDynamicContentAsync(PendingTask task, IEnumerable<PendingTaskFile> pendingFiles)
        {
            var coreFileToModelFile = new Dictionary<CorePendingTaskFile, PendingTaskFile>();

            foreach (var modelFile in pendingFiles)
            {
                // Keyed by core file; if the same core file appears twice, the later model file
                // replaces the earlier one.
                coreFileToModelFile[modelFile.CoreFile] = modelFile;

                modelFile.Thumbnail = null;
                // The computing text marks files that no lookup has answered yet;
                // UpdateLocalStateAsync turns any still marked this way into not-found.
                modelFile.LocalStatus = Resources.LocalStatusComputing;
            }

            // ConfigureAwait(true) resumes on the UI context, so the model writes that follow
            // happen on the UI thread.
            var itemDic = await Task.Run(() =>
            {
                return task.CoreTask.GetItemsForPendingTasks(ParentWindowHandle);
            }).ConfigureAwait(true);

            var itemToModelFile = new Dictionary<Item, PendingTaskFile>();

            foreach (var kvp in itemDic)
            {
                var coreFile = kvp.Key;

                // Items whose core file is not among the listed model files are dropped and
                // receive no status or thumbnail.
                if (coreFileToModelFile.TryGetValue(coreFile, out var modelFile))
                {
                    itemToModelFile[kvp.Value] = modelFile;
                }
            }

            // Both tasks start before either is awaited, so the two background lookups overlap;
            // their continuations both resume on the UI context.
            var t1 = UpdateLocalStateAsync(task, pendingFiles, itemDic.Values, itemToModelFile);
            var t2 = UpdateThumbnailAsync(task, itemDic.Values, itemToModelFile);

            await Task.WhenAll(t1, t2).ConfigureAwait(true);
        }

        private bool SelectionCommand_CanExecute(object commandArguments)
        {
            return SelectedPendingTasks.Any();
        }

        /// <summary>
        /// The selection is enumerated inside the background lambda, so it is whatever
        /// SelectedPendingTasks holds when the manager reads it.
        /// </summary>
        private async void ApplyCommand_Execute(object commandArguments)
        {
            await Task.Run(() =>
            {
                _pendingActionsManager.ApplyPendingTasks(ParentWindowHandle, SelectedPendingTasks.Select(t => t.CoreTask));
            });            
        }

        private void ClearCommand_Execute(object commandArguments)
        {
            // The list is not changed here; the wrapper disappears when the manager raises
            // PendingTaskRemoved.
            _pendingActionsManager.RemovePendingTasks(SelectedPendingTasks.Select(t => t.CoreTask));
        }

        private async void ApplyAllCommand_Execute(object commandArguments)
        {
            // ToList takes a snapshot on the UI thread before the background call, because the
            // bound list may change while the tasks are applied.
            var coreTasks = PendingTasks.Select(t => t.CoreTask).ToList();
            await Task.Run(() =>
            {
                _pendingActionsManager.ApplyPendingTasks(ParentWindowHandle, coreTasks);
            });             
        }

        private void ClearAllCommand_Execute(object commandArguments)
        {
            _pendingActionsManager.RemovePendingTasks(PendingTasks.Select(t => t.CoreTask));
        }

        private async void ClearFilesCommand_Execute(object commandArguments)
        {
            // The check is repeated at execution time because a task's state can change after
            // CanExecute was last evaluated.
            if (AnySelectedPendingTasksIsRunning())
                return;

            var files = SelectedPendingTaskFiles.Select(s => s.CoreFile);            
            // CanExecute only allows exactly one selected task, so First is that task; the reload
            // then rebuilds the list without the removed files.
            SelectedPendingTasks.First().CoreTask.RemoveFiles(files);
            await ReloadPendingTaskFilesAsync();
        }

        /// <summary>
        /// Example: one selected task that is not running and two selected files gives true; two
        /// selected tasks, or no selected file, gives false.
        /// </summary>
        private bool ClearFilesCommand_CanExecute(object commandArguments)
        {
            if (!SelectedPendingTaskFiles.Any() || SelectedPendingTasks.Count() != 1)
                return false;
            

            if (AnySelectedPendingTasksIsRunning())
                return false;

            return true;
        }

        private bool AnySelectedPendingTasksIsRunning()
        {
            // Reads the core task's state directly rather than the localized State string.
            return SelectedPendingTasks.Select(t => t.CoreTask).Any((t) => t.State == TaskState.Running);
        }

        private void GoToFileCommand_Execute(object commandArguments)
        {
            // Relies on GoToFileCommand_CanExecute, which allows exactly one task and one file.
            var selectedTask = SelectedPendingTasks.First().CoreTask;
            var selectedFile = SelectedPendingTaskFiles.First().CoreFile;

            if (!selectedTask.OpenFolderForFile(selectedFile))
            {
                _iCoreLogger.Logger?.Log(LogType.Error, "OpenFolderForFile failed");
            }
        }

        private bool GoToFileCommand_CanExecute(object commandArguments)
        {
            return SelectedPendingTasks.Count() == 1 && SelectedPendingTaskFiles.Count() == 1;
        }

        /// <summary>
        /// Matches removed tasks to wrappers by Id, ignoring any that are not listed, and
        /// disconnects each one so it stops reacting to state changes. The work runs on the UI
        /// scheduler because the list is data-bound.
        /// </summary>
        private void PendingActionsManager_PendingTaskRemoved(object sender, PendingTasksEventArgs e)
        {
            Task.Factory.StartNew(() =>
            {
                foreach (var task in e.Tasks)
                {
                    var item = PendingTasks.FirstOrDefault(t => t.Id.Equals(task.TaskId));

                    if (item != null)
                    {
                        item.Disconnect();
                        PendingTasks.Remove(item);
                    }
                }

            }, CancellationToken.None, TaskCreationOptions.None, _uiContext);
        }

        private void PendingActionsManager_PendingTaskAdded(object sender, PendingTasksEventArgs e)
        {
            Task.Factory.StartNew(() =>
            {
                foreach (var task in e.Tasks)
                {
                    // Built inside the UI-scheduled work, so the new wrapper captures the UI
                    // scheduler.
                    var item = new PendingTask(task);
                    PendingTasks.Add(item);
                }

            }, CancellationToken.None, TaskCreationOptions.None, _uiContext);
        }

        /// <summary>
        /// DataGrid doesn't have built-in method to subscribe to list changed, so we are using this method.
        /// </summary>
        private void PendingTasks_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Fires on every add and remove, so the count text tracks the list.
            SetPendingTaskCountText(PendingTasks == null ? 0 : PendingTasks.Count);
        }

        private void SetPendingTaskCountText(int count)
        {
            // Appends the count to the resource prefix; for example, 3 tasks give the prefix text
            // followed by "3".
            PendingTaskCount = Resources.PendingActionCount + count.ToString(CultureInfo.CurrentCulture);
        }

        private async Task ReloadPendingTaskFilesAsync()
        {            
            // The file list is cleared and the file selection reset first, so the files and file
            // commands never refer to a task that is no longer selected.
            PendingTaskFiles.Clear();
            SelectedPendingTaskFiles = Array.Empty<PendingTaskFile>();

            // Files and the task message are shown only for a single selected task; zero or
            // several selected tasks leave the file list empty and the message blank.
            if (SelectedPendingTasks.Count() == 1)
            {
                Message = SelectedPendingTasks.First().Message;

                SelectedPendingTasks.First()
                    .RefreshFileList();

                foreach (var file in SelectedPendingTasks.First().FileList)
                {
                    PendingTaskFiles.Add(file);
                }

                // Any exception from the dynamic loading is caught and discarded, so files may
                // keep the computing status and have no thumbnail.
                try
                {
                    await LoadDynamicContentAsync(SelectedPendingTasks.First(), PendingTaskFiles).ConfigureAwait(true);
                }
                catch
                {

                }
            }
            else
            {
                Message = string.Empty;
            }
        }

        /// <summary>
        /// Determines and sets the local state of the pending files.
        /// </summary>
        private async Task UpdateLocalStateAsync(
            PendingTask task,
            IEnumerable<PendingTaskFile> pendingFiles,
            IEnumerable<Item> items,
            IDictionary<Item, PendingTaskFile> itemToModelFile)
        {
            // Runs the core lookup on the thread pool and resumes on the UI context before writing
            // LocalStatus.
            var localStatusOfItems = await Task.Run(() => 
            {
                return task.CoreTask.GetLocalStateForItems(ParentWindowHandle, items);
            }).ConfigureAwait(true);

            foreach (var kvp in localStatusOfItems)
            {
                var item = kvp.Key;

                if (itemToModelFile.TryGetValue(item, out var modelFile))
                {
                    modelFile.LocalStatus = kvp.Value;
                }
            }

            // A file that got no status from the lookup is still at computing, and becomes
            // not-found; the match ignores case.
            foreach (var file in pendingFiles)
            {
                if (file.LocalStatus.Equals(Resources.LocalStatusComputing, StringComparison.OrdinalIgnoreCase))
                {
                    file.LocalStatus = Resources.LocalStatusNotFound;
                }
            }
        }

        /// <summary>
        /// Determines and sets the thumbnail of the pending files.
        /// </summary>
        private async Task UpdateThumbnailAsync(
            PendingTask task,
            IEnumerable<Item> items,
            IDictionary<Item, PendingTaskFile> itemToModelFile)
        {
            // The thumbnail bytes are fetched in the background and converted to bitmaps on the UI
            // thread.
            var thumbnails = await Task.Run(() =>
            {
                return task.CoreTask.GetThumbnailsForItems(ParentWindowHandle, items);
            }).ConfigureAwait(true);

            foreach (var kvp in thumbnails)
            {
                var item = kvp.Key;

                if (itemToModelFile.TryGetValue(item, out var modelFile))
                {
                    modelFile.Thumbnail = ThumbnailAndIconUtilities.ConvertBytesToThumbnailBitmapSource(kvp.Value);
                }
            }

            // The query is lazy, so it is evaluated again each time it is enumerated, both by Any
            // and by the core icon call.
            var itemsWithoutThumbnails = itemToModelFile
                .Where(kvp => kvp.Value.Thumbnail == null)
                .Select(kvp => kvp.Key);

            if (itemsWithoutThumbnails.Any())
            {
                var iconTasks = await Task.Run(() => 
                {
                    return task.CoreTask.GetIconFuncsForItems(ParentWindowHandle, itemsWithoutThumbnails);
                }).ConfigureAwait(true);

                foreach (var kvp in iconTasks)
                {
                    var item = kvp.Key;

                    if (itemToModelFile.TryGetValue(item, out var modelFile))
                    {
                        // Each icon function is called on the UI thread, and the icon is disposed
                        // once it has been converted to a bitmap.
                        using var icon = kvp.Value();
                        modelFile.Thumbnail = ThumbnailAndIconUtilities.IconToBitmapSource(icon);
                    }
                }
            }
        }
    }
}
