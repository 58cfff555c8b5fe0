/*
 * Turns a local directory into a Windows cloud-files sync root and keeps its placeholders matched
 * to the other endpoints of a multi-point synchronizer. The constructor connects a native callback
 * through the IPC server's Default instance. RootCallback unpacks each notification into an
 * IpcDictionary and dispatches it by type; a data fetch records a CancellationTokenSource in
 * _hydratingDatas, reads content from the first source endpoint and streams it back in
 * page-aligned transfers through HydrateStream. Engine hooks (entry creation and update, rename,
 * overwrite, watcher events, finished jobs) call UpdateEntry, which converts entries to
 * placeholders, sets in-sync state and hydrates or dehydrates by pin state. Entries that cannot be
 * marked in sync yet wait in _waitingForSynchronization for a one-shot timer, and static members
 * register or unregister the sync root and its Explorer registry keys.
 */
using callback.ShellBoost.Core.Ipc;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsPropertySystem;
using callback.ShellBoost.Core.WindowsShell;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using static callback.ShellBoost.Core.Ipc.IpcServer;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Provides a local file system with cloud-storage and on-demand synchronization capabilities. The local directory may be a <a href="https://msdn.microsoft.com/en-us/library/windows/desktop/dn165001(v=vs.85).aspx">sync root</a>.
    /// </summary>
    /// <seealso cref="ShellBoost.Core.Synchronization.LocalFileSystem" />
    /// <seealso cref="ShellBoost.Core.Synchronization.IProgressSink" />
    /// <seealso cref="ShellBoost.Core.Synchronization.ISyncFileSystemSynchronizationEventsSink" />
    public class OnDemandLocalFileSystem : LocalFileSystem, IProgressSink, ISyncFileSystemSynchronizationEventsSink
    {
        /// <summary>
        /// Alignment unit for hydration. AlignUp and AlignDown round chunk sizes, acknowledged
        /// offsets and lengths to multiples of it, and UpdateAllEntriesStates also passes it as the
        /// enumeration page size.
        /// </summary>
        private const Int32 _hydrationBufferPageSize = 4096;
        /// <summary>
        /// Buffer size HydrateDataAsStream falls back to when Options.HydrationChunkSize, after
        /// AlignUp, is zero or negative.
        /// </summary>
        private const Int32 _hydrationDefaultBufferSize = 0xA00000;
        /// <summary>
        /// Completion status reported for a failed fetch when no source endpoint is found, or when
        /// the exception caught during hydration has an HResult of zero.
        /// </summary>
        private const Int32 STATUS_UNSUCCESSFUL = -1073741823;
        /// <summary>
        /// Completion status that CancelHydrateData sends to fail a fetch the platform has
        /// cancelled.
        /// </summary>
        private const Int32 STATUS_CANCELLED = -1073741536;
        /// <summary>
        /// Volume root of DirectoryPath (for example "C:\"), used by GetRelativePathFromVolumePath
        /// to rebuild full paths from volume-relative rename targets.
        /// </summary>
        private readonly String _root;
        /// <summary>
        /// Keeps the callback delegate reachable while native code holds a function pointer to it;
        /// Dispose frees it only after the root is disconnected.
        /// </summary>
        private GCHandle _callbackHandle;
        /// <summary>
        /// Delegate kept in a field so the pointer from GetFunctionPointerForDelegate stays valid
        /// for the whole connection.
        /// </summary>
        private readonly PlaceholderCallback _callback;
        /// <summary>
        /// Connection handle read back from ConnectOnDemandRoot. Dispose sets it to zero before
        /// disconnecting, so a second Dispose does not disconnect again.
        /// </summary>
        private IntPtr _connectHandle = IntPtr.Zero;
        /// <summary>
        /// Entry ids waiting to be marked in sync, each mapped to the time it was first queued. It
        /// is not readonly because the timer callback swaps in a new dictionary on each run.
        /// </summary>
        private ConcurrentDictionary<Guid, DateTime> _waitingForSynchronization = new ConcurrentDictionary<Guid, DateTime>();
        /// <summary>
        /// One-shot timer: it has no period, and only AddToWaitingForSynchronization and the
        /// callback itself arm it again.
        /// </summary>
        private readonly Timer _waitingForSynchronizationTimer;
        /// <summary>
        /// Running fetches keyed by their callback context. HydrateDataAsStream removes an entry
        /// when it finishes, CancelHydrateData removes and cancels one, and IsHydrating searches it
        /// by path.
        /// </summary>
        private readonly ConcurrentDictionary<OnDemandCallbackContext, CancellationTokenSource> _hydratingDatas = new ConcurrentDictionary<OnDemandCallbackContext, CancellationTokenSource>();

        /// <summary>
        /// Initializes a new instance of the <see cref="OnDemandLocalFileSystem" /> class.
        /// </summary>
        /// <param name="directoryPath">The directory path to use as a root.</param>
        /// <param name="options">The options to use. If this parameter is null, new options will be created.</param>
        /// <exception cref="ShellBoostException">The current operating system does not support Files On-Demand technology, or the On-Demand synchronizer cannot be started at the directory path.</exception>
        public OnDemandLocalFileSystem(String directoryPath, OnDemandLocalFileSystemOptions options = null) :
            base(directoryPath, options ?? new OnDemandLocalFileSystemOptions())
        {
            // Fails before any native call when the platform lacks Files On-Demand, or when a
            // 32-bit process runs on a 64-bit OS.
            CheckSupported(true);
            // Created without a due time, so it never fires until an entry is queued.
            _waitingForSynchronizationTimer = new Timer(this.WaitingForSynchronizationCallback);
            // Captured once; later changes to the options object do not change what HasCapability
            // reports.
            EnableOnDemandContent = Options.EnableOnDemandContent;
            _root = Path.GetPathRoot(DirectoryPath);

            // Connection request for the native layer. cbSize must hold the marshaled size of the
            // structure.
            SB_PLACEHOLDER_ROOT_CONNECT rootRegistration = new SB_PLACEHOLDER_ROOT_CONNECT();
            rootRegistration.cbSize = Marshal.SizeOf(rootRegistration);
            rootRegistration.Path = DirectoryPath;
            // Asks for the calling process and full file path in each callback. Callback derives
            // every relative path from FullPath, so it relies on the second flag.
            rootRegistration.Flags = SB_CONNECT_FLAGS.SB_CONNECT_FLAG_REQUIRE_PROCESS_INFO | SB_CONNECT_FLAGS.SB_CONNECT_FLAG_REQUIRE_FULL_FILE_PATH;
            // The flag added below is requested only on kernel 10.0.17134 or later. The same
            // threshold gates the auto-dehydration modifier in EnsureRegistered and the metadata
            // passthrough in UpdateOnDemandEntry.
            if ((WindowsUtilities.KernelVersion >= new Version(10, 0, 17134)))
            {
                rootRegistration.Flags |= SB_CONNECT_FLAGS.SB_CONNECT_FLAG_BLOCK_SELF_IMPLICIT_HYDRATION;
            }
            // The delegate is stored and given a GCHandle before its function pointer is taken.
            // Without this the collector could reclaim it while native code still calls it.
            _callback = this.RootCallback;
            _callbackHandle = GCHandle.Alloc(_callback);
            rootRegistration.Callback = Marshal.GetFunctionPointerForDelegate(_callback);
            try
            {
                // Any failure to connect is rethrown as a ShellBoostException with code SHB0030
                // and the original exception as its inner exception.
                Default.ConnectOnDemandRoot(ref rootRegistration, true);
            }
            catch (Exception ex)
            {
                throw new ShellBoostException("SHB0030: Cannot start On-Demand synchronizer at path '" + DirectoryPath + "'.", ex);
            }
            // The handle is filled in through the ref structure by the connect call and is kept
            // for Dispose.
            _connectHandle = rootRegistration.Handle;
        }

        /// <summary>
        /// Typed view of the base options. The cast holds because the constructor always passes an
        /// OnDemandLocalFileSystemOptions instance to the base constructor.
        /// </summary>
        public new OnDemandLocalFileSystemOptions Options
        {
            get
            {
                return (OnDemandLocalFileSystemOptions)base.Options;
            }
        }

        /// <summary>
        /// Set only in the constructor and exposed through HasCapability for OnDemandContent.
        /// </summary>
        public Boolean EnableOnDemandContent { get;  }
        
          /// <summary>
          /// Product version of the cldflt.sys driver, computed on first use; null when the version
          /// cannot be read.
          /// </summary>
          public static String FilterDriverVersion
        {
            get
            {
                return _filterDriverVersion.Value;
            }
        }
       #region InteropServices

        /// <summary>
        /// Thread-safe lazy values: the support query and the driver version lookup each run at
        /// most once per process.
        /// </summary>
        static readonly Lazy<Boolean> _supported = new Lazy<Boolean>(() =>Default.IsOnDemandSupported, true);
        static readonly Lazy<String> _filterDriverVersion = new Lazy<String>(() =>OnDemandLocalFileSystem.GetFilterDriverVersion(), true);
        /// <summary>
        /// Reads the file version resource of the cloud filter driver under the system drivers
        /// folder. A 32-bit process goes through the sysnative alias.
        /// </summary>
        private static String GetFilterDriverVersion()
        {
            try
            {
                FileVersionInfo fileVersionInfo;
                if (IntPtr.Size == 4)
                {
                    // sysnative to obtain correct result on a x86 process
                    fileVersionInfo = FileVersionInfo.GetVersionInfo(Path.Combine(Environment.SystemDirectory, "..", "sysnative", "drivers", "cldflt.sys"));
                }
                else
                {
                    fileVersionInfo = FileVersionInfo.GetVersionInfo(Path.Combine(Environment.SystemDirectory, "drivers", "cldflt.sys"));
                }
                return fileVersionInfo.ProductVersion;
            }
            catch
            {
                // Any failure, such as a missing file, gives null instead of an exception.
                return null;
            }
        }

       /// <summary>
       /// Cached result of the IPC server's support query. CheckSupported builds on it and adds a
       /// bitness check.
       /// </summary>
       public static Boolean IsSupported
        {
            get
            {
                return _supported.Value;
            }
        }
       
        #endregion InteropServices

        /// <summary>
        /// The setter attaches the endpoint, logs every relevant option on its own line, and may
        /// subscribe a one-time full state refresh for when synchronization starts.
        /// </summary>
        public override EndPointSynchronizer EndPointSynchronizer
        {
            get
            {
                return base.EndPointSynchronizer;
            }
            set
            {
                base.EndPointSynchronizer = value;
                Log(TraceLevel.Info, "Options.CloudFileInUseRetryCount: " + Options.CloudFileInUseRetryCount, "EndPointSynchronizer");
                Log(TraceLevel.Info, "Options.CloudFileInUseWaitTime: " + Options.CloudFileInUseWaitTime, "EndPointSynchronizer");
                Log(TraceLevel.Info, "Options.CloudFileRetriesDeferred: " + Options.CloudFileRetriesDeferred, "EndPointSynchronizer");
                Log(TraceLevel.Info, "Options.ConvertInvalidFileTimes: " + Options.ConvertInvalidFileTimes, "EndPointSynchronizer");
                Log(TraceLevel.Info, "Options.DehydrateNotPinnedHydrating: " + Options.DehydrateNotPinnedHydrating, "EndPointSynchronizer");
                Log(TraceLevel.Info, "Options.EnableOnDemandContent: " + Options.EnableOnDemandContent, "EndPointSynchronizer");
                Log(TraceLevel.Info, "Options.FixSyncTransferStatus: " + Options.FixSyncTransferStatus, "EndPointSynchronizer");
                Log(TraceLevel.Info, "Options.ForceFullHydration: " + Options.ForceFullHydration, "EndPointSynchronizer");
                Log(TraceLevel.Info, "Options.HydrationChunkSize: " + Options.HydrationChunkSize, "EndPointSynchronizer");
                Log(TraceLevel.Info, "Options.HydrationIOTimeoutRestartTime: " + Options.HydrationIOTimeoutRestartTime, "EndPointSynchronizer");
                Log(TraceLevel.Info, "Options.IsAutomaticReportingEnabled: " + Options.IsAutomaticReportingEnabled, "EndPointSynchronizer");
                Log(TraceLevel.Info, "Options.IsHydrationAsynchronous: " + Options.IsHydrationAsynchronous, "EndPointSynchronizer");
                Log(TraceLevel.Info, "Options.ReportProgressToShell: " + Options.ReportProgressToShell, "EndPointSynchronizer");
                Log(TraceLevel.Info, "Options.SynchronizationCheckTime: " + Options.SynchronizationCheckTime, "EndPointSynchronizer");
                // A null identifier list is logged as empty, but IsAlwaysSynchronized treats null
                // and empty differently.
                IList<String> identifiers = Options.SynchronizationStateEndPointSynchronizerIdentifiers ?? new List<String>();
                Log(TraceLevel.Info, "Options.SynchronizationStateEndPointSynchronizerIdentifiers: " + string.Join("| ", identifiers), "EndPointSynchronizer");
                Log(TraceLevel.Info, "Options.UpdateAllEntriesStatesAtInitialization: " + Options.UpdateAllEntriesStatesAtInitialization, "EndPointSynchronizer");
                // Subscribes only when the option is on and an endpoint is given. The handler
                // removes itself, so the full refresh runs at the first start only.
                if ((Options.UpdateAllEntriesStatesAtInitialization))
                {
                    if ((value != null))
                    {
                        value.MultiPointSynchronizer.Starting += this.OnMultiPointSynchronizerStarting;
                    }
                }
            }
        }
        /// <summary>
        /// Runs on the multi-point synchronizer's Starting event. It unsubscribes through the
        /// current EpSync and then refreshes every entry with errors suppressed.
        /// </summary>
        private void OnMultiPointSynchronizerStarting(object sender, EventArgs e)
        {
            EndPointSynchronizer localEpSync = EpSync;
            if ((localEpSync != null))
            {
                localEpSync.MultiPointSynchronizer.Starting -= this.OnMultiPointSynchronizerStarting;
            }
            UpdateAllEntriesStates(false);
        }
        /// <summary>
        /// Chooses whether UpdateOnDemandEntry passes the mark-in-sync flag. Directories always get
        /// it. Files get it only when IsAlwaysSynchronized returns true; a null result (no other
        /// endpoints) and false both give false.
        /// </summary>
        protected virtual Boolean UpdateMarkInSync(String localRelativePath, StateSyncEntry entry)
        {
            if ((localRelativePath == null))
                throw new ArgumentNullException("localRelativePath");

            if ((entry == null))
                throw new ArgumentNullException("entry");

            if ((Path.IsPathRooted(localRelativePath)))
                throw new ArgumentException(null, "localRelativePath");
            var localFullPath = Path.Combine(DirectoryPath, localRelativePath);
            if ((IOUtilities.DirectoryExists(localFullPath)))
            {
                return true;
            }
            else if ((this.IsAlwaysSynchronized(out _) == true))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Default for CreateOnDemandEntry is true for every entry. For directories it adds the
        /// stop-on-error configuration flag, and for files the mark-in-sync create flag.
        /// </summary>
        protected virtual Boolean CreateMarkInSync(String localRelativePath, StateSyncEntry entry)
        {
            return true;
        }
        /// <summary>
        /// Same rule as UpdateMarkInSync, used by ConvertToOnDemandEntry, which has no sync entry
        /// to pass.
        /// </summary>
        protected virtual Boolean ConvertMarkInSync(String localRelativePath)
        {
            if ((localRelativePath == null))
                throw new ArgumentNullException("localRelativePath");

            if ((Path.IsPathRooted(localRelativePath)))
                throw new ArgumentException(null, "localRelativePath");
            var localFullPath = Path.Combine(DirectoryPath, localRelativePath);
            if ((IOUtilities.DirectoryExists(localFullPath)))
            {
                return true;
            }
            else if ((this.IsAlwaysSynchronized(out _) == true))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Tri-state answer with the endpoints to watch. An explicitly empty identifier list gives
        /// true. No other endpoints gives null. Otherwise it gives false with the matching
        /// endpoints, or true when none match. Example: endpoints A (this), B and C with
        /// identifiers {"B"} gives false and [B]; identifiers {"X"} gives true.
        /// </summary>
        protected override Boolean? IsAlwaysSynchronized(out IReadOnlyList<EndPointSynchronizer> endPoints)
        {
            endPoints = Array.Empty<EndPointSynchronizer>();
            if (Options.SynchronizationStateEndPointSynchronizerIdentifiers?.Count == 0)
                return true;
            // EpSync is used without a null check, so an endpoint synchronizer must already be
            // attached when this runs.
            EndPointSynchronizer thisEndPoint = EpSync;
            EndPointSynchronizer[] otherEndpoints = thisEndPoint.MultiPointSynchronizer.EndPoints.Where((ep) => (ep != thisEndPoint)).ToArray();
            if ((otherEndpoints.Length == 0))
                return null;

            // A null identifier list skips the empty-list shortcut above and counts as the "*"
            // wildcard, so every other endpoint is kept.
            Boolean wildcard = Options.SynchronizationStateEndPointSynchronizerIdentifiers?.Contains("*") ?? true;
            if (!(wildcard))
            {
                // Identifiers are matched with an ordinal, case-insensitive comparison against
                // each endpoint's Identifier.
                otherEndpoints = otherEndpoints.Where((ep)=>(Options.SynchronizationStateEndPointSynchronizerIdentifiers.Contains(ep.Identifier, StringComparer.OrdinalIgnoreCase))).ToArray();
            }
            endPoints = otherEndpoints;
            if (endPoints.Count == 0)
                return true;
            return false;
        }
        #region ISyncFileSystemSynchronizationEventsSink Members
        /// <summary>
        /// Jobs are always allowed to be saved; only single changes can be vetoed.
        /// </summary>
        Boolean ISyncFileSystemSynchronizationEventsSink.OnSavingJob(StateSyncJob job)
        {
            return true;
        }
        /// <summary>
        /// Explicit interface members forward to protected virtual methods so derived classes can
        /// change the behaviour.
        /// </summary>
        Boolean ISyncFileSystemSynchronizationEventsSink.OnSavingChange(StateSyncChange change, StateEvent @event)
        {
            return OnSavingChange(change, @event);
        }
        void ISyncFileSystemSynchronizationEventsSink.OnSavedChange(StateSyncChange change, StateEvent @event)
        {
            OnSavedChange(change, @event);
        }
        /// <summary>
        /// Nothing to do after a job is saved.
        /// </summary>
        void ISyncFileSystemSynchronizationEventsSink.OnSavedJob(StateSyncJob job)
        {
        }
        #endregion ISyncFileSystemSynchronizationEventsSink Members
        /// <summary>
        /// Vetoes saving a Changed, ContentChanged or Created change whose local file is a
        /// placeholder only partly on disk, because it cannot serve as the content source. Such a
        /// file is deleted when less is allocated than its size, otherwise it is dehydrated; either
        /// way the method returns false. Other event types, directories and files without that
        /// state return true.
        /// </summary>
        protected virtual Boolean OnSavingChange(StateSyncChange change, StateEvent @event)
        {
            if ((change == null))
                throw new ArgumentNullException("change");

            if ((@event == null))
                throw new ArgumentNullException("event");

            if (((change.EventType == SyncFileSystemEventType.Changed) 
                        || (change.EventType == SyncFileSystemEventType.ContentChanged) 
                        || (change.EventType == SyncFileSystemEventType.Created)))
            {
                var fullPath = Path.Combine(DirectoryPath, change.FilePath);
                // FileExistsByPath checks for files only, so directories pass straight through to
                // true.
                if ((FileSystemEntry.FileExistsByPath(fullPath)))
                {
                    var state = Default.GetOnDemandFileState(fullPath);
                    if ((state.HasFlag(SB_PLACEHOLDER_STATE.SB_PLACEHOLDER_STATE_PARTIALLY_ON_DISK)))
                    {
                        Log(TraceLevel.Warning, "File at path '" + fullPath + "' is a placeholder partially on disk. It cannot be used as a source for change of " + change.EventType.ToString() + " type.", "OnSavingChange");
                        var fileSystemInfo = FileSystemEntry.FromPath(fullPath, throwOnError: false);
                        if (fileSystemInfo != null)
                        {
                            // Example: Size 1000000 with AllocationSize 4096 deletes the file;
                            // AllocationSize equal to Size falls through to dehydration.
                            if (fileSystemInfo.AllocationSize < fileSystemInfo.Size)
                            {
                                Log(TraceLevel.Warning, "Deleting file at path '" + fullPath + "' because is a placeholder partially on disk with allocation size (" + fileSystemInfo.AllocationSize + ") < size (" + fileSystemInfo.Size + ").", "OnSavingChange");
                                FileDelete(fullPath, false, true);
                                return false;
                            }
                        }
                        // Dehydration here throws on failure, so an error surfaces to the code
                        // saving the change instead of returning false.
                        DehydrateOnDemandEntry(change.FilePath, throwOnError: true);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// When a job reaches Done, refreshes every path it touched. Refreshes are skipped for an
        /// explicitly empty identifier list, because in-sync marks are then applied whenever
        /// entries are created, converted or updated.
        /// </summary>
        protected override void OnJobChanged(SyncJobChangedEventArgs e)
        {
            base.OnJobChanged(e);
            switch (e.Type)
            {
                case SyncJobChangedEventType.StateChanged:
                    if ((e.Job.MovingState == SyncJobMovingState.Done))
                    {
                        if (Options.SynchronizationStateEndPointSynchronizerIdentifiers?.Count == 0)
                            return;

                        // We want to every once in a while (at each jobs) update the entry
                        // Without this the synchronizer is waiting indefinitely for the other endpoint synchronizer to mark the file/folder as In-Sync which might never happen
                        foreach (SyncJobChange change in e.Job.AllChanges)
                        {
                            var fullPath = Path.Combine(DirectoryPath, change.Change.FilePath);
                            // UpdateEntry runs with its default throwOnError of true, so a failing
                            // refresh stops the loop and its exception reaches the caller.
                            UpdateEntry(fullPath);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// After a Changed or ContentChanged change is saved for a placeholder, clears its in-sync
        /// state. It stays not in sync until UpdateEntry or the waiting timer marks it again.
        /// </summary>
        protected virtual void OnSavedChange(StateSyncChange change, StateEvent @event)
        {
            if ((change == null))
                throw new ArgumentNullException("change");

            if ((@event == null))
                throw new ArgumentNullException("event");
            if ((change.EventType == SyncFileSystemEventType.Changed) || (change.EventType == SyncFileSystemEventType.ContentChanged))
            {
                var fullPath = Path.Combine(DirectoryPath, change.FilePath);
                if ((Default.IsOnDemandFile(fullPath)))
                {
                    // Uses the default throwOnError, so a failure other than a sharing violation
                    // throws a SynchronizationException.
                    SetNotInSyncOnDemandEntry(change.FilePath);
                }
            }
        }
        /// <summary>
        /// Only OnDemandContent is answered here, from the value fixed at construction; every other
        /// capability goes to the base class.
        /// </summary>
        public override Boolean HasCapability(SyncFileSystemCapability capability)
        {
            switch (capability)
            {
                case SyncFileSystemCapability.OnDemandContent:
                    return EnableOnDemandContent;
            }
            return base.HasCapability(capability);
        }
        /// <summary>
        /// Messages go through the multi-point synchronizer, prefixed with "ODLFS(" plus the
        /// endpoint identifier. They are dropped while no endpoint or multi-point synchronizer is
        /// attached.
        /// </summary>
        protected override void Log(TraceLevel level, object value, [CallerMemberName()] string methodName = null)
        {
            this.EndPointSynchronizer?.MultiPointSynchronizer?.Log(level, "ODLFS(" + this.EndPointSynchronizer?.Identifier + "):" + value, methodName);
        }
        /// <summary>
        /// Base disposal runs first, then the native disconnect, then the GCHandle release, then
        /// the timer.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            base.Dispose(disposing);

            // The handle is read into a local and the field cleared before disconnecting, so the
            // disconnect runs at most once for a given handle.
            var disconnectHandle = _connectHandle;
            if ((disconnectHandle != IntPtr.Zero))
            {
                _connectHandle = IntPtr.Zero;
                Default.DisconnectOnDemandRoot(disconnectHandle, true);
            }
            // Released only after disconnecting, so native code cannot call a delegate that may
            // already have been collected.
            _callbackHandle.Free();

            try
            {
                // ObjectDisposedException from the timer is ignored so disposal can finish.
                _waitingForSynchronizationTimer?.Dispose();
            }
            catch (ObjectDisposedException)
            {
            }
        }
        
        /// <summary>
        /// Three cases. An existing placeholder gets the entry's metadata through
        /// UpdateOnDemandEntry. An existing ordinary file or folder is converted in place, without
        /// applying the entry's metadata. A missing path gets a new placeholder built from the
        /// entry.
        /// </summary>
        protected override void CreateEntry(SyncContext context, String path, StateSyncEntry entry)
        {
            if ((context == null))
                throw new ArgumentNullException("context");

            if ((path == null))
                throw new ArgumentNullException("path");

            if ((entry == null))
                throw new ArgumentNullException("entry");

            // The On-Demand helpers reject rooted paths, so the full path is made relative to
            // DirectoryPath first.
            String localPath = this.GetRelativePathFromFullPath(path);
            if ((IOUtilities.FileExists(path) || IOUtilities.DirectoryExists(path)))
            {
                if ((this.IsOnDemandEntry(localPath) == true))
                {
                    Log(TraceLevel.Verbose, "Updating on-demand entry at path '" + path + "' relative '" + localPath + "' entry: " + entry.Trace(), "CreateEntry");
                    UpdateOnDemandEntry(localPath, entry);
                }
                else
                {
                    Log(TraceLevel.Verbose, "Converting on-demand entry at path '" + path + "' relative '" + localPath + "' entry: " + entry.Trace(), "CreateEntry");
                    ConvertToOnDemandEntry(localPath);
                }
            }
            else
            {
                Log(TraceLevel.Verbose, "Creating on-demand entry at path '" + path + "' relative '" + localPath + "' entry: " + entry.Trace(), "CreateEntry");
                CreateOnDemandEntry(localPath, entry);
            }
        }

        /// <summary>
        /// Captures the entry before the base rename, then resolves its full path again through
        /// GetFullPath and refreshes that path. When the capture fails with throwOnError false, the
        /// rename happens but no refresh follows.
        /// </summary>
        protected override void EntryRename(String path, String newName, Boolean throwOnError = true)
        {
            var fileSystemInfo = FileSystemEntry.FromPath(path, throwOnError: throwOnError);
            base.EntryRename(path, newName, throwOnError: throwOnError);
            if ((fileSystemInfo != null))
            {
                var fullPath = this.GetFullPath(fileSystemInfo, false);
                if ((fullPath != null))
                {
                    // The refresh always throws on failure, whatever throwOnError was passed.
                    UpdateEntry(fullPath, throwOnError: true);
                }
            }
        }

        /// <summary>
        /// After the base overwrite, the destination may no longer be a placeholder or in sync.
        /// UpdateEntry converts it and sets its state again.
        /// </summary>
        protected override void FileOverwrite(String source, String destination, Boolean unprotect = true, Boolean throwOnError = true)
        {
            base.FileOverwrite(source, destination, unprotect, throwOnError: throwOnError);
            UpdateEntry(destination, throwOnError: true);
        }

        /// <summary>
        /// For Changed, Created and Renamed events, refreshes the entry under a self-event filter.
        /// The filter declares a Changed event on the same path as self-caused for up to
        /// SelfEventsFilterMaximumDuration, because the placeholder calls in UpdateEntry modify the
        /// file. Every event, including Deleted, is still passed to the base afterwards.
        /// </summary>
        protected override Boolean OnWatcherEvent(LocalFileSystemWatcherEventArgs e)
        {
            switch (e.Action)
            {
                case WatcherChangeTypes.Changed:
                case WatcherChangeTypes.Created:
                case WatcherChangeTypes.Renamed:
                    var filter = new LocalFileSystemEventFilter(SelfEventsFilterMaximumDuration);
                    filter.Defs.Add(new LocalFileSystemEventFilterDef(WatcherChangeTypes.Changed, e.Path));
                    this.WithSelfEventFilter(filter, () => UpdateEntry(e.Path, false));
                    break;
            }
            return base.OnWatcherEvent(e);
        }
        /// <summary>
        /// The base applies the entry to the file system, then the placeholder metadata is updated
        /// with errors suppressed. It stops quietly when the entry's full path cannot be resolved.
        /// </summary>
        protected override void UpdateFileSystemEntry(SyncContext context, StateSyncEntry entry, FileSystemEntry fileSystemEntry, SyncUpdateEntryOptions options = null)
        {
            if ((context == null))
                throw new ArgumentNullException("context");

            if ((entry == null))
                throw new ArgumentNullException("entry");

            if ((fileSystemEntry == null))
                throw new ArgumentNullException("fileSystemEntry");
            base.UpdateFileSystemEntry(context, entry, fileSystemEntry, options);
            var fullPath = this.GetFullPath(fileSystemEntry, false);
            if ((fullPath == null))
                return;
            var localPath = this.GetRelativePathFromFullPath(fullPath);
            UpdateOnDemandEntry(localPath, entry, false);
        }

        /// <summary>
        /// ParseId splits the entry id into the two values FileSystemEntry.FromId needs. A
        /// placeholder at that location is dehydrated, with errors suppressed, before the base
        /// applies the basic information.
        /// </summary>
        protected override Boolean SetBasicInformation(SyncContext context, StateSyncEntry entry)
        {
            var idTuple = ParseId(entry.Id);
            var fileSystemEntry = FileSystemEntry.FromId(idTuple.Item1, idTuple.Item2, true);
            if ((fileSystemEntry != null))
            {
                var fullPath = this.GetFullPath(fileSystemEntry, false);
                if ((fullPath != null))
                {
                    if ((Default.IsOnDemandFile(fullPath)))
                    {
                        DehydrateOnDemandEntry(GetRelativePathFromFullPath(fullPath), throwOnError: false);
                    }
                }
            }
            return base.SetBasicInformation(context, entry);
        }

        /// <summary>
        /// A watcher error means events may have been missed, so a full state refresh is queued to
        /// run when the synchronizer is idle. The task name includes the endpoint identifier.
        /// </summary>
        protected override void OnWatcherError(ErrorEventArgs e)
        {
            base.OnWatcherError(e);
            var localepSync = this.EndPointSynchronizer;
            if ((localepSync != null))
            {
                localepSync.MultiPointSynchronizer.RunWhenIdle(() =>
                {
                    this.UpdateAllEntriesStates(false);
                }, "UpdateAllEntriesStates►" + localepSync.Identifier);
            }
        }

        /// <summary>
        /// Walks every entry under the root breadth-first and sends each one accepted by
        /// IncludeEntry through UpdateEntry. It returns quietly when the root id resolves to no
        /// entry.
        /// </summary>
        public virtual void UpdateAllEntriesStates(Boolean throwOnError = true)
        {
            FileSystemEntry root = EntryFromId(((ISyncFileSystem)this).RootId);
            if ((root == null))
                return;
            Log(TraceLevel.Verbose, "Root entry: " + root.FullName, "UpdateAllEntriesStates");
            foreach (FileSystemEntry fileSystemEntry in root.EnumerateAllChildren(FileSystemEntryEnumerationOptions.BreadthFirst, _hydrationBufferPageSize, throwOnError))
            {
                if ((this.IncludeEntry(fileSystemEntry)))
                {
                    var fullPath = this.GetFullPath(fileSystemEntry, false);
                    if ((fullPath != null))
                    {
                        UpdateEntry(fullPath, throwOnError);
                    }
                }
            }
        }
        /// <summary>
        /// Public entry point to the protected UpdateEntry; its status code is discarded.
        /// </summary>
        public void UpdateEntryStates(String fullPath, Boolean throwOnError = true)
        {
            UpdateEntry(fullPath, throwOnError);
        }
        /// <summary>
        /// Reconciles one path with the platform. It converts a non-placeholder, sets or clears
        /// in-sync from IsSynchronized, then for files hydrates, dehydrates or cancels a fetch from
        /// pin attributes and fetch state, and for directories may correct the shell transfer
        /// status. It returns 0, or the failed conversion's code when not throwing.
        /// </summary>
        protected virtual Int32 UpdateEntry(String fullPath, Boolean throwOnError = true)
        {
            if ((fullPath == null))
                throw new ArgumentNullException("fullPath");

            if (!(Path.IsPathRooted(fullPath)))
                throw new ArgumentException(null, "fullPath");
            var fileSystemFileSystemEntry = FileSystemEntry.FromPath(fullPath, false);
            // A path that no longer exists is not an error and returns 0.
            if ((fileSystemFileSystemEntry == null))
                return 0;
            var localPath = this.GetRelativePathFromFullPath(fullPath);
            Int32 hr;
            // Conversion comes first because the in-sync and pin operations below work on
            // placeholders only.
            if ((!(this.IsOnDemandEntry(localPath) == true)))
            {
                hr = ConvertToOnDemandEntry(localPath, throwOnError);
                if ((hr != 0))
                {
                    return hr;
                }
            }
            var state = Default.GetOnDemandFileState(fullPath);
            Int32 attributes = (int)fileSystemFileSystemEntry.Attributes;
            Boolean pinned = (attributes & 0x80000) == 0x80000;
            Boolean unpinned = (attributes & 0x100000) == 0x100000;
            // IsSynchronized may return null; only true takes the in-sync branch, so null is
            // handled like false.
            var isInSync = this.IsSynchronized(localPath);
            if ((isInSync == true))
            {
                // We need to mark files/folders so that Windows File Explorer doesn't show a download icon next to images which sometimes happens
                if ((!(state.HasFlag(SB_PLACEHOLDER_STATE.SB_PLACEHOLDER_STATE_IN_SYNC)) && (state.HasFlag(SB_PLACEHOLDER_STATE.SB_PLACEHOLDER_STATE_PLACEHOLDER))))
                {
                    // If the mark cannot be set now, the entry id is queued so the timer tries
                    // again.
                    if ((SetInSyncOnDemandEntry(localPath, throwOnError: false) != 0))
                    {
                        AddToWaitingForSynchronization(fileSystemFileSystemEntry.Id);
                    }
                }
            }
            else
            {
                // Not in sync: the flag is cleared if set, and the entry is always queued so the
                // timer marks it once the other endpoints catch up.
                if ((state.HasFlag(SB_PLACEHOLDER_STATE.SB_PLACEHOLDER_STATE_IN_SYNC)))
                {
                    this.SetNotInSyncOnDemandEntry(localPath);
                }
                AddToWaitingForSynchronization(fileSystemFileSystemEntry.Id);
            }
            // Attributes and placeholder state are read again because the in-sync calls above can
            // change them.
            attributes = (int)FileSystemEntry.GetAttributesByPath(fullPath);
            pinned = (attributes & 0x80000) == 0x80000;
            unpinned = (attributes & 0x100000) == 0x100000;
            state = Default.GetOnDemandFileState(fullPath);
            // Hydration decisions apply to files only; directories go to the transfer-status
            // branch.
            if (!(((FileAttributes)attributes).HasFlag(FileAttributes.Directory)))
            {
                if ((state.HasFlag(SB_PLACEHOLDER_STATE.SB_PLACEHOLDER_STATE_PLACEHOLDER)))
                {
                    // A pinned placeholder is hydrated for its missing tail, on the thread pool
                    // when IsHydrationAsynchronous is set, otherwise inline.
                    if ((pinned))
                    {
                        // Callback doesn't seems to be called when pinning
                        if ((Options.IsHydrationAsynchronous))
                        {
                            Task.Run(() =>
                            {
                                this.HydrateOnDemandEntry(localPath, throwOnError);
                            });
                        }
                        else
                        {
                            this.HydrateOnDemandEntry(localPath, throwOnError);
                        }
                    }
                    else if (((unpinned) || ((this.IsHydrating(localPath, out var context) == false) && IsPartiallyDownloaded(fullPath))))
                    {
                        if ((Options.IsHydrationAsynchronous))
                        {
                            Task.Run(() => this.DehydrateOnDemandEntry(localPath, throwOnError));
                        }
                        else
                        {
                            this.DehydrateOnDemandEntry(localPath, throwOnError);
                        }
                    }
                    else if (((Options.DehydrateNotPinnedHydrating == true) && ((this.IsHydrating(localPath, out var hydratingContext) == true) && (hydratingContext.ProcessId == Process.GetCurrentProcess().Id))))
                    {
                        // The range from 0 to long.MaxValue covers the whole file;
                        // CancelHydrateData checks only that offset and count are not negative.
                        CancelHydrateData(hydratingContext, localPath, 0, long.MaxValue, OnDemandCancelFlags.DehydrateNotPinnedHydrating);
                    }
                }
            }
            else
            {
                // For an in-sync directory with FixSyncTransferStatus on, a lingering needs-upload
                // or needs-download transfer status on the shell item is replaced with incomplete.
                if (((isInSync == true) && Options.FixSyncTransferStatus))
                {
                    var item = callback.ShellBoost.Core.WindowsShell.Item.FromParsingName(IOUtilities.DenormalizePath(fullPath), null, throwOnError: false);
                    if ((item != null))
                    {
                        var status = item.SyncTransferStatus.GetValueOrDefault();
                        if (((status.HasFlag(callback.ShellBoost.Core.WindowsShell.SYNC_TRANSFER_STATUS.STS_NEEDSUPLOAD)) || (status.HasFlag(callback.ShellBoost.Core.WindowsShell.SYNC_TRANSFER_STATUS.STS_NEEDSDOWNLOAD))))
                        {
                            item.SyncTransferStatus = callback.ShellBoost.Core.WindowsShell.SYNC_TRANSFER_STATUS.STS_INCOMPLETE;
                        }
                    }
                }
            }
            // Returns 0 once conversion succeeded, whether the hydration or dehydration above
            // succeeded, failed quietly or was scheduled.
            return 0;
        }
      

        /// <summary>
        /// True only when some bytes, but fewer than the file size, are allocated. Examples:
        /// AllocationSize 0 with Size 10000 gives false (fully dehydrated), 4096 gives true, and
        /// 12288 gives false.
        /// </summary>
        private static Boolean IsPartiallyDownloaded(String fullPath)
        {
            var fileSystemInfo = callback.ShellBoost.Core.Utilities.FileSystemEntry.FromPath(fullPath, false);
            if ((fileSystemInfo == null))
                return false;
            return (fileSystemInfo.AllocationSize > 0 && fileSystemInfo.AllocationSize < fileSystemInfo.Size);
        }

        /// <summary>
        /// Queues an entry id only when SynchronizationCheckTime is positive. An id already queued
        /// keeps its first timestamp, so durations count from when it was first queued.
        /// </summary>
        protected virtual void AddToWaitingForSynchronization(Guid fileSystemEntryId)
        {
            Int32 checkTime = Options.SynchronizationCheckTime;
            if ((checkTime > 0))
            {
                _waitingForSynchronization.AddOrUpdate(fileSystemEntryId, DateTime.Now, (k, o) => o);
                try
                {
                    // Rearming resets the due time, so each new entry pushes the next check back
                    // by the full check time. ObjectDisposedException after Dispose is ignored.
                    _waitingForSynchronizationTimer.Change(checkTime, -1);
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }
        /// <summary>
        /// Timer callback. It atomically swaps in an empty dictionary so concurrent additions go to
        /// the new one, then checks each queued id. Ids that still cannot be marked go back into
        /// the new dictionary with their original time, and the timer is armed again while any
        /// remain.
        /// </summary>
        private void WaitingForSynchronizationCallback(Object state)
        {
            try
            {
                var waitingForSynchronization = Interlocked.Exchange(ref _waitingForSynchronization, new ConcurrentDictionary<Guid, DateTime>());
                foreach (var item in waitingForSynchronization)
                {
                    TimeSpan duration = (DateTime.Now - item.Value);
                    // Entries are looked up by volume GUID and id, so an entry renamed inside the
                    // root is still found. An id that no longer resolves is logged and dropped.
                    FileSystemEntry fileSystemEntry = FileSystemEntry.FromId(this.VolumeGuid, item.Key, false);
                    if ((fileSystemEntry == null))
                    {
                        Log(TraceLevel.Warning, "Entry with id " + item.Key + " doesn't exist. Duration: " + duration.TotalSeconds + " seconds.", "WaitingForSynchronizationCallback");
                        continue;
                    }
                    String fullPath = fileSystemEntry.FullName;
                    String normalizedFullPath = IOUtilities.NormalizePath(fullPath);
                    // An entry that has moved outside DirectoryPath is logged and dropped.
                    if ((!(normalizedFullPath.StartsWith(DirectoryPath, StringComparison.OrdinalIgnoreCase))))
                    {
                        Log(TraceLevel.Warning, "Entry with id " + item.Key + " full path is now '" + fullPath + "' which is outside of directory path. Duration: " + duration.TotalSeconds + " seconds.", "WaitingForSynchronizationCallback");
                        continue;
                    }
                    String entryRelative = this.GetRelativePathFromFullPath(fullPath);
                    Boolean isOnDemand = Default.IsOnDemandFile(fullPath);
                    // An id is queued again when the entry is not synchronized, is not a
                    // placeholder, or setting in-sync fails. SetInSyncOnDemandEntry runs only when
                    // the first two checks pass.
                    if (!((this.IsSynchronized(entryRelative) == true) && (isOnDemand != false)) || (SetInSyncOnDemandEntry(entryRelative, throwOnError: false) != 0))
                    {
                        // Queued again with its original timestamp, so the duration in later log
                        // lines keeps growing.
                        _waitingForSynchronization[item.Key] = item.Value;
                    }
                    else
                    {
                        Log(TraceLevel.Verbose, "Entry with id " + item.Key + " '" + entryRelative + "' is now in-sync. Duration: " + duration.TotalSeconds + " seconds.", "WaitingForSynchronizationCallback");
                    }
                }
                // Counts the current dictionary, so ids queued by other threads during this run
                // also keep the timer armed.
                if ((_waitingForSynchronization.Count > 0))
                {
                    Int32 checkTime = Options.SynchronizationCheckTime;
                    if ((checkTime > 0))
                    {
                        try
                        {
                            _waitingForSynchronizationTimer.Change(checkTime, -1);
                        }
                        catch (ObjectDisposedException)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged. In that case the timer is not armed again here; the
                // next AddToWaitingForSynchronization arms it.
                Log(TraceLevel.Error, "Error : " + ex, "WaitingForSynchronizationCallback");
            }
        }
        
        /// <summary>
        /// Tells the shell about a new item, using the folder or file event kind. Failures are not
        /// thrown.
        /// </summary>
        private void NotifyShellCreate(String path, Boolean isFolder)
        {
            if ((isFolder))
            {
                NotifyShell(SHCNE.SHCNE_MKDIR, path, throwOnError: false, optional: false);
            }
            else
            {
                NotifyShell(SHCNE.SHCNE_CREATE, path, throwOnError: false, optional: false);
            }
        }
        /// <summary>
        /// Tells the shell an item changed, using UPDATEDIR for folders and UPDATEITEM for files.
        /// Failures are not thrown.
        /// </summary>
        private void NotifyShellUpdate(String path, Boolean isFolder)
        {
            if ((isFolder))
            {
                NotifyShell(SHCNE.SHCNE_UPDATEDIR, path, throwOnError: false, optional: false);
            }
            else
            {
                NotifyShell(SHCNE.SHCNE_UPDATEITEM, path, throwOnError: false, optional: false);
            }
        }

        /// <summary>
        /// Entry point called from native code through the connected function pointer. Every
        /// exception is swallowed so none crosses back into the native caller.
        /// </summary>
        private void RootCallback(SB_CALLBACK_TYPE type, ref SB_CALLBACK_INFO callbackInfo, object dictionary)
        {
            try
            {
                this.Callback(type, ref callbackInfo, dictionary);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Callback types listed below get their payload wrapped in an IpcDictionary for the typed
        /// overload, and the dictionary is disposed in finally even when a handler throws. Other
        /// callback types are not handled.
        /// </summary>
        private void Callback(SB_CALLBACK_TYPE type, ref SB_CALLBACK_INFO callbackInfo, object dictionary)
        {
            IpcDictionary dic = null;
            switch (type)
            {
                case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_FETCH_DATA:
                case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_VALIDATE_DATA:
                case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_CANCEL_FETCH_DATA:
                case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_NOTIFY_FILE_OPEN_COMPLETION:
                case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_NOTIFY_FILE_CLOSE_COMPLETION:
                case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_NOTIFY_DEHYDRATE:
                case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_NOTIFY_DEHYDRATE_COMPLETION:
                case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_NOTIFY_DELETE:
                case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_NOTIFY_DELETE_COMPLETION:
                case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_NOTIFY_RENAME:
                case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_NOTIFY_RENAME_COMPLETION:
                    if ((dic == null))
                        dic = IpcDictionary.FromValue(dictionary);
                    try
                    {
                        this.Callback(type, ref callbackInfo, dic);
                    }
                    finally
                    {
                        dic.Dispose();
                    }
                    break;
                default:
                    dic?.Dispose();
                    break;
            }
        }
        /// <summary>
        /// Typed dispatcher. It derives the relative path from the callback's full path and keeps
        /// one parameter dictionary for acknowledgements, disposed in finally. Dehydrate, delete
        /// and rename must be acknowledged with a completion status; completion notifications only
        /// reach virtual hooks.
        /// </summary>
        private void Callback(SB_CALLBACK_TYPE type, ref SB_CALLBACK_INFO callbackInfo, IpcDictionary dic)
        {
            var localPath = this.GetRelativePathFromFullPath(callbackInfo.FullPath);
            IpcDictionary phParameters = new IpcDictionary();
            try
            {
                switch (type)
                {
                    // Validation request. The required range is read and its length passed through
                    // GetHydrationRequiredCount (the whole remaining file when ForceFullHydration
                    // is set), then ValidateData acknowledges it. The returned status is not used
                    // further.
                    case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_VALIDATE_DATA:
                        {
                            OnDemandDataValidationFlags flags = dic.GetValue("Flags", OnDemandDataValidationFlags.None);
                            var context = new OnDemandCallbackContext(ref callbackInfo);
                            Int64 requiredFileOffset = dic.GetValue("RequiredFileOffset", (Int64)0);
                            Int64 requiredLength = dic.GetValue("RequiredLength", (Int64)0);
                            context.Offset = requiredFileOffset;
                            requiredLength = this.GetHydrationRequiredCount(context, requiredFileOffset, requiredLength);
                            context.Count = requiredLength;
                            Int32 error = this.ValidateData(context, localPath, requiredFileOffset, requiredLength, flags);
                        }
                        break;
                    // Dehydration request. The acknowledgement copies the connection key,
                    // correlation vector and transfer key from the callback, and its completion
                    // status is whatever NotifyDehydrateOnDemandEntry returns (0 by default). A
                    // failed acknowledgement is only logged.
                    case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_NOTIFY_DEHYDRATE:
                        {
                            OnDemandDehydrateFlags flags = dic.GetValue("Flags", OnDemandDehydrateFlags.None);
                            OnDemandDehydrationReason reason = dic.GetValue("Reason", OnDemandDehydrationReason.None);
                            var context = new OnDemandCallbackContext(ref callbackInfo);
                            SB_PLACEHOLDER_EXECUTE ph = new SB_PLACEHOLDER_EXECUTE();
                            ph.cbSize = Marshal.SizeOf(ph);
                            ph.ConnectionKey = callbackInfo.ConnectionKey;
                            ph.CorrelationVector = callbackInfo.CorrelationVector;
                            ph.TransferKey = callbackInfo.TransferKey;
                            ph.Type = SB_OPERATION_TYPE.SB_OPERATION_TYPE_ACK_DEHYDRATE;
                            phParameters.SetValue("Flags", (Int32)0);
                            ph.Parameters = phParameters;
                            Int32 error = this.NotifyDehydrateOnDemandEntry(context, localPath, flags, reason);
                            ph.CompletionStatus = error;
                            Int32 hr = Default.ExecuteOnDemandAction(ref ph, false);
                            if ((hr != 0))
                            {
                                var ex = new Win32Exception(hr);
                                this.Log(TraceLevel.Error, "Error trying to acknowledge (status: " + error.ToHex() + ") dehydrate on-demand path '" + localPath + "': " + ex, "Callback");
                            }
                            else
                            {
                                Log(TraceLevel.Verbose, "Acknowleged dehydrate (status: " + error.ToHex() + ") on-demand path '" + localPath + "'.", "Callback");
                            }
                        }
                        break;
                    // Delete request, acknowledged like dehydration; the status comes from
                    // NotifyDeleteOnDemandEntry.
                    case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_NOTIFY_DELETE:
                        {
                            OnDemandDeleteFlags flags = dic.GetValue("Flags", OnDemandDeleteFlags.None);
                            var context = new OnDemandCallbackContext(ref callbackInfo);
                            SB_PLACEHOLDER_EXECUTE ph = new SB_PLACEHOLDER_EXECUTE();
                            ph.cbSize = Marshal.SizeOf(ph);
                            ph.ConnectionKey = callbackInfo.ConnectionKey;
                            ph.CorrelationVector = callbackInfo.CorrelationVector;
                            ph.TransferKey = callbackInfo.TransferKey;
                            ph.Type = SB_OPERATION_TYPE.SB_OPERATION_TYPE_ACK_DELETE;
                            phParameters.SetValue("Flags", (Int32)0);
                            ph.Parameters = phParameters;
                            Int32 error = this.NotifyDeleteOnDemandEntry(context, localPath, flags);
                            ph.CompletionStatus = error;
                            Int32 hr = Default.ExecuteOnDemandAction(ref ph, false);
                            if ((hr != 0))
                            {
                                var ex = new Win32Exception(hr);
                                this.Log(TraceLevel.Error, "Error trying to acknowledge (status: " + error.ToHex() + ") delete on-demand path '" + localPath + "': " + ex, "Callback");
                            }
                            else
                            {
                                Log(TraceLevel.Verbose, "Acknowleged (status: " + error.ToHex() + ") delete on-demand path '" + localPath + "'.", "Callback");
                            }
                        }
                        break;
                    // Completion notifications carry no acknowledgement; their flags and context
                    // go to virtual hooks, and the hooks' return values are ignored.
                    case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_NOTIFY_DEHYDRATE_COMPLETION:
                        {
                            OnDemandDehydrateCompletionFlags flags = dic.GetValue("Flags", OnDemandDehydrateCompletionFlags.None);
                            OnDemandDehydrationReason reason = dic.GetValue("Reason", OnDemandDehydrationReason.None);
                            var context = new OnDemandCallbackContext(ref callbackInfo);
                            this.NotifyDehydrateOnDemandEntryCompletion(context, localPath, flags, reason);
                        }
                        break;
                    case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_NOTIFY_DELETE_COMPLETION:
                        {
                            OnDemandDeleteCompletionFlags flags = dic.GetValue("Flags", OnDemandDeleteCompletionFlags.None);
                            var context = new OnDemandCallbackContext(ref callbackInfo);
                            this.NotifyDeleteOnDemandEntryCompletion(context, localPath, flags);
                        }
                        break;
                    case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_NOTIFY_FILE_OPEN_COMPLETION:
                        {
                            OnDemandOpenCompletionFlags flags = dic.GetValue("Flags", OnDemandOpenCompletionFlags.None);
                            var context = new OnDemandCallbackContext(ref callbackInfo);
                            this.NotifyFileOpenCompletion(context, localPath, flags);
                        }
                        break;
                    case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_NOTIFY_FILE_CLOSE_COMPLETION:
                        {
                            OnDemandCloseCompletionFlags flags = dic.GetValue("Flags", OnDemandCloseCompletionFlags.None);
                            var context = new OnDemandCallbackContext(ref callbackInfo);
                            this.NotifyFileCloseCompletion(context, localPath, flags);
                        }
                        break;
                    case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_NOTIFY_RENAME_COMPLETION:
                        {
                            OnDemandRenameCompletionFlags flags = dic.GetValue("Flags", OnDemandRenameCompletionFlags.None);
                            // The source path is passed to the rename-completion hook as read from
                            // the dictionary, without conversion to a relative path.
                            var sourcePath = dic.GetNullifiedValue("SourcePath");
                            var context = new OnDemandCallbackContext(ref callbackInfo);
                            this.NotifyRenameOnDemandEntryCompletion(context, localPath, flags, sourcePath);
                        }
                        break;
                    // Rename request. The target arrives relative to the volume and is converted
                    // to a path relative to DirectoryPath before NotifyRenameOnDemandEntry decides
                    // the acknowledgement status.
                    case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_NOTIFY_RENAME:
                        {
                            var localPathTargetPath = dic.GetNullifiedValue("TargetPath");
                            localPathTargetPath = this.GetRelativePathFromVolumePath(localPathTargetPath);
                            var context = new OnDemandCallbackContext(ref callbackInfo);
                            SB_PLACEHOLDER_EXECUTE ph = new SB_PLACEHOLDER_EXECUTE();
                            ph.cbSize = Marshal.SizeOf(ph);
                            ph.ConnectionKey = callbackInfo.ConnectionKey;
                            ph.CorrelationVector = callbackInfo.CorrelationVector;
                            ph.TransferKey = callbackInfo.TransferKey;
                            ph.Type = SB_OPERATION_TYPE.SB_OPERATION_TYPE_ACK_RENAME;
                            phParameters.SetValue("Flags", (Int32)0);
                            ph.Parameters = phParameters;
                            OnDemandRenameFlags flags = dic.GetValue("Flags", OnDemandRenameFlags.None);
                            Int32 error = this.NotifyRenameOnDemandEntry(context, localPath, localPathTargetPath, flags);
                            ph.CompletionStatus = error;
                            Int32 hr = Default.ExecuteOnDemandAction(ref ph, false);
                            if ((hr != 0))
                            {
                                var ex = new Win32Exception(hr);
                                this.Log(TraceLevel.Error, "Error trying to acknowlege (status: " + error.ToHex() + ") rename on-demand path '" + localPath + "' to '" + localPathTargetPath + "': " + ex, "Callback");
                            }
                            else
                            {
                                Log(TraceLevel.Verbose, "Acknowleged (status: " + error.ToHex() + ") rename on-demand path '" + localPath + "' to '" + localPathTargetPath + "'.", "Callback");
                            }
                        }
                        break;
                    // Cancellation of a fetch. The range is stored on a fresh context before
                    // CancelHydrateData runs. The running fetch is found and cancelled only if
                    // this new context matches, as a dictionary key, the one stored when the fetch
                    // began.
                    case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_CANCEL_FETCH_DATA:
                        {
                            Int64 offset = dic.GetValue("FileOffset", (Int64)0);
                            Int64 length = dic.GetValue("Length", (Int64)0);
                            OnDemandCancelFlags flags = dic.GetValue("Flags", OnDemandCancelFlags.None);
                            var context = new OnDemandCallbackContext(ref callbackInfo);
                            context.Offset = offset;
                            context.Count = length;
                            Int32 error = this.CancelHydrateData(context, localPath, offset, length, flags);
                        }
                        break;
                    // Data request. The context gets the last dehydration reason and time, the
                    // fetch flags and the optional range, so hooks and HydrateDataAsync can use
                    // them.
                    case SB_CALLBACK_TYPE.SB_CALLBACK_TYPE_FETCH_DATA:
                        {
                            Int64 requiredLength = dic.GetValue("RequiredLength", (Int64)0);
                            Int64 requiredFileOffset = dic.GetValue("RequiredFileOffset", (Int64)0);
                            var context = new OnDemandCallbackContext(ref callbackInfo);
                            context.LastDehydrationReason = dic.GetValue("LastDehydrationReason", OnDemandDehydrationReason.None);
                            context.LastDehydrationTime = (DateTime)dic.GetValue("LastDehydrationTime", (Int64)0).ToFileTime().ToDateTime();
                            context.FetchDataFlags = dic.GetValue("Flags", OnDemandFetchDataFlags.None);
                            context.OptionalFileOffset = dic.GetValue("OptionalFileOffset", (Int64)0);
                            context.OptionalLength = dic.GetValue("OptionalLength", (Int64)0);
                            // A zero or negative length, or a negative offset, starts no fetch and
                            // sends no transfer.
                            if (requiredLength > 0L && !(requiredFileOffset < 0))
                            {
                                context.Offset = requiredFileOffset;
                                requiredLength = this.GetHydrationRequiredCount(context, requiredFileOffset, requiredLength);
                                context.Count = requiredLength;
                                var source = new CancellationTokenSource();
                                // The cancellation source is stored before the fetch starts, so a
                                // cancel callback arriving during the fetch can find it.
                                _hydratingDatas[context] = source;
                                this.StartFetchDataAction((token) => this.SafeHydrateDataAsStream(context, localPath, requiredFileOffset, requiredLength, token), source);
                            }
                        }
                        break;
                }
            }
            finally
            {
                phParameters.Dispose();
            }
        }

        /// <summary>
        /// Runs the fetch on the calling thread. The returned Task is not awaited, so the async
        /// fetch runs synchronously until its first incomplete await. Derived classes can override
        /// this to schedule fetches elsewhere.
        /// </summary>
        protected virtual void StartFetchDataAction(Func<CancellationToken, Task> action, CancellationTokenSource source)
        {
            if ((action == null))
                throw new ArgumentNullException("action");

            if ((source == null))
                throw new ArgumentNullException("source");
            action.Invoke(source.Token);
        }

        /// <summary>
        /// Rounds up to the next multiple of 4096. Examples: 5000 has remainder 904, so it becomes
        /// 5000 + 3192 = 8192; 8192 stays 8192; 0 stays 0.
        /// </summary>
        private static Int32 AlignUp(Int32 value)
        {
            Int32 alignment = value % _hydrationBufferPageSize;
            if (alignment == 0)
                return value;
            return value + (_hydrationBufferPageSize - alignment);
        }
        /// <summary>
        /// 64-bit overload with the same rounding, used for acknowledged lengths.
        /// </summary>
        private static Int64 AlignUp(Int64 value)
        {
            Int64 alignment = value % _hydrationBufferPageSize;
            if (alignment == 0)
                return value;
            return value + (_hydrationBufferPageSize - alignment);
        }
        /// <summary>
        /// Rounds down to a multiple of 4096, never below 0. Examples: 5000 becomes 4096, 4096
        /// stays 4096, 100 becomes 0.
        /// </summary>
        private static Int64 AlignDown(Int64 value)
        {
            Int64 alignment = value % _hydrationBufferPageSize;
            if (alignment == 0)
                return value;
            return Math.Max(0, value - alignment);
        }
        /// <summary>
        /// Outer wrapper for a fetch whose Task nobody awaits: every exception is logged here so it
        /// does not fault unseen.
        /// </summary>
        private async Task SafeHydrateDataAsStream(OnDemandCallbackContext callbackContext, String relativePath, Int64 requiredFileOffset, Int64 requiredLength, CancellationToken cancellationToken)
        {
            try
            {
                await this.HydrateDataAsStream(callbackContext, relativePath, requiredFileOffset, requiredLength, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log(TraceLevel.Error, "Fatal error trying to hydrate data on-demand path '" + relativePath + "' offset:" + requiredFileOffset.ToString() + " count:" + requiredLength.ToString() + " : " + ex, "SafeHydrateDataAsStream");
            }
        }
        /// <summary>
        /// Sizes the transfer buffer, streams content into a HydrateStream and cleans up. The size
        /// is HydrationChunkSize aligned up, the default when that is zero or less, then capped by
        /// the required length aligned up. Example: required length 10000 gives Min(chunk, 10000) =
        /// 10000, aligned to 12288.
        /// </summary>
        private async Task HydrateDataAsStream(OnDemandCallbackContext callbackContext, String relativePath, Int64 requiredFileOffset, Int64 requiredLength, CancellationToken cancellationToken)
        {
            Int32 bufferSize = AlignUp(Options.HydrationChunkSize);
            if (bufferSize <= 0)
            {
                bufferSize = _hydrationDefaultBufferSize;
            }
            // Lengths at or above Int32.MaxValue - 4096 skip the cap, so Convert.ToInt32 never
            // sees a value out of range.
            if (requiredLength < Int32.MaxValue - _hydrationBufferPageSize)
            {
                bufferSize = Math.Min(bufferSize, Convert.ToInt32(requiredLength));
                bufferSize = AlignUp(bufferSize);
            }
            Int32 errorCode = 0;
            // Disposing the stream pushes any still-buffered bytes, with errors suppressed, even
            // after a failure.
            using (HydrateStream output = new HydrateStream(this, callbackContext, relativePath, requiredFileOffset, requiredLength, bufferSize))
            {
                callbackContext.CancellationToken = cancellationToken;
                try
                {
                    errorCode = await HydrateDataAsync(callbackContext, relativePath, requiredFileOffset, requiredLength, output).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    Log(TraceLevel.Error, "Error trying to hydrate data on-demand path '" + relativePath + "' offset:" + requiredFileOffset.ToString() + " count:" + requiredLength.ToString() + " : " + ex, "HydrateDataAsStream");
                    // An exception whose HResult is 0 is reported as STATUS_UNSUCCESSFUL so the
                    // platform does not see a failure as success.
                    errorCode = (ex.HResult != 0 ? ex.HResult : STATUS_UNSUCCESSFUL);
                }
            }
            if ((errorCode != 0))
            {
                // Any nonzero code fails the outstanding request, and the file is then dehydrated.
                HydrateDataError(callbackContext, relativePath, errorCode);
            }
            CancellationTokenSource tmp;
            // The fetch is removed whatever the result; if CancelHydrateData already removed it,
            // this does nothing.
            _hydratingDatas.TryRemove(callbackContext, out tmp);
            if ((Options.ReportProgressToShell))
            {
                if ((errorCode != 0))
                {
                    ReportErrorToShell(callbackContext);
                }
            }
        }
        /// <summary>
        /// Fails a fetch by sending a data transfer with no buffer and the error as completion
        /// status. Length is the context's Count, or 1 when unset. When that acknowledgement
        /// succeeds, the file is dehydrated, discarding whatever part was transferred.
        /// </summary>
        private void HydrateDataError(OnDemandCallbackContext callbackContext, String relativePath, Int32 errorCode)
        {
            SB_PLACEHOLDER_EXECUTE ph = new SB_PLACEHOLDER_EXECUTE();
            ph.Type = SB_OPERATION_TYPE.SB_OPERATION_TYPE_TRANSFER_DATA;
            ph.cbSize = Marshal.SizeOf(ph);
            ph.ConnectionKey = callbackContext._connectionKey;
            ph.TransferKey = callbackContext._transferKey;
            using (IpcDictionary phParameters = new IpcDictionary())
            {
                phParameters.SetValue("Buffer", IntPtr.Zero);
                phParameters.SetValue("Length", callbackContext.Count.GetValueOrDefault(1));
                ph.Parameters = phParameters;
                ph.CompletionStatus = errorCode;
                Int32 hr = Default.ExecuteOnDemandAction(ref ph, false);
                if ((hr != 0))
                {
                    var ex = new Win32Exception(hr);
                    this.Log(TraceLevel.Error, "Error trying to acknowledge (status: " + errorCode.ToHex() + ") hydrate data on-demand path '" + relativePath + "': " + ex, "HydrateDataError");
                }
                else
                {
                    Log(TraceLevel.Verbose, "Acknowleged (status: " + errorCode.ToHex() + ") hydrate data on-demand path '" + relativePath + "'.", "HydrateDataError");
                    DehydrateOnDemandEntry(relativePath, false);
                }
            }
        }
        /// <summary>
        /// Converts a path relative to the volume into one relative to DirectoryPath. The leading
        /// backslash is stripped first because Path.Combine would otherwise drop _root. Example:
        /// "\Data\a.txt" with root "C:\" becomes "C:\Data\a.txt" and then the relative form. Null
        /// gives null.
        /// </summary>
        private String GetRelativePathFromVolumePath(String fullPath)
        {
            if ((fullPath == null))
                return null;
            if ((fullPath.StartsWith("\\")))
            {
                fullPath = fullPath.Substring(1);
            }
            return this.GetRelativePathFromFullPath(Path.Combine(_root, fullPath));
        }

        /// <summary>
        /// Chooses how many bytes a fetch or validation covers. Example: with ForceFullHydration
        /// off and requiredCount 8192 the result is 8192. With it on, FileSize 100000 and offset
        /// 8192 the result is 91808. A negative requiredCount also yields the rest of the file.
        /// </summary>
        protected virtual Int64 GetHydrationRequiredCount(OnDemandCallbackContext callbackContext, Int64 requiredOffset, Int64 requiredCount)
        {
            if ((callbackContext == null))
                throw new ArgumentNullException("callbackContext");

            if ((requiredOffset < 0L))
                throw new ArgumentOutOfRangeException("requiredOffset");
            var count = (!(Options.ForceFullHydration) && requiredCount >= 0 ? requiredCount : callbackContext.FileSize - requiredOffset);
            Log(TraceLevel.Verbose, "forceFullHydration: " + Options.ForceFullHydration + " fileSize:" + callbackContext.FileSize + " requiredOffset: " + requiredOffset + ", requiredCount: " + requiredCount + " count: " + count, "GetHydrationRequiredCount");
            return count;
        }

        /// <summary>
        /// Sends a provider status for the connection identified by the context's connection key
        /// and returns the IPC server's code.
        /// </summary>
        public virtual Int32 UpdateStatus(OnDemandCallbackContext callbackContext, OnDemandLocalFileSystemStatus status)
        {
            if ((callbackContext == null))
                throw new ArgumentNullException("callbackContext");
            return Default.UpdateOnDemandStatus(callbackContext._connectionKey, status);
        }
        /// <summary>
        /// Reports a sync status code and description for the whole sync root at DirectoryPath. The
        /// device id is optional.
        /// </summary>
        public virtual Int32 ReportSyncStatus(Int32 code, String description, String deviceId = null)
        {
            if ((description == null))
                throw new ArgumentNullException("description");
            SB_SYNC_STATUS syncStatus = new SB_SYNC_STATUS();
            syncStatus.cbSize = Marshal.SizeOf(syncStatus);
            syncStatus.Code = code;
            syncStatus.SyncRootPath = DirectoryPath;
            syncStatus.Description = description;
            syncStatus.DeviceId = deviceId;
            Int32 hr = Default.DoReportSyncStatus(syncStatus);
            return hr;
        }
        #region IProgressSink Members
        /// <summary>
        /// Progress sink for content reads started by HydrateDataAsync. It does nothing when
        /// automatic reporting is on, because HydrateStream then reports on each transfer.
        /// Otherwise it finds the "callbackContext" value that HydrateDataAsync put in the
        /// dictionary passed to NewContext, and forwards progress to the platform and optionally
        /// the shell.
        /// </summary>
        void IProgressSink.Progress(SyncContext context, Int64 total, Int64 completed)
        {
            if ((context == null))
                throw new ArgumentNullException("context");

            if ((total < 0))
                throw new ArgumentOutOfRangeException("total");

            if ((completed < 0L || (completed > total)))
                throw new ArgumentOutOfRangeException("completed");

            if ((Options.IsAutomaticReportingEnabled))
                return;
            OnDemandCallbackContext callbackContext;
            context.InvokerProperties.TryGetValue("callbackContext", out object existingValue);
            callbackContext = existingValue as OnDemandCallbackContext;
            // Progress for a context not started by a fetch carries no callback context and is
            // ignored.
            if ((callbackContext == null))
                return;
            this.ReportProgress(callbackContext, total, completed);
            if ((Options.ReportProgressToShell))
            {
                this.ReportProgressToShell(callbackContext, total, completed);
            }
        }
        #endregion IProgressSink Members
        /// <summary>
        /// Reports provider progress for one transfer, identified by connection and transfer keys,
        /// after checking 0 ≤ completed ≤ total. It returns the IPC server's code.
        /// </summary>
        protected virtual Int32 ReportProgress(OnDemandCallbackContext callbackContext, Int64 total, Int64 completed)
        {
            if ((callbackContext == null))
                throw new ArgumentNullException("callbackContext");

            if ((total < 0))
                throw new ArgumentOutOfRangeException("total");

            if ((completed < 0L || (completed > total)))
                throw new ArgumentOutOfRangeException("completed");
            SB_PLACEHOLDER_PROGRESS ph = new SB_PLACEHOLDER_PROGRESS();
            ph.cbSize = Marshal.SizeOf(ph);
            ph.ConnectionKey = callbackContext._connectionKey;
            ph.TransferKey = callbackContext._transferKey;
            ph.ProviderProgressTotal = total;
            ph.ProviderProgressCompleted = completed;
            Int32 hr = Default.ReportOnDemandProgress(ref ph, false);
            return hr;
        }
        /// <summary>
        /// Marks the shell item's volatile transfer status as having an error and asks the shell to
        /// refresh it. When the property store is read-only but the item is not, it only logs a
        /// warning, yet still sends the refresh. It always returns 0.
        /// </summary>
        protected virtual Int32 ReportErrorToShell(OnDemandCallbackContext callbackContext)
        {
            if ((callbackContext == null))
                throw new ArgumentNullException("callbackContext");

            var item = callback.ShellBoost.Core.WindowsShell.Item.FromParsingName(IOUtilities.DenormalizePath(callbackContext.FullPath), null, throwOnError: false);
            if ((item != null))
            {
                IDictionary<PropertyKey, Object> props = item.GetPropertiesAsDictionary(GETPROPERTYSTOREFLAGS.GPS_READWRITE | GETPROPERTYSTOREFLAGS.GPS_VOLATILEPROPERTIESONLY, throwOnError: false);
                if ((props != null))
                {
                    if ((props.IsReadOnly))
                    {
                        if ((!item.IsReadOnly))
                        {
                            Log(TraceLevel.Warning, "Cannot report error to shell. You might want to set OnDemandLocalFileSystemOptions's ReportProgressToShell to false.", "ReportErrorToShell");
                        }
                    }
                    else
                    {
                        props[callback.ShellBoost.Core.WindowsPropertySystem.System.SyncTransferStatus] = callback.ShellBoost.Core.WindowsShell.SYNC_TRANSFER_STATUS.STS_HASERROR;
                    }
                    // Sent with throwOnError true, so a failing notification throws from here.
                    NotifyShell(SHCNE.SHCNE_UPDATEITEM, callbackContext.FullPath, true, false);
                }
            }
            return 0;
        }
        /// <summary>
        /// Instance form of the static method below, with this file system used for logging and
        /// notification.
        /// </summary>
        protected virtual Int32 ReportProgressToShell(OnDemandCallbackContext callbackContext, Int64 total, Int64 completed)
        {
            if ((callbackContext == null))
                throw new ArgumentNullException("callbackContext");
            return ReportProgressToShell(this, callbackContext.FullPath, total, completed, true);
        }

        /// <summary>
        /// Reports the progress to shell.
        /// </summary>
        /// <param name="fileSystem">The file system used for logging and notification. May be null.</param>
        /// <param name="fullPath">The full path.</param>
        /// <param name="total">The total.</param>
        /// <param name="completed">The completed.</param>
        /// <param name="notifyShell">if set to <c>true</c> [notify shell].</param>
        /// <returns>Int32.</returns>
        /// <exception cref="System.ArgumentNullException">fullPath</exception>
        /// <exception cref="System.ArgumentException">fullPath is not rooted.</exception>
        /// <exception cref="ArgumentOutOfRangeException">total</exception>
        /// <exception cref="ArgumentOutOfRangeException">completed</exception>
        public static Int32 ReportProgressToShell(OnDemandLocalFileSystem fileSystem, String fullPath, Int64 total, Int64 completed, Boolean notifyShell = true)
        {
            if ((fullPath == null))
                throw new ArgumentNullException("fullPath");

            if (!(Path.IsPathRooted(fullPath)))
                throw new ArgumentException(null, "fullPath");

            if ((total < 0))
                throw new ArgumentOutOfRangeException("total");

            if ((completed < 0L || (completed > total)))
                throw new ArgumentOutOfRangeException("completed");
            var item = callback.ShellBoost.Core.WindowsShell.Item.FromParsingName(IOUtilities.DenormalizePath(fullPath), null, throwOnError: false);
            if ((item != null))
            {
                IDictionary<PropertyKey, Object> props = item.GetPropertiesAsDictionary(GETPROPERTYSTOREFLAGS.GPS_READWRITE | GETPROPERTYSTOREFLAGS.GPS_VOLATILEPROPERTIESONLY, throwOnError: false);
                if ((props != null))
                {
                    if ((props.IsReadOnly))
                    {
                        if ((!(item.IsReadOnly)))
                        {
                            if ((fileSystem == null)) { } else fileSystem.Log(TraceLevel.Warning, "Cannot report progress " + total + " / " + completed + " to shell. You might want to set OnDemandLocalFileSystemOptions's ReportProgressToShell to false.", "ReportProgressToShell");
                        }
                    }
                    else
                    {
                        // Whole percent, truncated. Examples: 2500 of 10000 gives 25, 1 of 3 gives
                        // 33, and a total of 0 gives 0.
                        UInt32 ratio = (UInt32)(total != 0L ? 100L * completed / total : 0);
                        System.ComponentModel.IEditableObject editable = props as System.ComponentModel.IEditableObject;
                        // When the store supports IEditableObject, both properties are written
                        // inside one BeginEdit/EndEdit pair; otherwise they are set one by one.
                        if ((editable != null))
                        {
                            editable.BeginEdit();
                            props[callback.ShellBoost.Core.WindowsPropertySystem.System.StorageProviderTransferProgress] = new UInt32[] { ratio, 100u };
                            // Status is transferring while completed < total and 0 once complete,
                            // which clears the indicator.
                            props[callback.ShellBoost.Core.WindowsPropertySystem.System.SyncTransferStatus] = (uint)(completed < total ? callback.ShellBoost.Core.WindowsShell.SYNC_TRANSFER_STATUS.STS_TRANSFERRING : 0);
                            editable.EndEdit();
                        }
                        else
                        {
                            props[callback.ShellBoost.Core.WindowsPropertySystem.System.StorageProviderTransferProgress] = new UInt32[] { ratio, 100u };
                            props[callback.ShellBoost.Core.WindowsPropertySystem.System.SyncTransferStatus] = (uint)(completed < total ? callback.ShellBoost.Core.WindowsShell.SYNC_TRANSFER_STATUS.STS_TRANSFERRING : 0);
                        }
                    }
                    if ((notifyShell))
                    {
                        // The file system's own NotifyShell is used only when one is given and its
                        // NotifyShell option is on; otherwise the shell is notified directly with
                        // the denormalized path.
                        if ((fileSystem != null && fileSystem.Options.NotifyShell))
                        {
                            fileSystem.NotifyShell(SHCNE.SHCNE_UPDATEITEM, fullPath, true, false);
                        }
                        else
                        {
                            ShellUtilities.ChangeNotify(SHCNE.SHCNE_UPDATEITEM, SHCNF.SHCNF_PATHW, IOUtilities.DenormalizePath(fullPath));
                        }
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// Acknowledges a range with the given status. The offset is aligned down and the length
        /// separately aligned up, both to 4096. Example: offset 5000 and count 1000 become offset
        /// 4096 and length 4096. It returns the IPC server's code, and a failure is only logged.
        /// </summary>
        protected virtual Int32 AcknowledgeData(OnDemandCallbackContext callbackContext, String relativePath, Int64 offset, Int64 count, Int32 errorCode, OnDemandAcknowledgeDataFlags flags = OnDemandAcknowledgeDataFlags.None)
        {
            if ((callbackContext == null))
                throw new ArgumentNullException("callbackContext");

            if ((offset < 0L))
                throw new ArgumentOutOfRangeException("offset");

            if ((count < 0L))
                throw new ArgumentOutOfRangeException("count");
            SB_PLACEHOLDER_EXECUTE ph = new SB_PLACEHOLDER_EXECUTE();
            ph.cbSize = Marshal.SizeOf(ph);
            ph.ConnectionKey = callbackContext._connectionKey;
            ph.TransferKey = callbackContext._transferKey;
            ph.Type = SB_OPERATION_TYPE.SB_OPERATION_TYPE_ACK_DATA;
            using (IpcDictionary phParameters = new IpcDictionary())
            {
                phParameters["Flags"] = (Int32)flags;
                Int64 offsetAligned = AlignDown(offset);
                phParameters["Offset"] = offsetAligned;
                Int64 countAligned = AlignUp(count);
                phParameters["Length"] = countAligned;
                ph.Parameters = phParameters;
                ph.CompletionStatus = errorCode;
                Int32 hr = Default.ExecuteOnDemandAction(ref ph, false);
                if ((hr != 0))
                {
                    var ex = new Win32Exception(hr);
                    this.Log(TraceLevel.Error, "Error trying to validate data (status: " + errorCode.ToHex() + ") on-demand path '" + relativePath + "' offset " + offset + " (" + offsetAligned + ") count " + count + " (" + countAligned + "): " + ex, "AcknowledgeData");
                }
                else
                {
                    Log(TraceLevel.Verbose, "Acknowleged validate data (status: " + errorCode.ToHex() + ") on-demand path '" + relativePath + "' offset " + offset + " (" + offsetAligned + ") count " + count + " (" + countAligned + ").", "AcknowledgeData");
                }
                return hr;
            }
        }
        /// <summary>
        /// Default validation accepts every requested range with status 0. Derived classes can
        /// check the data before calling AcknowledgeData with their own status.
        /// </summary>
        protected virtual Int32 ValidateData(OnDemandCallbackContext callbackContext, String relativePath, Int64 requiredOffset, Int64 requiredCount, OnDemandDataValidationFlags flags)
        {
            if ((callbackContext == null))
                throw new ArgumentNullException("callbackContext");

            if ((requiredOffset < 0L))
                throw new ArgumentOutOfRangeException("requiredOffset");

            if ((requiredCount < 0L))
                throw new ArgumentOutOfRangeException("requiredCount");
            Log(TraceLevel.Verbose, "Relative path '" + relativePath + "' requiredOffset: " + requiredOffset + " requiredCount: " + requiredCount + " flags: " + flags + ".", "ValidateData");
            return AcknowledgeData(callbackContext, relativePath, requiredOffset, requiredCount, 0);
        }
        /// <summary>
        /// Cancels a running fetch when its context is found in _hydratingDatas, then always fails
        /// the request with STATUS_CANCELLED (which dehydrates the file once acknowledged) and
        /// resets shell progress to 0 of 0 when that reporting is on. Returns 0.
        /// </summary>
        protected virtual Int32 CancelHydrateData(OnDemandCallbackContext callbackContext, String relativePath, Int64 offset, Int64 count, OnDemandCancelFlags flags)
        {
            if ((callbackContext == null))
                throw new ArgumentNullException("callbackContext");

            if ((count < 0L))
                throw new ArgumentOutOfRangeException("count");

            if ((offset < 0L))
                throw new ArgumentOutOfRangeException("offset");
            Log(TraceLevel.Verbose, "Relative path '" + relativePath + "' offset: " + offset + " count: " + count + " flags: " + flags + ".", "CancelHydrateData");
            CancellationTokenSource source;
            if ((_hydratingDatas.TryRemove(callbackContext, out source)))
            {
                source.Cancel();
            }
            HydrateDataError(callbackContext, relativePath, STATUS_CANCELLED);
            if ((Options.ReportProgressToShell))
            {
                this.ReportProgressToShell(callbackContext, 0, 0);
            }
            return 0;
        }
        
        /// <summary>
        /// Produces the requested bytes into output from the first source endpoint that has the
        /// path. A direct-access source is read from its local file; otherwise content is requested
        /// partially when supported, else in full and cut down by RangeStream. It returns 0, or
        /// STATUS_UNSUCCESSFUL when no source exists; exceptions propagate to HydrateDataAsStream.
        /// </summary>
        protected virtual async Task<Int32> HydrateDataAsync(OnDemandCallbackContext callbackContext, String relativePath, Int64 offset, Int64 count, Stream output)
        {
            if ((callbackContext == null))
                throw new ArgumentNullException("callbackContext");
            if ((output == null))
                throw new ArgumentNullException("output");

            if ((count < 0L))
                throw new ArgumentOutOfRangeException("count");

            if ((offset < 0L))
                throw new ArgumentOutOfRangeException("offset");

            Log(TraceLevel.Verbose, "Relative path '" + relativePath + "' size:" + callbackContext.FileSize + " process:" + callbackContext.ProcessImagePath + " offset: " + offset + " count: " + count + ".", "HydrateDataAsync");

            EndPointSynchronizer eps = this.EpSync;
            SyncEntrySource source = eps.GetSources(relativePath).FirstOrDefault();
            if ((source == null))
            {
                Log(TraceLevel.Warning, "Cannot find suitable source for path '" + relativePath + "'.", "HydrateDataAsync");
                return STATUS_UNSUCCESSFUL;
            }
            Log(TraceLevel.Verbose, "Best source for relative path '" + relativePath + "' is [" + source + "].", "HydrateDataAsync");
            
            // The sync context carries the callback context and registers this object as progress
            // sink, which is how IProgressSink.Progress finds the fetch.
            var context = eps.MultiPointSynchronizer.NewContext(this, new Dictionary<String, object>() { { "callbackContext", callbackContext } }, this);
            if (context == null) throw new InvalidOperationException();

            if ((source.Synchronizer.DirectContentAccess != null))
            {
                var change = new StateSyncChange() {FilePath = relativePath };
                var sourcePath = source.Synchronizer.DirectContentAccess.GetSourceDownloadLocalPath(context, change);
                Log(TraceLevel.Verbose, "Open file '" + sourcePath + "'.", "HydrateDataAsync");
                // Opened with FileShare.ReadWrite so a source file open elsewhere for writing can
                // still be read.
                using (FileStream file = new FileStream(sourcePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    if ((offset > 0L))
                    {
                        file.Seek(offset, SeekOrigin.Begin);
                    }
                    // Copies from the seek position into output, limited by count. This branch
                    // does not pass the fetch's cancellation token.
                    await IOUtilities.CopyToAsync(file, output, count).ConfigureAwait(false);
                }
            }
            else
            {
            var options = new SyncGetEntryContentOptions();
            // The fetch's token is attached only to the content-read options used by the two
            // branches below.
            options.CancellationToken = callbackContext.CancellationToken;

            if (source.Synchronizer.FileSystem.HasCapability(SyncFileSystemCapability.GetPartialContent)) {
                Log(TraceLevel.Verbose, "Open entry " + source.Entry.Trace() + " partial (offset: " + offset + " count: " + count + ") content.", "HydrateDataAsync");
                options.Count = count;
                options.Offset = offset;
                await source.Synchronizer.FileSystemRead.GetEntryContentAsync(context, source.Entry, output, options).ConfigureAwait(false);
            }
            else
            {
                Log(TraceLevel.Verbose, "Open entry " + source.Entry.Trace() + " content.", "HydrateDataAsync");
                // RangeStream takes an Int32 count, so larger requests are clamped to
                // Int32.MaxValue.
                Int32 int32Count = (count > Int32.MaxValue ? Int32.MaxValue : Convert.ToInt32(count));
                // Wraps output so the full content stream is written in, but only bytes inside the
                // requested window reach output.
                var buffer = new RangeStream(output, offset, int32Count);
                await source.Synchronizer.FileSystemRead.GetEntryContentAsync(context, source.Entry, buffer, options).ConfigureAwait(false);
            }
            }
            return 0;
        }

        /// <summary>
        /// True when the native layer reports the path, taken relative to DirectoryPath, as a
        /// placeholder.
        /// </summary>
        public Boolean IsOnDemandEntry(String localRelativePath)
        {
            if ((localRelativePath == null))
                throw new ArgumentNullException("localRelativePath");

            if ((Path.IsPathRooted(localRelativePath)))
                throw new ArgumentException(null, "localRelativePath");
            var localFullPath = Path.Combine(DirectoryPath, localRelativePath);
            return Default.IsOnDemandFile(localFullPath);
        }
        /// <summary>
        /// Null when placeholder info cannot be read, for example for a non-placeholder or missing
        /// path; otherwise whether the basic info says in sync.
        /// </summary>
        public Boolean? IsOnDemandEntryInSync(String localRelativePath)
        {
            if ((localRelativePath == null))
                throw new ArgumentNullException("localRelativePath");

            if ((Path.IsPathRooted(localRelativePath)))
                throw new ArgumentException(null, "localRelativePath");
            var localFullPath = Path.Combine(DirectoryPath, localRelativePath);
            OnDemandInfo info;
            Int32 hr = Default.GetOnDemandInfo(localFullPath, SB_PLACEHOLDER_INFO_CLASS.SB_PLACEHOLDER_INFO_BASIC, out info, throwOnError: false);
            if (hr != 0)
                return null;
            return (info.InSyncState == SB_IN_SYNC_STATE.SB_IN_SYNC_STATE_IN_SYNC);
        }
        /// <summary>
        /// Same lookup as IsOnDemandEntryInSync but tests for the explicit not-in-sync state, so
        /// both can be false for other state values.
        /// </summary>
        public Boolean? IsOnDemandEntryNotInSync(String localRelativePath)
        {
            if ((localRelativePath == null))
                throw new ArgumentNullException("localRelativePath");

            if ((Path.IsPathRooted(localRelativePath)))
                throw new ArgumentException(null, "localRelativePath");
            var localFullPath = Path.Combine(DirectoryPath, localRelativePath);
            OnDemandInfo info;
            Int32 hr = Default.GetOnDemandInfo(localFullPath, SB_PLACEHOLDER_INFO_CLASS.SB_PLACEHOLDER_INFO_BASIC, out info, throwOnError: false);
            if (hr != 0)
                return null;
            return (info.InSyncState == SB_IN_SYNC_STATE.SB_IN_SYNC_STATE_NOT_IN_SYNC);
        }
        /// <summary>
        /// Each pin test below returns null when the pin state cannot be read, otherwise whether it
        /// equals one specific state.
        /// </summary>
        public Boolean? IsOnDemandEntryPinned(String localRelativePath)
        {
            var pinState = GetPinState(localRelativePath);
            if (pinState == null)
                return null;
            return (pinState.Value == SB_PIN_STATE.SB_PIN_STATE_PINNED);
        }
        public Boolean? IsOnDemandEntryUnpinned(String localRelativePath)
        {
            var pinState = GetPinState(localRelativePath);
            if (pinState == null)
                return null;
            return (pinState.Value == SB_PIN_STATE.SB_PIN_STATE_UNPINNED);
        }
        public Boolean? IsOnDemandEntryExcluded(String localRelativePath)
        {
            var pinState = GetPinState(localRelativePath);
            if (pinState == null)
                return null;
            return (pinState.Value == SB_PIN_STATE.SB_PIN_STATE_EXCLUDED);
        }
        public Boolean? IsOnDemandEntryUnspecified(String localRelativePath)
        {
            var pinState = GetPinState(localRelativePath);
            if (pinState == null)
                return null;
            return (pinState.Value == SB_PIN_STATE.SB_PIN_STATE_UNSPECIFIED);
        }
        /// <summary>
        /// Reads the basic placeholder info and returns its pin state, or null on any native error.
        /// </summary>
        private SB_PIN_STATE? GetPinState(String localRelativePath)
        {
            if ((localRelativePath == null))
                throw new ArgumentNullException("localRelativePath");

            if ((Path.IsPathRooted(localRelativePath)))
                throw new ArgumentException(null, "localRelativePath");
            var localFullPath = Path.Combine(DirectoryPath, localRelativePath);
            OnDemandInfo info;
            Int32 hr = Default.GetOnDemandInfo(localFullPath, SB_PLACEHOLDER_INFO_CLASS.SB_PLACEHOLDER_INFO_BASIC, out info, throwOnError: false);
            if (hr != 0)
                return null;
            return info.PinState;
        }
        /// <summary>
        /// Pin setters differ only in the state they pass to SetOnDemandEntryPinState.
        /// </summary>
        public virtual Int32 PinOnDemandEntry(String localRelativePath, Boolean throwOnError = true)
        {
            return SetOnDemandEntryPinState(localRelativePath, SB_PIN_STATE.SB_PIN_STATE_PINNED, throwOnError);
        }
        public virtual Int32 UnpinOnDemandEntry(String localRelativePath, Boolean throwOnError = true)
        {
            return SetOnDemandEntryPinState(localRelativePath, SB_PIN_STATE.SB_PIN_STATE_UNPINNED, throwOnError);
        }
        public virtual Int32 ExcludeOnDemandEntry(String localRelativePath, Boolean throwOnError = true)
        {
            return SetOnDemandEntryPinState(localRelativePath, SB_PIN_STATE.SB_PIN_STATE_EXCLUDED, throwOnError);
        }
        public virtual Int32 InheritPinOnDemandEntry(String localRelativePath, Boolean throwOnError = true)
        {
            return SetOnDemandEntryPinState(localRelativePath, SB_PIN_STATE.SB_PIN_STATE_INHERIT, throwOnError);
        }

        public virtual Int32 UnspecifyOnDemandEntry(String localRelativePath, Boolean throwOnError = true)
        {
            return SetOnDemandEntryPinState(localRelativePath, SB_PIN_STATE.SB_PIN_STATE_UNSPECIFIED, throwOnError);
        }
        /// <summary>
        /// Turns a native result into the method's return value. 0 passes through. A sharing
        /// violation is logged, with locking process names when ResolveLockingProcesses is on, and
        /// returns 0, so callers see success. Any other code is logged and thrown as
        /// SynchronizationException SYN0012 when throwOnError is set, otherwise returned.
        /// </summary>
        protected virtual Int32 HandleSharingViolation(Int32 hr, String text, String filePath, Boolean throwOnError = true)
        {
            if ((text == null))
                throw new ArgumentNullException("text");

            if ((filePath == null))
                throw new ArgumentNullException("filePath");
            if ((hr == 0))
                return hr;
            Exception ex = new Win32Exception(hr);
            if ((IOUtilities.IsSharingViolation(ex, true)))
            {
                // Locking processes are looked up through the Restart Manager only when that
                // option is explicitly on.
                String lockingProcesses = (this.EndPointSynchronizer?.MultiPointSynchronizer?.Options?.ResolveLockingProcesses == true ? string.Join(", ", RestartManager.GetLockingProcesses(filePath).Select((p) => p.ProcessName)).Nullify() : null);
                if (lockingProcesses != null)
                {
                    ex = new SynchronizationException("SYN0011: Sharing violation on file path '" + filePath + "'. Locking processes: " + lockingProcesses, ex);
                }
                Log(TraceLevel.Error, text + ": " + ex, "HandleSharingViolation");
                return 0;
            }
            else
            {
                Log(TraceLevel.Error, text + ": " + ex, "HandleSharingViolation");
                if (throwOnError)
                    throw new SynchronizationException("SYN0012: " + text, ex);
                return hr;
            }
        }
        /// <summary>
        /// Changes only the pin state (the flags select just that field), then notifies the shell
        /// on success.
        /// </summary>
        private Int32 SetOnDemandEntryPinState(String localRelativePath, SB_PIN_STATE state, Boolean throwOnError)
        {
            if ((localRelativePath == null))
                throw new ArgumentNullException("localRelativePath");

            if ((Path.IsPathRooted(localRelativePath)))
                throw new ArgumentException(null, "localRelativePath");
            Log(TraceLevel.Verbose, "Setting pin state " + state + " on-demand path '" + localRelativePath + "'.", "SetOnDemandEntryPinState");
            var localFullPath = Path.Combine(DirectoryPath, localRelativePath);
            SB_PLACEHOLDER_STATES transferPlaceholderStates = new SB_PLACEHOLDER_STATES();
            transferPlaceholderStates.cbSize = Marshal.SizeOf(transferPlaceholderStates);
            transferPlaceholderStates.Path = localFullPath;
            transferPlaceholderStates.Flags = SB_PLACEHOLDER_STATE_FLAGS.SB_PLACEHOLDER_STATE_FLAGS_PIN_STATE;
            transferPlaceholderStates.PinState = state;
            Int32 hr = Default.SetOnDemandFileStates(ref transferPlaceholderStates, false);
            if ((hr != 0))
                return HandleSharingViolation(hr, "Error trying to set pin state on-demand path '" + localRelativePath + "'", localFullPath, throwOnError);
            var isDirectory = IOUtilities.PathIsDirectory(localFullPath);
            NotifyShellUpdate(localFullPath, isDirectory);
            Log(TraceLevel.Verbose, "Set pin state on-demand path '" + localRelativePath + "'.", "SetOnDemandEntryPinState");
            return hr;
        }
        public virtual Int32 SetInSyncOnDemandEntry(String localRelativePath, Boolean throwOnError = true)
        {
            return SetOnDemandEntryInSyncState(localRelativePath, SB_IN_SYNC_STATE.SB_IN_SYNC_STATE_IN_SYNC, throwOnError);
        }
        public virtual Int32 SetNotInSyncOnDemandEntry(String localRelativePath, Boolean throwOnError = true)
        {
            return SetOnDemandEntryInSyncState(localRelativePath, SB_IN_SYNC_STATE.SB_IN_SYNC_STATE_NOT_IN_SYNC, throwOnError);
        }
        /// <summary>
        /// Changes only the in-sync state. Whether the path exists and is a directory is read
        /// before the call, both for the error text and to choose the shell event kind.
        /// </summary>
        private Int32 SetOnDemandEntryInSyncState(String localRelativePath, SB_IN_SYNC_STATE state, Boolean throwOnError)
        {
            if ((localRelativePath == null))
                throw new ArgumentNullException("localRelativePath");

            if ((Path.IsPathRooted(localRelativePath)))
                throw new ArgumentException(null, "localRelativePath");
            Log(TraceLevel.Verbose, "Setting in sync state " + state + " on-demand path '" + localRelativePath + "'.", "SetOnDemandEntryInSyncState");
            var localFullPath = Path.Combine(DirectoryPath, localRelativePath);
            SB_PLACEHOLDER_STATES transferPlaceholderStates = new SB_PLACEHOLDER_STATES();
            transferPlaceholderStates.cbSize = Marshal.SizeOf(transferPlaceholderStates);
            transferPlaceholderStates.Path = localFullPath;
            transferPlaceholderStates.Flags = SB_PLACEHOLDER_STATE_FLAGS.SB_PLACEHOLDER_STATE_FLAGS_SYNC_STATE;
            transferPlaceholderStates.InSyncState = state;
            Boolean isDirectory = IOUtilities.PathIsDirectory(localFullPath);
            Boolean exists = IOUtilities.PathExists(localFullPath);
            Int32 hr = Default.SetOnDemandFileStates(ref transferPlaceholderStates, false);
            if ((hr != 0))
                return HandleSharingViolation(hr, "Error trying to set in sync state to on-demand path '" + localRelativePath + "' (exist: " + exists + " dir: " + isDirectory + ")", localFullPath, throwOnError);
            NotifyShellUpdate(localFullPath, isDirectory);
            Log(TraceLevel.Verbose, "Set in sync state '" + state + "' for on-demand path '" + localRelativePath + "'.", "SetOnDemandEntryInSyncState");
            return hr;
        }
        /// <summary>
        /// Looks for a running fetch whose context full path matches, ignoring case, and returns
        /// the first one found. The dictionary is copied with ToArray so fetches finishing
        /// concurrently do not disturb the loop.
        /// </summary>
        public Boolean IsHydrating(String localRelativePath, out OnDemandCallbackContext context)
        {
            if ((localRelativePath == null))
                throw new ArgumentNullException("localRelativePath");

            if ((Path.IsPathRooted(localRelativePath)))
                throw new ArgumentException(null, "localRelativePath");
            var localFullPath = Path.Combine(DirectoryPath, localRelativePath);
            foreach (var kvp in _hydratingDatas.ToArray())
            {
                if (kvp.Key.FullPath.EqualsIgnoreCase(localFullPath))
                {
                    context = kvp.Key;
                    return true;
                }
            }
            context = null;
            return false;
        }
        /// <summary>
        /// Hydrates only the missing tail of a file. Example: Size 100000 with AllocationSize 40960
        /// requests offset 40960 and length 59040. Returns 0 without a native call when the file is
        /// fully allocated or missing, or when the path is a directory. When the entry cannot be
        /// read, the whole file is requested (offset 0, length -1).
        /// </summary>
        public virtual Int32 HydrateOnDemandEntry(String localRelativePath, Boolean throwOnError = true)
        {
            if ((localRelativePath == null))
                throw new ArgumentNullException("localRelativePath");

            if ((Path.IsPathRooted(localRelativePath)))
                throw new ArgumentException(null, "localRelativePath");
            var localFullPath = Path.Combine(DirectoryPath, localRelativePath);
            if (!(FileSystemEntry.FileExistsByPath(localFullPath)))
                return 0;
            SB_PLACEHOLDER_HYDRATE ph = new SB_PLACEHOLDER_HYDRATE();
            ph.cbSize = Marshal.SizeOf(ph);
            ph.Path = localFullPath;
            ph.StartingOffset = 0;
            ph.Length = -1;
            var fileSystemFileSystemEntry = FileSystemEntry.FromPath(localFullPath, throwOnError: false);
            if ((fileSystemFileSystemEntry != null))
            {
                if ((fileSystemFileSystemEntry.AllocationSize >= fileSystemFileSystemEntry.Size))
                {
                    Log(TraceLevel.Verbose, "Hydrating on-demand path '" + localRelativePath + "' size: " + fileSystemFileSystemEntry.Size + " allocationSize: " + fileSystemFileSystemEntry.AllocationSize + " already hydrated.", "HydrateOnDemandEntry");
                    return 0;
                }
                else
                {
                    ph.StartingOffset = fileSystemFileSystemEntry.AllocationSize;
                    ph.Length = fileSystemFileSystemEntry.Size - fileSystemFileSystemEntry.AllocationSize;
                }
            }
            Log(TraceLevel.Verbose, "Hydrating on-demand path '" + localRelativePath + "' offset: " + ph.StartingOffset + " length: " + ph.Length + ".", "HydrateOnDemandEntry");

            // Blocks on the retry wrapper's Task, so the caller's thread waits through any in-use
            // retries.
            Int32 hr = WrapCloudInUseAsync(() => Default.HydrateOnDemand(ref ph, false), true).Result;
            if ((hr != 0))
            {

                // When the error is taken over by a scheduled restart, the code is returned
                // without logging or throwing.
                if ((HandleHydrationError(localRelativePath, hr)))
                    return hr;
                return HandleSharingViolation(hr, "Error trying to hydrate on-demand path '" + localRelativePath + "'", localFullPath, throwOnError);
            }
            else
            {
                NotifyShellUpdate(localFullPath, false);
                Log(TraceLevel.Verbose, "Hydrated on-demand path '" + localRelativePath + "'.", "HydrateOnDemandEntry");
                return hr;
            }
        }

        /// <summary>
        /// For the one error code checked here (its log calls it a hydration timeout), and unless
        /// the restart time is -1, schedules another hydration on the thread pool after Max(0,
        /// time) milliseconds and reports the error as handled. A restart that fails with the same
        /// code schedules yet another.
        /// </summary>
        protected virtual Boolean HandleHydrationError(String localRelativePath, Int32 errorCode)
        {
            if ((errorCode == -2147024470) && (Options.HydrationIOTimeoutRestartTime != -1))
            {
                var time = Math.Max(0, Options.HydrationIOTimeoutRestartTime);
                Task.Run(() =>
                {
                    Log(TraceLevel.Verbose, "Relative path '" + localRelativePath + "' hydration has timed out (" + errorCode.ToHex() + "). Restarting in " + time + " ms.", "HandleHydrationError");
                    Thread.Sleep(time);
                    HydrateOnDemandEntry(localRelativePath, throwOnError: false);
                });
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when this exception or any inner one carries a cloud-file-in-use code. Inner
        /// exceptions are checked first, and a Win32Exception is judged by its native error code
        /// instead of its HResult.
        /// </summary>
        private static Boolean IsCloudInUse(Exception exception)
        {
            if ((exception == null))
                return false;
            if ((IsCloudInUse(exception.InnerException)))
                return true;
            if ((exception is Win32Exception))
                return IsCloudFileInUse(((Win32Exception)exception).NativeErrorCode);
            return IsCloudFileInUse(exception.HResult);
        }

        /// <summary>
        /// Accepts both forms of the in-use error: the plain Win32 code and its HRESULT form.
        /// </summary>
        private static Boolean IsCloudFileInUse(Int32 errorCode)
        {
            const Int32 ERROR_CLOUD_FILE_IN_USE = 391;
            const Int32 STATUS_CLOUD_FILE_IN_USE = -2147024505;
            return ((errorCode == ERROR_CLOUD_FILE_IN_USE) || (errorCode == STATUS_CLOUD_FILE_IN_USE));
        }
        /// <summary>
        /// Runs a native call and retries while it reports the cloud file in use. In deferred mode
        /// it calls once; on an in-use result it starts a background non-deferred retry loop and
        /// returns 0 at once, so the caller sees success. Otherwise it tries up to the retry count,
        /// waiting between tries, and returns the last result.
        /// </summary>
        private async Task<Int32> WrapCloudInUseAsync(Func<Int32> func, Boolean deferredAllowed = true)
        {
            Int32 hr = 0;
            if ((deferredAllowed && this.Options.CloudFileRetriesDeferred))
            {
                hr = func();
                if ((IsCloudFileInUse(hr)))
                {
                    Log(TraceLevel.Verbose, "CloudInUse deferred retry.", "WrapCloudInUseAsync");
                    Task.Run(async () =>
                    {
                        await WrapCloudInUseAsync(func, false).ConfigureAwait(false);
                    });
                    return 0;
                }
                return hr;
            }
            // Both options act as minimums. Example: a retry count of 3 and a wait of 20 give 10
            // tries 50 ms apart; a retry count of 25 is used as is.
            Int32 maxRetryCount = Math.Max(Options.CloudFileInUseRetryCount, 10);
            Int32 wait = Math.Max(Options.CloudFileInUseWaitTime, 50);
            for (Int32 tryCount = 0; (tryCount < maxRetryCount); tryCount++)
            {
                try
                {
                    hr = func();
                    // On the last try an in-use result is no longer retried and is returned.
                    if ((hr != 0 && IsCloudFileInUse(hr) && (tryCount < maxRetryCount - 1)))
                    {
                        Log(TraceLevel.Verbose, "CloudInUse retry: " + tryCount + "/" + maxRetryCount + " wait: " + wait + " ms.", "WrapCloudInUseAsync");
                        await Task.Delay(wait).ConfigureAwait(false);
                        continue;
                    }
                    return hr;
                }
                catch (AggregateException aex)
                {
                    if (tryCount < maxRetryCount - 1)
                    {
                        // Every inner exception must be an in-use error, and each one adds its own
                        // wait before the next try; any other inner exception rethrows the whole
                        // aggregate.
                        foreach (Exception inner in aex.InnerExceptions)
                        {
                            if (!IsCloudInUse(inner))
                            {
                                throw;
                            }
                            Log(TraceLevel.Verbose, "CloudInUse retry: " + tryCount + "/" + maxRetryCount + " wait: " + wait + " ms error: " + inner + "'.", "WrapCloudInUseAsync");
                            await Task.Delay(wait).ConfigureAwait(false);
                        }
                    }
                    else
                    {
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    // Other exceptions are retried only when they are in-use errors and tries
                    // remain.
                    if ((!(IsCloudInUse(ex)) || tryCount >= maxRetryCount - 1))
                    {
                        throw;
                    }
                    Log(TraceLevel.Verbose, "CloudInUse retry: " + tryCount + "/" + maxRetryCount + " wait: " + wait + " ms error: " + ex + "'.", "WrapCloudInUseAsync");
                    await Task.Delay(wait).ConfigureAwait(false);
                }
            }
            return hr;
        }

        /// <summary>
        /// Dehydrates the whole file (offset 0, length -1) through the in-use retry wrapper.
        /// Missing paths and directories return 0 without a native call. Success is followed by a
        /// shell refresh.
        /// </summary>
        public virtual Int32 DehydrateOnDemandEntry(String localRelativePath, Boolean throwOnError = true)
        {
            if ((localRelativePath == null))
                throw new ArgumentNullException("localRelativePath");

            if ((Path.IsPathRooted(localRelativePath)))
                throw new ArgumentException(null, "localRelativePath");
            var localFullPath = Path.Combine(DirectoryPath, localRelativePath);
            if (!(FileSystemEntry.FileExistsByPath(localFullPath)))
                return 0;
            Log(TraceLevel.Verbose, "Dehydrating on-demand path '" + localRelativePath + "'.", "DehydrateOnDemandEntry");
            SB_PLACEHOLDER_DEHYDRATE ph = new SB_PLACEHOLDER_DEHYDRATE();
            ph.cbSize = Marshal.SizeOf(ph);
            ph.Path = localFullPath;
            ph.StartingOffset = 0;
            ph.Length = -1;
            Int32 hr = WrapCloudInUseAsync((() => Default.DehydrateOnDemand(ref ph, false)), true).Result;
            if ((hr != 0))
                return HandleSharingViolation(hr, "Error trying to dehydrate on-demand path '" + localRelativePath + "'", localFullPath, throwOnError);
            NotifyShellUpdate(localFullPath, false);
            Log(TraceLevel.Verbose, "Dehydrated on-demand path '" + localRelativePath + "'.", "DehydrateOnDemandEntry");
            return hr;
        }
        /// <summary>
        /// Turns a placeholder back into an ordinary file or folder. There is no existence check,
        /// so a missing path reaches the native call and its error handling.
        /// </summary>
        public virtual Int32 RemoveAsOnDemandEntry(String localRelativePath, Boolean throwOnError = true)
        {
            if ((localRelativePath == null))
                throw new ArgumentNullException("localRelativePath");

            if ((Path.IsPathRooted(localRelativePath)))
                throw new ArgumentException(null, "localRelativePath");
            Log(TraceLevel.Verbose, "Removing on-demand path '" + localRelativePath + "'.", "RemoveAsOnDemandEntry");
            var localFullPath = Path.Combine(DirectoryPath, localRelativePath);
            SB_PLACEHOLDER_REVERT ph = new SB_PLACEHOLDER_REVERT();
            ph.cbSize = Marshal.SizeOf(ph);
            ph.Path = localFullPath;
            Int32 hr = Default.RevertOnDemand(ref ph, false);
            if ((hr != 0))
                return HandleSharingViolation(hr, "Error trying to remove on-demand path '" + localRelativePath + "'", localFullPath, throwOnError);
            var isDirectory = IOUtilities.PathIsDirectory(localFullPath);
            NotifyShellUpdate(localFullPath, isDirectory);
            Log(TraceLevel.Verbose, "Removed on-demand path '" + localRelativePath + "'.", "RemoveAsOnDemandEntry");
            return hr;
        }
        /// <summary>
        /// Creates a placeholder named after the last path segment in its parent directory, using
        /// the entry's attributes, times and size. Change and last-access times copy the last write
        /// time. A file where a directory should be, or the reverse, is logged and returns or
        /// throws the error code given below.
        /// </summary>
        protected virtual Int32 CreateOnDemandEntry(String localRelativePath, StateSyncEntry entry, Boolean throwOnError = true)
        {
            if ((localRelativePath == null))
                throw new ArgumentNullException("localRelativePath");

            if ((Path.IsPathRooted(localRelativePath)))
                throw new ArgumentException(null, "localRelativePath");

            if ((entry == null))
                throw new ArgumentNullException("entry");
            Log(TraceLevel.Verbose, "Creating on-demand path '" + localRelativePath + "'.", "CreateOnDemandEntry");
            SB_PLACEHOLDER ph = new SB_PLACEHOLDER();
            ph.cbSize = Marshal.SizeOf(ph);
            var localFullPath = Path.Combine(DirectoryPath, localRelativePath);
            ph.BasePath = Path.GetDirectoryName(localFullPath);
            ph.RelativeName = Path.GetFileName(localFullPath);
            ph.Attributes = ToAttributes(entry.Attributes);
            // Files and Folders should be set here according to the provided times
            if ((Options.ConvertInvalidFileTimes))
            {
                // ToPositiveFileTime is used only when ConvertInvalidFileTimes is set; otherwise
                // ToFileTime is used.
                ph.CreationTime = entry.CreationTime.ToPositiveFileTime();
                ph.LastWriteTime = entry.LastWriteTime.ToPositiveFileTime();
            }
            else
            {
                ph.CreationTime = entry.CreationTime.ToFileTime();
                ph.LastWriteTime = entry.LastWriteTime.ToFileTime();
            }
            ph.ChangeTime = ph.LastWriteTime;
            ph.LastAccessTime = ph.LastWriteTime;
            var path = Path.Combine(DirectoryPath, localRelativePath);
            if ((entry.IsDirectory))
            {
                // A file already at a directory's path is not replaced.
                if ((IOUtilities.FileExists(path)))
                {
                    Log(TraceLevel.Error, "A file exists at '" + path + "' instead of a directory.", "CreateOnDemandEntry");
                    if ((throwOnError))
                        throw new IOException("A file already exists at '" + path + "'. Cannot create a directory there.", -2147024713);
                    return -2147024713;
                }
                var directoryInfo = new DirectoryInfo(path);
                if ((!(directoryInfo.Exists)))
                {
                    Log(TraceLevel.Verbose, "Creating directory '" + path + "'.", "CreateOnDemandEntry");
                    // The directory is created with DirectoryCreateNoEvents and then refreshed so
                    // the time setters below apply to it.
                    DirectoryCreateNoEvents(path, true);
                    directoryInfo.Refresh();
                }
                directoryInfo.CreationTime = entry.CreationTime.LocalDateTime;
                directoryInfo.LastWriteTimeUtc = entry.LastWriteTime.LocalDateTime;
                directoryInfo.LastAccessTime = DateTime.Now;
                if ((this.CreateMarkInSync(localRelativePath, entry)))
                {
                    ph.ConfigurationFlags |= SB_CREATE_FLAGS.SB_CREATE_FLAG_STOP_ON_ERROR;
                }
                ph.Attributes |= FileAttributes.Directory;
            }
            else
            {
                // A directory already at a file's path is not replaced.
                if ((IOUtilities.DirectoryExists(path)))
                {
                    Log(TraceLevel.Error, "A directory exists at '" + path + "' instead of a file.", "CreateOnDemandEntry");
                    if ((throwOnError))
                        throw new IOException("A directory already exists at '" + path + "'. Cannot create a file there.", -2147024713);
                    return -2147024713;
                }
                ph.Size = entry.Size;
                if ((this.CreateMarkInSync(localRelativePath, entry)))
                {
                    ph.CreateFlags |= SB_PLACEHOLDER_CREATE_FLAGS.SB_PLACEHOLDER_CREATE_FLAG_MARK_IN_SYNC;
                }
                // The identity depends only on the relative path, so the same path always yields
                // the same identity bytes.
                ph.Identity = this.GetIdentity(localRelativePath);
                ph.IdentityLength = ph.Identity.Length;
                ph.Attributes &= ~(FileAttributes.Directory);
            }
            // Failures go through HandleSharingViolation, so a sharing violation returns 0 and no
            // shell notification is sent.
            Int32 hr = Default.CreateOnDemandFile(ref ph, false);
            if ((hr != 0))
                return HandleSharingViolation(hr, "Error trying to create on-demand path '" + path + "'", path, throwOnError);
            NotifyShellCreate(path, entry.IsDirectory);
            Log(TraceLevel.Verbose, "Created on-demand path '" + path + "'.", "CreateOnDemandEntry");
            return hr;
        }
        /// <summary>
        /// Converts an existing file or folder in place. A missing path returns 0. The mark-in-sync
        /// flag follows ConvertMarkInSync, and only files get an identity.
        /// </summary>
        protected virtual Int32 ConvertToOnDemandEntry(String localRelativePath, Boolean throwOnError = true)
        {
            if ((localRelativePath == null))
                throw new ArgumentNullException("localRelativePath");

            if ((Path.IsPathRooted(localRelativePath)))
                throw new ArgumentException(null, "localRelativePath");
            Log(TraceLevel.Verbose, "Converting on-demand path '" + localRelativePath + "'.", "ConvertToOnDemandEntry");
            var localFullPath = Path.Combine(DirectoryPath, localRelativePath);
            if (!(IOUtilities.DirectoryExists(localFullPath)) && !(IOUtilities.FileExists(localFullPath)))
                return 0;
            SB_PLACEHOLDER_CONVERT ph = new SB_PLACEHOLDER_CONVERT();
            ph.cbSize = Marshal.SizeOf(ph);
            if ((this.ConvertMarkInSync(localRelativePath)))
            {
                ph.Flags = SB_CONVERT_FLAGS.SB_CONVERT_FLAG_MARK_IN_SYNC;
            }
            ph.Path = localFullPath;
            Boolean isDirectory = IOUtilities.PathIsDirectory(localFullPath);
            if (!(isDirectory))
            {
                ph.Identity = this.GetIdentity(localRelativePath);
                ph.IdentityLength = ph.Identity.Length;
            }
            Int32 hr = Default.ConvertToOnDemandFile(ref ph, false);
            if ((hr != 0))
                return HandleSharingViolation(hr, "Error trying to convert on-demand path '" + localRelativePath + "'", localFullPath, throwOnError);
            // The directory test is repeated after conversion to choose the shell event kind.
            NotifyShellUpdate(localFullPath, IOUtilities.DirectoryExists(localFullPath));
            Log(TraceLevel.Verbose, "Converted on-demand path '" + localFullPath + "'.", "ConvertToOnDemandEntry");
            return hr;
        }
        /// <summary>
        /// Identity blob: the relative path string hashed by ComputeGuidHash into a GUID, given as
        /// its 16 bytes.
        /// </summary>
        protected virtual Byte[] GetIdentity(String localRelativePath)
        {
            if ((localRelativePath == null))
                throw new ArgumentNullException("localRelativePath");

            if ((Path.IsPathRooted(localRelativePath)))
                throw new ArgumentException(null, "localRelativePath");
            var key = localRelativePath;
            return key.ComputeGuidHash().ToByteArray();
        }
        /// <summary>
        /// Pushes the entry's metadata onto an existing placeholder. Attributes are combined with
        /// the current ones, never cleared. For files, the placeholder is dehydrated when it is
        /// marked in sync now or already was, and its in-sync state is cleared when not being
        /// marked. Example: a file not marked now but currently in sync gets the dehydrate and
        /// clear-in-sync flags.
        /// </summary>
        protected virtual Int32 UpdateOnDemandEntry(String localRelativePath, StateSyncEntry entry, Boolean throwOnError = true)
        {
            if ((localRelativePath == null))
                throw new ArgumentNullException("localRelativePath");

            if ((entry == null))
                throw new ArgumentNullException("entry");

            if ((Path.IsPathRooted(localRelativePath)))
                throw new ArgumentException(null, "localRelativePath");
            var localFullPath = Path.Combine(DirectoryPath, localRelativePath);
            FileAttributes fileAttributes = FileSystemEntry.GetAttributesByPath(localFullPath);
            // Attributes of 0 mean the path was not found. The error is FileNotFoundException when
            // throwing, otherwise the not-found HRESULT.
            if ((fileAttributes == (FileAttributes)0))
            {
                Log(TraceLevel.Verbose, "Updated on-demand entry. Local full path '" + localRelativePath + "' was not found.", "UpdateOnDemandEntry");
                if ((throwOnError))
                    throw new FileNotFoundException();
                return unchecked((Int32)0x80070002);
            }
            Boolean isDirectory = fileAttributes.HasFlag(FileAttributes.Directory);
            Boolean dehydrateFix = false;
            // An entry of size 0 over a non-empty local file on kernel 10.0.17134 or later gets
            // the metadata passthrough flag added below.
            if (!(isDirectory) && (entry.Size == 0) && new FileInfo(localFullPath).Length != 0)
            {
                if ((WindowsUtilities.KernelVersion >= new Version(10, 0, 17134)))
                {
                    dehydrateFix = true;
                }
            }
            SB_PLACEHOLDER_UPDATE ph = new SB_PLACEHOLDER_UPDATE();
            ph.cbSize = Marshal.SizeOf(ph);
            ph.Path = localFullPath;
            ph.Attributes = fileAttributes | ToAttributes(entry.Attributes);
            // Files and Folders should be set here according to the provided times
            if ((Options.ConvertInvalidFileTimes))
            {
                ph.CreationTime = entry.CreationTime.ToPositiveFileTime();
                ph.LastWriteTime = entry.LastWriteTime.ToPositiveFileTime();
            }
            else
            {
                ph.CreationTime = entry.CreationTime.ToFileTime();
                ph.LastWriteTime = entry.LastWriteTime.ToFileTime();
            }
            ph.ChangeTime = ph.LastWriteTime;
            // Last access becomes the current time, unlike CreateOnDemandEntry, which reuses the
            // last write time.
            ph.LastAccessTime = DateTime.Now.ToFileTime();
            if ((this.UpdateMarkInSync(localRelativePath, entry)))
            {
                ph.Flags = SB_UPDATE_FLAGS.SB_UPDATE_FLAG_MARK_IN_SYNC;
            }
            if (dehydrateFix)
            {
                ph.Flags |= SB_UPDATE_FLAGS.SB_UPDATE_FLAG_PASSTHROUGH_FS_METADATA;
            }
            if ((!(isDirectory)))
            {
                ph.Size = entry.Size;
                ph.Identity = this.GetIdentity(localRelativePath);
                ph.IdentityLength = ph.Identity.Length;
                var markedState = ph.Flags.HasFlag(SB_UPDATE_FLAGS.SB_UPDATE_FLAG_MARK_IN_SYNC);
                if ((!(markedState)))
                {
                    // When not marking now, the current in-sync state decides dehydration:
                    // placeholder info first, then the state flags.
                    var isInSync = this.IsOnDemandEntryInSync(localRelativePath);
                    markedState = (isInSync == true);
                    if (!(markedState))
                        markedState = IpcServer.Default.GetOnDemandFileState(localFullPath).HasFlag(SB_PLACEHOLDER_STATE.SB_PLACEHOLDER_STATE_IN_SYNC);
                }
                if ((markedState))
                {
                    ph.Flags |= SB_UPDATE_FLAGS.SB_UPDATE_FLAG_DEHYDRATE;
                }
                // Files not marked in sync by this update have their in-sync state cleared
                // explicitly.
                if ((!(ph.Flags.HasFlag(SB_UPDATE_FLAGS.SB_UPDATE_FLAG_MARK_IN_SYNC))))
                {
                    ph.Flags |= SB_UPDATE_FLAGS.SB_UPDATE_FLAG_CLEAR_IN_SYNC;
                }
            }
            Int32 hr = Default.UpdateOnDemandFile(ref ph, false);
            if ((hr != 0))
                return HandleSharingViolation(hr, "Error trying to update on-demand path '" + localRelativePath + "'", localFullPath, throwOnError);
            NotifyShellUpdate(localFullPath, isDirectory);
            Log(TraceLevel.Verbose, "Updated on-demand path '" + localRelativePath + "' clear in-sync: " + ph.Flags.HasFlag(SB_UPDATE_FLAGS.SB_UPDATE_FLAG_CLEAR_IN_SYNC) + " marked in-sync: " + ph.Flags.HasFlag(SB_UPDATE_FLAGS.SB_UPDATE_FLAG_MARK_IN_SYNC) + " dehydrated: " + ph.Flags.HasFlag(SB_UPDATE_FLAGS.SB_UPDATE_FLAG_DEHYDRATE) + ".", "UpdateOnDemandEntry");
            return hr;
        }

        /// <summary>
        /// Hooks for dehydrate, delete and rename requests. Their result becomes the completion
        /// status of the acknowledgement Callback sends, so a nonzero value is reported to the
        /// platform as failure. The defaults return 0.
        /// </summary>
        public virtual Int32 NotifyDeleteOnDemandEntry(OnDemandCallbackContext callbackContext, String localRelativePath, OnDemandDeleteFlags flags)
        {
            return 0;
        }
        public virtual Int32 NotifyDehydrateOnDemandEntry(OnDemandCallbackContext callbackContext, String localRelativePath, OnDemandDehydrateFlags flags, OnDemandDehydrationReason reason)
        {
            return 0;
        }
        public virtual Int32 NotifyRenameOnDemandEntry(OnDemandCallbackContext callbackContext, String localRelativePath, String localRelativeTargetPath, OnDemandRenameFlags flags)
        {
            return 0;
        }
        /// <summary>
        /// Completion hooks. Callback ignores their return values, and the defaults do nothing.
        /// </summary>
        protected virtual Int32 NotifyDehydrateOnDemandEntryCompletion(OnDemandCallbackContext callbackContext, String localRelativePath, OnDemandDehydrateCompletionFlags flags, OnDemandDehydrationReason reason)
        {
            return 0;
        }
        protected virtual Int32 NotifyFileOpenCompletion(OnDemandCallbackContext callbackContext, String localRelativePath, OnDemandOpenCompletionFlags flags)
        {
            return 0;
        }
        protected virtual Int32 NotifyFileCloseCompletion(OnDemandCallbackContext callbackContext, String localRelativePath, OnDemandCloseCompletionFlags flags)
        {
            return 0;
        }
        protected virtual Int32 NotifyDeleteOnDemandEntryCompletion(OnDemandCallbackContext callbackContext, String localRelativePath, OnDemandDeleteCompletionFlags flags)
        {
            return 0;
        }
        protected virtual Int32 NotifyRenameOnDemandEntryCompletion(OnDemandCallbackContext callbackContext, String localRelativePath, OnDemandRenameCompletionFlags flags, String sourcePath)
        {
            return 0;
        }

        
        /// <summary>
        /// Platform version built once from the revision, build and integration numbers returned by
        /// the IPC server.
        /// </summary>
        private static readonly Lazy<Version> _platformInfo = new Lazy<Version>(() =>
        {
            SB_PLATFORM_INFO platformInfo;
            Default.GetOnDemandPlatformInfo(out platformInfo);
            return new Version(platformInfo.RevisionNumber, platformInfo.BuildNumber, platformInfo.IntegrationNumber);
        }, true);

        public static Version PlaformInfo
        {
            get
            {
                return _platformInfo.Value;
            }
        }

        public static void EnsureRegistered(String rootPath, OnDemandLocalFileSystemRegistration registration)
        {
            if ((rootPath == null))
                throw new ArgumentNullException("rootPath");

            if (!(Path.IsPathRooted(rootPath)))
                throw new ArgumentException(null, "rootPath");
            
            if ((registration == null))
                throw new ArgumentNullException("registration");
            CheckSupported(true);
            IOUtilities.DirectoryCreate(rootPath, true);
            SB_PLACEHOLDER_ROOT rootRegistration = new SB_PLACEHOLDER_ROOT();
            rootRegistration.BasePath = rootPath;
            rootRegistration.cbSize = Marshal.SizeOf(rootRegistration);
            rootRegistration.Name = registration.FinalProviderName;
            rootRegistration.Flags = SB_REGISTER_FLAGS.SB_REGISTER_FLAG_MARK_IN_SYNC_ON_ROOT;
            rootRegistration.Version = registration.ProviderVersion;
            if ((String.IsNullOrWhiteSpace(rootRegistration.Version)))
            {
                rootRegistration.Version = "1.0.0.0";
            }
            rootRegistration.HardLink = (SB_HARDLINK_POLICY)registration.HardLinkPolicy;
            rootRegistration.InSync = (SB_INSYNC_POLICY)registration.InSyncPolicy;
            OnDemandHydrationPolicyModifier hydrationPolicy = registration.HydrationPolicyModifier;
            // Before kernel 10.0.17134 the auto-dehydration modifier is removed from the hydration
            // policy.
            if ((WindowsUtilities.KernelVersion < new Version(10, 0, 17134)))
            {
                hydrationPolicy &= ~OnDemandHydrationPolicyModifier.AutoDehydrationAllowed;
            }
            rootRegistration.Hydration.Primary = (SB_HYDRATION_POLICY_PRIMARY)((UInt16)registration.HydrationPolicy);
            rootRegistration.Hydration.Modifier = (SB_HYDRATION_POLICY_MODIFIER)((UInt16)hydrationPolicy);
            // This check runs after the directory has been created, so a rejected policy leaves
            // the directory behind.
            if ((registration.PopulationPolicy != OnDemandPopulationPolicy.AlwaysFull))
                throw new ShellBoostException("SHB0053: ShellBoost currently only support the AlwaysFull population policy.");
            rootRegistration.Population.Primary = (SB_POPULATION_POLICY_PRIMARY)((UInt16)registration.PopulationPolicy);
            rootRegistration.Population.Modifier = SB_POPULATION_POLICY_MODIFIER.SB_POPULATION_POLICY_MODIFIER_NONE;
            if ((registration.ComputeEnableFolderIndexing(rootRegistration.BasePath)))
            {
                rootRegistration.RegisterFlags |= SB_PLACEHOLDER_ROOT_REGISTER_FLAGS.SB_PLACEHOLDER_ROOT_REGISTER_FLAGS_ADD_TO_INDEX;
            }
            else
            {
                // Writes back to the registration object, so callers see EnableFolderIndexing as
                // false whenever indexing was not requested.
                registration.EnableFolderIndexing = false;
            }
            if ((registration.Force))
            {
                rootRegistration.RegisterFlags |= SB_PLACEHOLDER_ROOT_REGISTER_FLAGS.SB_PLACEHOLDER_ROOT_REGISTER_FLAGS_FORCE;
            }
            Int32 hr = Default.RegisterOnDemandRoot(ref rootRegistration, false);
            if ((hr != 0))
            {
                // The indexing-specific message applies only when indexing was requested;
                // otherwise the same code goes to the general HRESULT conversion.
                if ((registration.EnableFolderIndexing) && (hr == unchecked((Int32)0x80070422)))
                    throw new ShellBoostException("SHB0051: The Windows Search service must be started if EnableFolderIndexing is set to true.", new Win32Exception(hr));
                if ((hr == unchecked((Int32)0x80070057)))
                    throw new ShellBoostException("SHB0052: Please check the path ('" + rootRegistration.BasePath + "'), path permissions, or try another path.", new Win32Exception(hr));
                Marshal.ThrowExceptionForHR(hr);
            }
            if ((registration.RegisterForShell))
            {
                OnDemandLocalFileSystem.EnsureRegisteredForShell(rootPath, registration);
            }
        }
        /// <summary>
        /// Writes the Explorer sync-root key under HKLM, which needs write access to that hive. It
        /// sets display name, protection mode, thumbnail provider, icon, capability flags and the
        /// user sync-root path, then calls the optional RegisterFunc with the open key. Values for
        /// unused options are deleted so an earlier registration does not linger.
        /// </summary>
        public static void EnsureRegisteredForShell(String rootPath, OnDemandLocalFileSystemRegistration registration)
        {
            if ((rootPath == null))
                throw new ArgumentNullException("rootPath");

            if (!(Path.IsPathRooted(rootPath)))
                throw new ArgumentException(null, "rootPath");

            if ((registration == null))
                throw new ArgumentNullException("registration");
            CheckSupported(true);
            var providerName = registration.FinalProviderName;
            using (var key = WindowsUtilities.EnsureSubKey(Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\SyncRootManager\" + providerName))
            {
                String displayName = registration.ProviderDisplayName;
                // Display name fallback: ProviderDisplayName, then ProviderName, then the IPC
                // server's DisplayName.
                if ((String.IsNullOrWhiteSpace(displayName)))
                {
                    displayName = registration.ProviderName;
                    if ((String.IsNullOrWhiteSpace(displayName)))
                    {
                        displayName = IpcServer.Default.DisplayName;
                    }
                }
                key.SetValue("DisplayNameResource", displayName);
                if (registration.ProtectionMode == OnDemandProtectionMode.Personal)
                {
                    key.SetValue("ProtectionMode", "Personal");
                }
                else
                {
                    key.DeleteValue("ProtectionMode", false);
                }
                if (registration.ThumbnailProviderClsid != Guid.Empty)
                {
                    // The thumbnail provider CLSID is written in braced, upper-case form.
                    key.SetValue("ThumbnailProvider", registration.ThumbnailProviderClsid.ToString("B").ToUpperInvariant());
                }
                else
                {
                    key.DeleteValue("ThumbnailProvider", false);
                }
                var iconResource = registration.ProviderIconResource;
                if ((String.IsNullOrWhiteSpace(iconResource)))
                {
                    // With no icon resource given, the current process's executable is used with a
                    // fixed resource index.
                    iconResource =  Process.GetCurrentProcess().MainModule.FileName + ",-32512";
                }
                key.SetValue("IconResource", iconResource);
                STORAGE_PROVIDER_INFO_FLAGS flags = STORAGE_PROVIDER_INFO_FLAGS.SPIF_NONE;
                if ((registration.AllowItemAvailability))
                {
                    flags |= STORAGE_PROVIDER_INFO_FLAGS.SPIF_ALLOW_ITEM_AVAILABILITY;
                }
                if ((registration.AllowPartialFile))
                {
                    flags |= STORAGE_PROVIDER_INFO_FLAGS.SPIF_ALLOW_PARTIAL_FILE;
                }
                if ((registration.AllowSyncPause))
                {
                    flags |= STORAGE_PROVIDER_INFO_FLAGS.SPIF_ALLOW_SYNC_PAUSE;
                }
                if ((registration.AllowSyncRefresh))
                {
                    flags |= STORAGE_PROVIDER_INFO_FLAGS.SPIF_ALLOW_SYNC_REFRESH;
                }
                if ((registration.AllowSyncStatus))
                {
                    flags |= STORAGE_PROVIDER_INFO_FLAGS.SPIF_ALLOW_SYNC_STATUS;
                }
                if ((registration.HideContextMenu))
                {
                    flags |= STORAGE_PROVIDER_INFO_FLAGS.SPIF_HIDE_CONTEXT_MENU;
                }
                if ((registration.HideShare))
                {
                    flags |= STORAGE_PROVIDER_INFO_FLAGS.SPIF_HIDE_SHARE;
                }
                if ((registration.ShowAsGroup))
                {
                    flags |= STORAGE_PROVIDER_INFO_FLAGS.SPIF_SHOW_AS_GROUP;
                }
                key.SetValue("Flags", (Int32)flags);
                using (var userSyncRootsInfoKey = WindowsUtilities.EnsureSubKey(key, "UserSyncRoots"))
                {
                    var userSyncRootsInfoKeyPath = "Path";
                    // The "Path" value is always removed first. The root is then written either
                    // under "Path" or under the user SID when UseUserSidForPathRegistration is set
                    // and a SID is given.
                    userSyncRootsInfoKey.DeleteValue(userSyncRootsInfoKeyPath, false);
                    if ((registration.UseUserSidForPathRegistration && (registration.UserSid != null)))
                    {
                        userSyncRootsInfoKeyPath = registration.UserSid;
                    }
                    userSyncRootsInfoKey.SetValue(userSyncRootsInfoKeyPath, rootPath);
                }
                registration.RegisterFunc?.Invoke(rootPath, registration, key);
            }
        }

        /// <summary>
        /// Unregisters the sync root. A not-found result is ignored and other errors throw only
        /// with throwOnError. The Explorer key is deleted only after a successful unregister, with
        /// deletion errors suppressed when not throwing.
        /// </summary>
        public static void Unregister(String rootPath, OnDemandLocalFileSystemRegistration registration, Boolean throwOnError = true)
        {
            if ((rootPath == null))
                throw new ArgumentNullException("rootPath");

            if ((registration == null))
                throw new ArgumentNullException("registration");
            CheckSupported(true);
            Int32 hr = IpcServer.Default.UnregisterOnDemandRoot(rootPath, false);
            if (hr != 0)
            {
                if (!((hr == unchecked((Int32)0x80070002))) && throwOnError)
                    throw new Win32Exception(hr);
            }
            else
            {
                String textKey = registration.FinalProviderName;
                // The key name is FinalProviderName with each backslash replaced by a dot; for
                // example "A\B" becomes "A.B".
                textKey = textKey.Replace("\\", ".");
                if ((throwOnError))
                {
                    DeleteRegistrationKey();
                }
                else
                {
                    try
                    {
                        DeleteRegistrationKey();
                    }
                    catch
                    {
                    }
                }

                void DeleteRegistrationKey()
                {
                    // With false as the second argument, DeleteSubKeyTree does not throw when the
                    // key is missing.
                    Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\SyncRootManager\" + textKey, false);
                }
            }
        }

        /// <summary>
        /// Returns platform support, throwing SHB0024 when unsupported and throwIfNotSupported is
        /// set. A 32-bit process on a 64-bit OS always throws SHB0029, whatever the argument.
        /// </summary>
        public static Boolean CheckSupported(Boolean throwIfNotSupported = true)
        {
            Boolean supported = OnDemandLocalFileSystem.IsSupported;
            if ((!(supported) && (throwIfNotSupported)))
                throw new ShellBoostException("SHB0024: The current operating system does not support Files On-Demand technology. You need Windows 10, version 1709 or higher.");

            if ((Environment.Is64BitOperatingSystem && (!(Environment.Is64BitProcess))))
                throw new ShellBoostException("SHB0029: The current operating system is a 64-bit one and the current process (" + Process.GetCurrentProcess().ProcessName + ") is not. The On-Demand synchronizer must be running in the same bitness as the operating system.");
            return supported;
        }

        /// <summary>
        /// Write-only stream that collects content in an unmanaged buffer of BufferSize bytes and
        /// sends it as data transfers. Each full buffer, and whatever remains at Flush or Dispose,
        /// goes out at FileOffset, which then advances. Writes beyond Length, the required length,
        /// are rejected.
        /// </summary>
        private class HydrateStream : Stream
        {
            /// <summary>
            /// Start of the fetched range, kept so progress can report start + Position bytes as
            /// completed.
            /// </summary>
            private readonly Int64 _requiredFileOffset;
            private long _position;

            public HydrateStream(OnDemandLocalFileSystem fileSystem, OnDemandCallbackContext context, String localRelativePath, long requiredFileOffset, long requiredLength, Int32 bufferSize)
            {
                this.FileSystem = fileSystem;
                this.Context = context;
                this.LocalRelativePath = localRelativePath;
                this.BufferSize = bufferSize;
                this.FileOffset = requiredFileOffset;
                this._requiredFileOffset = requiredFileOffset;
                this.Length = requiredLength;
                // Unmanaged buffer owned by this stream, freed in Dispose.
                this.Base = Marshal.AllocHGlobal(this.BufferSize);
            }

            public OnDemandLocalFileSystem FileSystem { get; }
            public String LocalRelativePath { get; }

            public OnDemandCallbackContext Context { get; }

            public int BufferSize { get; }

            /// <summary>
            /// File offset where the next transfer will land; it advances only after a transfer
            /// succeeds.
            /// </summary>
            public Int64 FileOffset { get; private set; }
            public IntPtr Base { get; private set; }

            /// <summary>
            /// Number of bytes currently buffered and not yet sent.
            /// </summary>
            public Int32 Offset { get; private set; }
            public override long Length { get; }

            public override bool CanRead
            {
                get
                {
                    return false;
                }
            }

            public override bool CanSeek
            {
                get
                {
                    return false;
                }
            }

            public override bool CanWrite
            {
                get
                {
                    return true;
                }
            }

            public override long Position
            {
                get
                {
                    return this._position;
                }

                set
                {
                    throw new NotSupportedException();
                }
            }
            /// <summary>
            /// Sends one part of the buffer as a transfer at FileOffset and returns the native
            /// code. With automatic reporting on, progress is reported first against the whole file
            /// size. Example: a fetch at offset 8192 with 4096 bytes written reports 12288
            /// completed.
            /// </summary>
            private Int32 UpdateFileSystemChunk(int offset, int length)
            {
                {
                    if ((FileSystem.Options.IsAutomaticReportingEnabled))
                    {
                        FileSystem.ReportProgress(Context, Context.FileSize, _requiredFileOffset + Position);
                        if ((FileSystem.Options.ReportProgressToShell))
                        {
                            FileSystem.ReportProgressToShell(Context, Context.FileSize, _requiredFileOffset + Position);
                        }
                    }
                }

                SB_PLACEHOLDER_EXECUTE ph = new SB_PLACEHOLDER_EXECUTE();
                ph.Type = SB_OPERATION_TYPE.SB_OPERATION_TYPE_TRANSFER_DATA;
                ph.cbSize = Marshal.SizeOf(ph);
                ph.ConnectionKey = Context._connectionKey;
                ph.TransferKey = Context._transferKey;
                using (IpcDictionary phParameters = new IpcDictionary())
                {
                    phParameters.SetValue("Offset", FileOffset);
                    phParameters.SetValue("Flags", (Int32)0);
                    phParameters.SetValue("Buffer", Base + offset);
                    phParameters.SetValue("Length", length);
                    ph.Parameters = phParameters;
                    ph.CompletionStatus = (Int32)0;
                    Int32 hr = Default.ExecuteOnDemandAction(ref ph, false);
                    if ((hr != 0))
                    {
                        var ex = new Win32Exception(hr);
                        this.FileSystem.Log(TraceLevel.Error, "Error trying to acknowledge (offset: " + this.FileOffset + " length: " + length + ") hydrate data on-demand path '" + this.LocalRelativePath + "': " + ex, "UpdateFileSystemChunk");
                    }
                    else
                    {
                        FileSystem.Log(TraceLevel.Verbose, "Acknowleged (offset: " + this.FileOffset + " length: " + length + ") hydrate data on-demand path '" + this.LocalRelativePath + "'.", "UpdateFileSystemChunk");
                    }
                    return hr;
                }
            }

            /// <summary>
            /// Sends the buffered bytes and resets the fill level. The first pass sends all Offset
            /// bytes in one transfer and the next pass finds nothing left, so each flush makes at
            /// most one transfer. On failure it throws or returns, leaving Offset unchanged.
            /// </summary>
            private void UpdateFileSystem(Boolean throwOnError)
            {
                Int32 chunkOffset = 0;
                while (true)
                {
                    Int32 chunkLength = this.Offset - chunkOffset;
                    if ((chunkLength == 0))
                    {
                        break;
                    }

                    Int32 error = UpdateFileSystemChunk(chunkOffset, chunkLength);
                    if ((error != 0))
                    {
                        if ((throwOnError))
                            Marshal.ThrowExceptionForHR(error);
                        return;
                    }
                    chunkOffset += chunkLength;
                    FileOffset += chunkLength;
                }
                this.Offset = 0;
            }

            /// <summary>
            /// Flush throws on a failed transfer; Dispose does not.
            /// </summary>
            public override void Flush()
            {
                UpdateFileSystem(true);
            }
            /// <summary>
            /// The remaining bytes are sent before the buffer is freed; when disposing is false,
            /// neither happens.
            /// </summary>
            protected override void Dispose(Boolean disposing)
            {
                if ((disposing))
                {
                    UpdateFileSystem(false);
                    if ((Base != IntPtr.Zero))
                    {
                        Marshal.FreeHGlobal(Base);
                    }
                }
                base.Dispose(disposing);
            }

            /// <summary>
            /// Copies into the buffer and flushes when it fills. Example: BufferSize 8192, Offset
            /// 6000 and a 5000-byte write copy 2192 bytes, flush 8192, then the recursive call
            /// buffers the other 2808. A write that fills the buffer exactly flushes at once.
            /// </summary>
            public override void Write(Byte[] buffer, Int32 offset, Int32 count)
            {
                if ((buffer == null))
                    throw new ArgumentNullException("buffer");

                if ((offset < 0 || (offset > buffer.Length)))
                    throw new ArgumentOutOfRangeException("offset", "Offset:" + offset + " Buffer Length:" + buffer.Length);

                // Position counts every byte accepted, so the total of all writes cannot exceed
                // the required length.
                if ((count < 0 || (this.Position + count > this.Length)))
                    throw new ArgumentOutOfRangeException("count", "Count:" + count + " Position:" + Position + " Length:" + Length);
                if (count == 0)
                    return;
                if (count + Offset > BufferSize)
                {
                    int tempCount = this.BufferSize - this.Offset;
                    Marshal.Copy(buffer, offset, Base + Offset, tempCount);
                    this._position += tempCount;
                    this.Offset += tempCount;
                    this.Flush();
                    Write(buffer, offset + tempCount, count - tempCount);
                }
                else
                {
                    Marshal.Copy(buffer, offset, Base + Offset, count);
                    this._position += count;
                    this.Offset += count;
                    if ((this.Offset == this.BufferSize))
                    {
                        this.Flush();
                    }
                }
            }

            public override void SetLength(Int64 value)
            {
                throw new NotSupportedException();
            }

            public override int Read(Byte[] buffer, Int32 offset, Int32 count)
            {
                throw new NotSupportedException();
            }

            public override long Seek(Int64 offset, SeekOrigin origin)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Write-only filter for sources that can only return full content. Every byte written
        /// advances the position, but only bytes whose position falls in [offset, offset + count)
        /// go to the wrapped stream.
        /// </summary>
        private class RangeStream : Stream
        {
            private readonly Stream _output;
            private readonly Int64 _offset;
            private readonly Int32 _count;
            private long _position;

            public RangeStream(Stream output, long offset, int count)
            {
                this._output = output;
                this._offset = offset;
                this._count = count;
            }

            public override bool CanRead
            {
                get
                {
                    return false;
                }
            }

            public override bool CanSeek
            {
                get
                {
                    return false;
                }
            }

            public override bool CanWrite
            {
                get
                {
                    return true;
                }
            }

            public override long Length
            {
                get
                {
                    throw new NotSupportedException();
                }
            }

            public override long Position
            {
                get
                {
                    return this._position;
                }

                set
                {
                    throw new NotSupportedException();
                }
            }

            public override void SetLength(Int64 value)
            {
                throw new NotSupportedException();
            }

            public override int Read(Byte[] buffer, Int32 offset, Int32 count)
            {
                throw new NotSupportedException();
            }

            public override long Seek(Int64 offset, SeekOrigin origin)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Flush is passed on to the wrapped stream.
            /// </summary>
            public override void Flush()
            {
                this._output.Flush();
            }

            /// <summary>
            /// Example with offset 100 and count 50: 80 bytes written at position 0 are skipped.
            /// The next 40 bytes at position 80 forward bytes 20 to 39 (file bytes 100 to 119). The
            /// next 40 at position 120 forward 30 bytes. Later writes starting past 150 are
            /// skipped.
            /// </summary>
            public override void Write(Byte[] buffer, Int32 offset, Int32 count)
            {
                if ((this._position + count <= _offset))
                {
                    this._position += count;
                    return;
                }
                if (_position > _offset + _count)
                {
                    this._position += count;
                    return;
                }
                Int32 localOffset;
                Int32 localCount;
                if (this._position < this._offset)
                {
                    localOffset = (int)(this._offset - this._position);
                    // The window starts inside this write: it skips the bytes before the offset
                    // and forwards at most what this write holds past it, capped at the window
                    // size.
                    localCount = (int)Math.Min(this._count, this._position + count - _offset);
                }
                else
                {
                    localOffset = 0;
                    // The write starts inside the window: it forwards from its first byte, up to
                    // what is left of the window.
                    localCount = (int)Math.Min(this._count, this._offset + this._count - _position);
                }
                Int32 toCopy = Math.Min(count - localOffset, localCount);
                if ((toCopy > 0))
                {
                    this._output.Write(buffer, offset + localOffset, toCopy);
                }
                // The position advances by the whole write, forwarded or not, so later writes stay
                // aligned with file offsets.
                this._position += count;
            }
        }

        /// <summary>
        /// Write-only stream into a fixed unmanaged region. Current moves forward with each write,
        /// Position is Current minus Base, and writes past Length are rejected.
        /// </summary>
        private sealed class IntPtrStream : Stream
        {
            public IntPtrStream(IntPtr ptr, long length)
            {
                this.Base = ptr;
                this.Current = ptr;
                this.Length = length;
            }

            public IntPtr Base { get; }

            public IntPtr Current { get; private set; }
            public override long Length { get; }
            public override bool CanRead
            {
                get
                {
                    return false;
                }
            }

            public override bool CanSeek
            {
                get
                {
                    return false;
                }
            }

            public override bool CanWrite
            {
                get
                {
                    return true;
                }
            }

            public override long Position
            {
                get
                {
                    return (this.Current.ToInt64() - this.Base.ToInt64());
                }
                set
                {
                    throw new NotSupportedException();
                }
            }

            /// <summary>
            /// Writes go straight to memory, so there is nothing to flush.
            /// </summary>
            public override void Flush()
            {
            }

            public override void Write(Byte[] buffer, Int32 offset, Int32 count)
            {
                if ((buffer == null))
                    throw new ArgumentNullException("buffer");

                if ((offset < 0 || (offset > buffer.Length)))
                    throw new ArgumentOutOfRangeException("offset");

                if ((count < 0 || (Position + count > Length)))
                    throw new ArgumentOutOfRangeException("count");
                if (count == 0)
                    return;
                Marshal.Copy(buffer, offset, Current, count);
                this.Current += count;
            }

            public override void SetLength(Int64 value)
            {
                throw new NotSupportedException();
            }

            public override int Read(Byte[] buffer, Int32 offset, Int32 count)
            {
                throw new NotSupportedException();
            }

            public override long Seek(Int64 offset, SeekOrigin origin)
            {
                throw new NotSupportedException();
            }
        }
    }
}
