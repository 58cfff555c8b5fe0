using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Diagnostics;
using System.ComponentModel;

namespace callback.ShellBoost.Core.Utilities {
    /// <summary>
    /// Implements a local file system watcher similar to <see cref="FileSystemWatcher"/> 
    /// that synthesizes change events for moving,
    /// folder creation (of folders and their contents), etc.
    /// </summary>
    /// <remarks>
    /// This .NET wrapper for Kernel32's <c>ReadDirectoryChangesExW</c>
    /// can tell whether <see cref="WatcherChangeTypes.Created"/> changes refers to files
    /// or directories and also distinguishes deleted changes between files and directories.
    /// 
    /// The logic, to emit synthesized "move" changes, is combining <see cref="WatcherChangeTypes.Deleted"/>
    /// changes and <see cref="WatcherChangeTypes.Created"/> changes keeping track of their <see cref="LocalFileSystemWatcherEventArgs.Id"/>.
    /// Whenever <see cref="WatcherChangeTypes.Deleted"/> is immediately followed
    /// by a <see cref="WatcherChangeTypes.Created"/> with same <see cref="LocalFileSystemWatcherEventArgs.Id"/>,
    /// a summary <see cref="WatcherChangeTypes.Renamed"/> change is emitted whether it is actually renamed on the
    /// same folder or moved to a different folder.
    /// 
    /// Additionally, relative paths may be enabled using <see cref="SetRelativePaths"/>.
    /// </remarks>
    public class LocalFileSystemWatcher : IDisposable {
        /// <summary>
        /// Native code keeps calling this delegate for as long as any handle is bound to it. A
        /// static readonly field keeps it reachable for the whole process, so the garbage collector
        /// can never collect it while a completion is still pending.
        /// </summary>
        private static readonly OVERLAPPED_COMPLETION_ROUTINE _completionRoutine = new OVERLAPPED_COMPLETION_ROUTINE(CompletionRoutine);

        /// <summary>
        /// Also the lower bound: the BufferSize setter rejects anything smaller than this.
        /// </summary>
        public const int DefaultBufferSize = 65536;
        /// <summary>
        /// SynthetizeCircularBufferSize never goes below this value; a smaller request is raised to
        /// 10.
        /// </summary>
        private const int _minSynthetizeCircularBufferSize = 10;
        /// <summary>
        /// Delay after the last buffered event before SendPreviewedEvents flushes the buffer.
        /// </summary>
        private const int _defaultSynthetizeTimerDueTime = 100; // value in ms
        /// <summary>
        /// Largest gap, measured between EventTime values, at which a Deleted and a later Created
        /// with the same Id are still merged into one Renamed.
        /// </summary>
        private const int _defaultSynthetizeMaximumtime = 200;  // value in ms

        /// <summary>
        /// To sync values of member fields. In most cases directly accessing fields should be fine, but
        /// where using local values can cause issues that's where we use this object for synchronization.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static object _syncObject;
        /// <summary>
        /// Allocated in the constructor and freed only in Dispose. Its IntPtr travels in
        /// OVERLAPPED.Offset so the static CompletionRoutine can find the instance that issued the
        /// read.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private GCHandle _thisHandle;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IntPtr _directoryHandle;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IntPtr _buffer;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IntPtr _overlapped;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _bufferSize;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private NotifyFilters _notifyFilter;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _includeSubdirectories;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _disposedValue;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Timer _synthetizeTimer;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CircularCollection<SyntheticLocalFileSystemWatcherEventArgs> _synthetizeCircularBuffer;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _synthetizeCircularBufferSize = _minSynthetizeCircularBufferSize;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _synthetizeTimerDuetime = _defaultSynthetizeTimerDueTime;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _synthetizeMaximumTime = _defaultSynthetizeMaximumtime;

        /// <summary>
        /// The values must match the action codes the OS writes into each entry. Any other code
        /// falls into the default branch of ProcessNotification and is dropped.
        /// </summary>
        private enum FILE_ACTION : int {
            FILE_ACTION_ADDED = 0x00000001,
            FILE_ACTION_REMOVED = 0x00000002,
            FILE_ACTION_MODIFIED = 0x00000003,
            FILE_ACTION_RENAMED_OLD_NAME = 0x00000004,
            FILE_ACTION_RENAMED_NEW_NAME = 0x00000005,
        }
        private delegate void OVERLAPPED_COMPLETION_ROUTINE(int dwErrorCode, uint dwNumberOfBytesTransfered, ref OVERLAPPED lpOverlapped);
        private enum READ_DIRECTORY_NOTIFY_INFORMATION_CLASS : int {
            ReadDirectoryNotifyInformation = 1,
            ReadDirectoryNotifyExtendedInformation = 2,
        }

        private const int FILE_LIST_DIRECTORY = 0x00000001; // It doesn't work properly without FILE_LIST_DIRECTORY.
        private const int FILE_SHARE_READ = 0x00000001;
        private const int FILE_SHARE_WRITE = 0x00000002;
        private const int FILE_SHARE_DELETE = 0x00000004;
        private const int OPEN_EXISTING = 3;
        private const int FILE_FLAG_BACKUP_SEMANTICS = 0x02000000;
        private const int FILE_FLAG_OVERLAPPED = 0x40000000;

        /// <summary>
        /// Information about a file
        /// </summary>
        /// <seealso cref="https://msdn.microsoft.com/en-us/library/windows/desktop/hh448382.aspx" />
        [StructLayout(LayoutKind.Sequential)]
        private struct FILE_NOTIFY_EXTENDED_INFORMATION {
            /// <summary>
            /// The offset, in bytes, to the next entry that occurs in the directory listing.
            /// </summary>
            public int NextEntryOffset;
            /// <summary>
            /// Identify what change has occured.
            /// </summary>
            public FILE_ACTION Action;
            /// <summary>
            /// The time the file or directory was created. The time is in system time format.
            /// </summary>
            public long CreationTime;
            /// <summary>
            /// The time the file or directory was last written to. The time is in system time format.
            /// </summary>
            public long LastModificationTime;
            /// <summary>
            /// The time the file or directory metadata was last changed. The time is in system time format.
            /// </summary>
            public long LastChangeTime;
            /// <summary>
            /// The time the file or directory was last accessed. The time is in system time
            /// format.
            /// </summary>
            public long LastAccessTime;
            /// <summary>
            /// The number of bytes allocated.
            /// </summary>
            public ulong AllocatedLength;
            /// <summary>
            /// The number of bytes valid.
            /// </summary>
            public long FileSize;
            /// <summary>
            /// File attributes.
            /// </summary>
            public FileAttributes FileAttributes;
            /// <summary>
            /// Specifies the reparse point tag.
            /// This value is only valid for the following scenarios: The file or directory is a
            /// reparse point and the caller has the FILE_READ_ATTRIBUTES access right.
            /// If a DLL is injected into the process, the monitoring process will think that the files are reparse points.
            /// </summary>
            public uint ReparsePointTag;
            /// <summary>
            /// The file identifier.
            /// The identifier value is maintained after renames and other file system operations.
            /// To determine if two file system objects are identical with no possibility of error due to changing paths,
            /// such as in a security impersonation scenario, the uniform resource locator (URL)
            /// scheme application should compare file IDs instead of paths.
            /// </summary>
            public ulong FileId;
            /// <summary>
            /// The parent file identifier.
            /// </summary>
            public ulong ParentFileId;
            /// <summary>
            /// Counted in bytes, not characters. The name is UTF-16, so "a.txt" gives 10.
            /// </summary>
            public int FileNameLength;
            /// <summary>
            /// Only the first character of a variable-length name is mapped here. The full name is
            /// read from this field's offset, and FileNameLength decides how far to read, because
            /// the name is not null-terminated.
            /// </summary>
            public char FileName;
        }

        /// <summary>
        /// Contains information used in asynchronous (or overlapped) input and output (I/O).
        /// </summary>
        /// <seealso cref="https://msdn.microsoft.com/en-gb/library/system.threading.nativeoverlapped.aspx"/>
        /// <seealso cref="https://msdn.microsoft.com/en-gb/library/windows/desktop/ms684342.aspx"/>
        /// <remarks>
        /// Forked from <see cref="System.Threading.NativeOverlapped"/>.
        /// </remarks>
        [StructLayout(LayoutKind.Sequential)]
        private struct OVERLAPPED {
            /// <summary>
            /// Reserved for operating system use.
            /// </summary>
            public IntPtr InternalLow;
            /// <summary>
            /// Reserved for operating system use.
            /// </summary>
            public IntPtr InternalHigh;
            /// <summary>
            /// A user-provided value that can be used to distinguish one I/O completion from another.
            /// This member is used by the GetQueuedCompletionStatus and PostQueuedCompletionStatus functions.
            /// </summary>
            public long Offset;
            /// <summary>
            /// A handle to the event to be signaled when the operation has been completed.
            /// The application must create this event by calling the CreateEvent function. It can also
            /// specify a handle to a file, named pipe, or communications device.
            /// If the GetOverlappedResult function determines that the I/O operation involving the handle has been completed,
            /// the GetOverlappedResult function resets the handle before returning.
            /// If you specify a zero value for this member, the system uses the handle of the file,
            /// named pipe, or communications device to signal I/O completion.
            /// </summary>
            public IntPtr hEvent;
        }

        /// <summary>
        /// Reads changes to the directory.
        /// </summary>
        /// <param name="hDirectory">A handle to the directory being monitored.</param>
        /// <param name="lpBuffer">A pointer to the buffer that will receive the read results.</param>
        /// <param name="nBufferLength">The size of the buffer pointed by <paramref name="lpBuffer"/>, in bytes.</param>
        /// <param name="bWatchSubtree"><c>true</c> to monitor the directory or subtree.</param>
        /// <param name="dwNotifyFilter">Filter conditions to meet in order to return results.</param>
        /// <param name="lpBytesReturned">Reserved.</param>
        /// <param name="lpOverlapped">A pointer to <see cref="OVERLAPPED"/>.</param>
        /// <param name="lpCompletionRoutine">Completion routine.</param>
        /// <param name="ReadDirectoryNotifyInformationClass">Format of the buffer pointed by <paramref name="lpBuffer"/>.</param>
        /// <returns></returns>
        /// <exception cref="Win32Exception">If function fails.</exception>
        [DllImport("kernel32", SetLastError = true)]
        private extern static bool ReadDirectoryChangesExW(IntPtr hDirectory, IntPtr lpBuffer, int nBufferLength, bool bWatchSubtree, NotifyFilters dwNotifyFilter, out int lpBytesReturned, IntPtr lpOverlapped, OVERLAPPED_COMPLETION_ROUTINE lpCompletionRoutine, READ_DIRECTORY_NOTIFY_INFORMATION_CLASS ReadDirectoryNotifyInformationClass);
        [DllImport("kernel32")]
        private extern static bool BindIoCompletionCallback(IntPtr handle, OVERLAPPED_COMPLETION_ROUTINE function, int flags);
        [DllImport("kernel32")]
        private extern static bool CloseHandle(IntPtr handle);
        [DllImport("kernel32")]
        private extern static bool CancelIoEx(IntPtr handle, IntPtr lpOverlapped);
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr CreateFile(
            [MarshalAs(UnmanagedType.LPTStr)] string lpFileName, // File name / folder name.
            int dwDesiredAccess, // Type of access.
            int dwShareMode, // The sharing mode of an object, which can be read, write, both, or none.
            IntPtr lpSecurityAttributes, // SECURITY_ATTRIBUTES
            int dwCreationDisposition, // How to create.
            int dwFlagsAndAttributes, // File attributes.
            IntPtr hTemplateFile // Handle to file with extended attributes.
        );

        /// <summary>
        /// Gets an object to sync on when modifying the value of fields.
        /// In most cases directly accessing fields should be fine, but
        /// in those cases where using local values can cause issues
        /// that is where this object should also be used for sync purposes.
        /// </summary>
        private static object SyncObject {
            // Lazy creation that tolerates races. If two threads both see null, CompareExchange
            // lets only the first object in, and the field is re-read so that both threads return
            // the same instance. The field is static, so this one lock is shared by every watcher
            // in the process.
            get {
                if (_syncObject == null) {
                    var newObject = new Object();
                    Interlocked.CompareExchange(ref _syncObject, newObject, null);
                }
                return _syncObject;
            }
        }

        #region Constructor
        /// <param name="directoryPath">Directory path being watched. Must be rooted path.</param>
        public LocalFileSystemWatcher(string directoryPath, LocalFileSystemWatcherSynthetizeOptions synthetizeOptions = LocalFileSystemWatcherSynthetizeOptions.All) {
            // A rooted path is required because relative event paths are joined to it with
            // Path.Combine and it is passed directly to CreateFile.
            if(directoryPath == null) throw new ArgumentNullException(nameof(directoryPath));
            if(!Path.IsPathRooted(directoryPath)) throw new ArgumentException(null, nameof(directoryPath));

            // The handle is freed only in Dispose, so a watcher that is never disposed keeps this
            // handle allocated.
            _thisHandle = GCHandle.Alloc(this);

            DirectoryPath = directoryPath;

            // The volume GUID is needed to pair events by Id and to look entries up by Id when a
            // folder's children are enumerated.
            var volumeEntry = FileSystemEntry.FromPath(DirectoryPath, true);
            if(volumeEntry.Volume == null) throw new ArgumentException("Directory path's volume cannot be determined.", nameof(directoryPath));
            VolumeGuid = volumeEntry.Volume.Guid;

            // This goes through the setter. Nothing is open yet, so Restart only runs Stop, which
            // finds every field at zero, and then does not call Start.
            IncludeSubdirectories = true;
            _bufferSize = DefaultBufferSize;
            _notifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Attributes | NotifyFilters.Size | NotifyFilters.LastWrite;

            SynthetizeOptions = synthetizeOptions;
        }
        #endregion // Constructor

        #region Public Properties
        /// <summary>
        /// Gets the directory path being watched. Must be rooted path.
        /// </summary>
        public string DirectoryPath { get; }
        /// <summary>
        /// Gets the GUID of the volume for <see cref="DirectoryPath"/>. Can be used with <see cref="ToGuidId(ulong)"/>.
        /// </summary>
        public string VolumeGuid { get; }

        public LocalFileSystemWatcherSynthetizeOptions SynthetizeOptions { get; }

        /// <summary>
        /// Gets or sets the object used to log debug messages (if any).
        /// </summary>
        public virtual ILogger Logger { get; set; }

        /// <summary>
        /// Changing this value restarts a running watcher, because Start builds the circular buffer
        /// with this size.
        /// </summary>
        public virtual int SynthetizeCircularBufferSize {
            get => _synthetizeCircularBufferSize;
            set {
                if(_synthetizeCircularBufferSize == value) return;
                // A value below 10 is stored as 10. The equality check above compares the raw
                // value, so setting 3 again restarts again.
                Restart(() => _synthetizeCircularBufferSize = Math.Max(value, _minSynthetizeCircularBufferSize));
            }
        }
        public virtual int SynthetizeTimerDuetime {
            get => _synthetizeTimerDuetime;
            set {
                if(_synthetizeTimerDuetime == value) return;
                // The stored value is never below 20 ms. For example, 5 is stored as 20. It is
                // read each time setPreviewEventTimer runs.
                Restart(() => _synthetizeTimerDuetime = Math.Max(value, 20));
            }
        }
        public virtual int SynthetizeMaximumTime {
            get => _synthetizeMaximumTime;
            set {
                if(_synthetizeMaximumTime == value) return;
                // The same 20 ms floor applies. This bounds how far apart a Deleted and a Created
                // can be and still merge into one Renamed.
                Restart(() => _synthetizeMaximumTime = Math.Max(value, 20));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the component is enabled.
        /// </summary>
        public bool IsStarted => _directoryHandle != IntPtr.Zero;
        /// <summary>
        /// Gets or sets a value indicating whether subdirectories within the specified path should be monitored.
        /// Default is <c>true</c>.
        /// </summary>
        public virtual bool IncludeSubdirectories {
            get => _includeSubdirectories;
            set {
                if(_includeSubdirectories == value) return;
                Restart(() => _includeSubdirectories = value);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether every change should give a file's relative path,
        /// when enabled, or full path, when disabled.
        /// </summary>
        public virtual bool SetRelativePaths { get; set; }
        /// <summary>
        /// Gets or sets the type of changes to monitor.
        /// </summary>
        public virtual NotifyFilters NotifyFilter {
            get => _notifyFilter;
            set {
                // Zero is rejected because ReadChanges silently issues no read when the filter is
                // zero.
                if(value == 0) throw new ArgumentOutOfRangeException(nameof(value));
                if(_notifyFilter == value) return;
                Restart(() => _notifyFilter = value);
            }
        }
        /// <summary>
        /// Gets or sets size of internal buffer in bytes.
        /// It must be at least <see cref="DefaultBufferSize"/> bytes.
        /// </summary>
        public virtual int BufferSize {
            get => _bufferSize;
            set {
                // Values are 65536 bytes or more. Any change restarts a running watcher so the new
                // size is allocated.
                if(value < DefaultBufferSize) throw new ArgumentOutOfRangeException(nameof(value));
                if(_bufferSize == value) return;
                Restart(() => _bufferSize = value);
            }
        }
        /// <summary>
        /// Gets the maximum amount of bytes used for the buffer <see cref="BufferSize"/>.
        /// </summary>
        /// <remarks>
        /// Useful for diagnostics purposes, to determine an adequate value for the <see cref="BufferSize"/>
        /// property for each use case.
        /// </remarks>
        public int BufferMaximumUsedSize { get; private set; }
        #endregion // Public Properties

        #region Public Methods
        #region Logging


        /// <summary>
        /// This method is only for defining default parameters.
        /// For actual logging, see <see cref="ILogger.Log(TraceLevel,object,string)"/>.
        /// </summary>
        private void Log(TraceLevel level, object value, [System.Runtime.CompilerServices.CallerMemberName] string methodName = null) {
            Logger?.Log(level, value, methodName);
        }
        #endregion // Logging
        /// <summary>
        /// Converts <paramref name="id"/> to <see cref="FileSystemEntry.Id"/>.
        /// </summary>
        public static Guid ToGuidId(ulong id) {
            // The 8 id bytes, in machine byte order, fill the first half of the Guid and the rest
            // stays zero. For example, id 1 gives 00000001-0000-0000-0000-000000000000.
            byte[] bytes = new byte[16];
            var uint64bytes = BitConverter.GetBytes(id);
            Buffer.BlockCopy(uint64bytes, 0, bytes, 0, uint64bytes.Length);
            return new Guid(bytes);
        }
        /// <summary>
        /// Converts <paramref name="id"/> to <see cref="FileSystemEntry.IdUInt64"/>.
        /// </summary>
        public static ulong ToUInt64Id(Guid id) {
            // Only the first 8 bytes are read. A round trip gives back the original only for a
            // Guid built by ToGuidId.
            return BitConverter.ToUInt64(id.ToByteArray(), 0);
        }
        /// <summary>
        /// The running state is captured before Stop, and the setting is changed while nothing is
        /// open. This means the next Start allocates and binds using the new value. A stopped
        /// watcher stays stopped.
        /// </summary>
        protected virtual void Restart(Action action) {
            if(action == null) throw new ArgumentNullException(nameof(action));
            var wasStarted = _directoryHandle != IntPtr.Zero;
            Stop();
            action();
            if(wasStarted) {
                Start();
            }
        }
        /// <summary>
        /// Begins watching.
        /// </summary>
        public virtual void Start() {
            // Stop releases any previous handle, buffer and OVERLAPPED, so calling Start twice
            // does not leak. Afterwards _directoryHandle is always zero, so the block below always
            // runs.
            Stop();

            // Get a handle to the directory to watch.
            if(_directoryHandle == IntPtr.Zero) {
                _directoryHandle = CreateFile(
                    DirectoryPath, // Directory path.
                    FILE_LIST_DIRECTORY, // The handle must have the FILE_LIST_DIRECTORY access right.
                    FILE_SHARE_READ | FILE_SHARE_WRITE | FILE_SHARE_DELETE, // Allow reading and writing while monitoring.
                    IntPtr.Zero, // If lpSecurityAttributes is NULL, the handle cannot be inherited.
                    OPEN_EXISTING, // The directory must exist.
                    FILE_FLAG_BACKUP_SEMANTICS | FILE_FLAG_OVERLAPPED, // Open the directory for directory listing and asynchronous monitoring.
                    IntPtr.Zero // Must be null when opening an existing file.
                );
                // CreateFile reports failure with INVALID_HANDLE_VALUE (-1), not zero.
                if(_directoryHandle == new IntPtr(-1)) throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            // Adds to I/O completion queue.
            if(!BindIoCompletionCallback(_directoryHandle, _completionRoutine, 0)) {
                // The error is read before Stop, whose own native calls could overwrite it.
                var lastWin32Error = Marshal.GetLastWin32Error();
                Stop();
                throw new Win32Exception(lastWin32Error);
            }

            // The buffer and timer exist only when synthesis is requested. A null buffer makes
            // ProcessNotification build plain event args, which OnPreviewEvent never casts.
            if(SynthetizeOptions != 0) {
                _synthetizeCircularBuffer = new CircularCollection<SyntheticLocalFileSystemWatcherEventArgs>(SynthetizeCircularBufferSize);
                // This constructor leaves the timer disabled until setPreviewEventTimer calls
                // Change.
                _synthetizeTimer = new Timer(s => SendPreviewedEvents());
            }

            // Unmanaged memory is used so the OS can write into it asynchronously without the GC
            // moving it. It is freed in Stop.
            _buffer = Marshal.AllocHGlobal(BufferSize);

            var overlapped = new OVERLAPPED();
            // Store the current instance's handle, in order to be used on the completion routine and know to which instance the call should be assigned.
            overlapped.Offset = GCHandle.ToIntPtr(_thisHandle).ToInt64();

            _overlapped = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(OVERLAPPED)));
            Marshal.StructureToPtr(overlapped, _overlapped, false);

            // The first read throws, after calling Stop, so that a failed Start is visible to the
            // caller. Later re-arms only log.
            ReadChanges(true);
        }
        /// <summary>
        /// Stops watching.
        /// </summary>
        public virtual void Stop() {
            // Each Interlocked.Exchange takes the field and zeroes it in one step, so each
            // resource is released at most once, even if Stop runs on two threads. Pending I/O is
            // cancelled and the handle closed before the OVERLAPPED and buffer that the pending
            // read refers to are freed.
            // The lock waits for a notification being processed to finish before its buffer and
            // OVERLAPPED are released.
            lock(SyncObject) {
                var directoryHandle = Interlocked.Exchange(ref _directoryHandle, IntPtr.Zero);
                if(directoryHandle != IntPtr.Zero) {
                    CancelIoEx(directoryHandle, IntPtr.Zero);
                    CloseHandle(directoryHandle);
                }
                var overlapped = Interlocked.Exchange(ref _overlapped, IntPtr.Zero);
                if(overlapped != IntPtr.Zero) {
                    Marshal.FreeHGlobal(overlapped);
                }
                var buffer = Interlocked.Exchange(ref _buffer, IntPtr.Zero);
                if(buffer != IntPtr.Zero) {
                    Marshal.FreeHGlobal(buffer);
                }
            }

            // Buffered events are dropped without being raised. The timer is kept, and its next
            // flush finds the buffer empty.
            var synthetizeCircularBuffer = _synthetizeCircularBuffer;
            if(synthetizeCircularBuffer != null) {
                lock(SyncObject) {
                    synthetizeCircularBuffer.Clear();
                }
            }
        }
        #endregion // Public Methods

        #region Private Methods
        /// <summary>
        /// DateTime.FromFileTime converts to local time and throws for values it cannot represent.
        /// Negative and unrepresentable times both become DateTime.MinValue.
        /// </summary>
        private DateTime DateTimeFromFileTime(long fileTime) {
            if(fileTime < 0) return DateTime.MinValue;
            try {
                return DateTime.FromFileTime(fileTime);
            } catch(Exception ex) {
                Log(TraceLevel.Error, "Error: " + ex, nameof(DateTimeFromFileTime));
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Try to run <see cref="ProcessNotification"/> within a try-catch block.
        /// </summary>
        private void SafeProcessNotification() {
            // With a debugger attached, exceptions propagate so the debugger breaks. Otherwise
            // they are logged, because this runs on a thread-pool thread, where an unhandled
            // exception would end the process.
            if(Debugger.IsAttached) {
                ProcessNotification();
            } else {
                try {
                    ProcessNotification();
                } catch(Exception ex) {
                    Log(TraceLevel.Error, "Error: " + ex, nameof(SafeProcessNotification));
                    ReadChanges(false);
                }
            }
        }
        /// <summary>
        /// Process the buffer pointed by <see cref="_buffer"/> as a list of <see cref="FILE_NOTIFY_EXTENDED_INFORMATION"/> structures.
        /// </summary>
        private void ProcessNotification() {
            // Walks a chain of entries. Each entry's NextEntryOffset gives the distance to the
            // next one, and the last entry has 0.
            var buffer = _buffer;
            if(buffer == IntPtr.Zero) return;
            string oldPath = null;
            ulong? pOldId = null;
            while(true) {
                // This is the offset of the current entry's start, so the recorded maximum does
                // not include the size of the last entry.
                var bytesUsed = buffer.ToInt64() - _buffer.ToInt64();
                if(bytesUsed > this.BufferMaximumUsedSize) {
                    this.BufferMaximumUsedSize = (int)bytesUsed;
                }
                var information = Marshal.PtrToStructure<FILE_NOTIFY_EXTENDED_INFORMATION>(buffer);
                // The name is relative to the watched directory. FileNameLength / 2 converts bytes
                // to UTF-16 characters.
                var filename = Marshal.PtrToStringUni(
                                    buffer +
                                    (int)Marshal.OffsetOf<FILE_NOTIFY_EXTENDED_INFORMATION>("FileName"), // Pointer to filename's unicode string, not directory path.
                                    information.FileNameLength / 2);
                if(!SetRelativePaths) {
                    filename = Path.Combine(DirectoryPath, filename);
                }
                // An old-name entry raises no event. It keeps the path and the old parent id for
                // the new-name entry that follows it.
                if(information.Action == FILE_ACTION.FILE_ACTION_RENAMED_OLD_NAME) {
                    oldPath = filename;
                    pOldId = information.ParentFileId;
                } else {
                    var emitChange = true;
                    var changeType = default(WatcherChangeTypes);
                    // Created, Changed and Deleted clear the pending old values before building
                    // the event. This way, an old-name entry not followed by a new name never
                    // attaches an OldPath to an unrelated event.
                    switch(information.Action) {
                        case FILE_ACTION.FILE_ACTION_ADDED:
                            changeType = WatcherChangeTypes.Created;
                            oldPath = null;
                            pOldId = null;
                            break;
                        case FILE_ACTION.FILE_ACTION_MODIFIED:
                            changeType = WatcherChangeTypes.Changed;
                            oldPath = null;
                            pOldId = null;
                            break;
                        case FILE_ACTION.FILE_ACTION_REMOVED:
                            changeType = WatcherChangeTypes.Deleted;
                            oldPath = null;
                            pOldId = null;
                            break;
                        case FILE_ACTION.FILE_ACTION_RENAMED_NEW_NAME:
                            changeType = WatcherChangeTypes.Renamed;
                            break;
                        // Unknown action codes raise nothing, but the old values below are still
                        // cleared.
                        default:
                            emitChange = false;
                            break;
                    }
                    if(emitChange) {
                        LocalFileSystemWatcherEventArgs e;
                        // A non-null circular buffer means synthesis is enabled. OnPreviewEvent
                        // then casts to the synthetic subclass, so that type is required here.
                        if(_synthetizeCircularBuffer != null) {
                            e = new SyntheticLocalFileSystemWatcherEventArgs(
                                filename,
                                oldPath,
                                changeType,
                                DateTimeFromFileTime(information.CreationTime),
                                DateTimeFromFileTime(information.LastModificationTime),
                                DateTimeFromFileTime(information.LastChangeTime),
                                DateTimeFromFileTime(information.LastAccessTime),
                                information.AllocatedLength,
                                information.FileSize,
                                information.FileAttributes,
                                information.ReparsePointTag,
                                information.FileId,
                                information.ParentFileId,
                                pOldId,
                                VolumeGuid);
                        } else {
                            e = new LocalFileSystemWatcherEventArgs(
                                filename,
                                oldPath,
                                changeType,
                                DateTimeFromFileTime(information.CreationTime),
                                DateTimeFromFileTime(information.LastModificationTime),
                                DateTimeFromFileTime(information.LastChangeTime),
                                DateTimeFromFileTime(information.LastAccessTime),
                                information.AllocatedLength,
                                information.FileSize,
                                information.FileAttributes,
                                information.ReparsePointTag,
                                information.FileId,
                                information.ParentFileId,
                                pOldId,
                                VolumeGuid);
                        }
                        OnPreviewEvent(e);
                    }
                    oldPath = null;
                    pOldId = null;
                }
                // Move to the next element, if any.
                if(information.NextEntryOffset == 0) {
                    break;
                } else {
                    buffer += information.NextEntryOffset;
                }
            }
            // Each read completes only once, so the next read must be issued here or no more
            // changes arrive. It comes after parsing because it reuses the same buffer. Failures
            // are only logged, since this runs in the completion callback.
            ReadChanges(false);
        }
        /// <summary>
        /// Changed events, and all events when no synthesis is requested, bypass pairing and
        /// buffering and are raised at once.
        /// </summary>
        protected virtual bool SkipSynthetization(LocalFileSystemWatcherEventArgs e) {
            if(SynthetizeOptions == LocalFileSystemWatcherSynthetizeOptions.None) return true;
            if(e.Action == WatcherChangeTypes.Changed) return true;
            return false;
        }
        /// <summary>
        /// Runs under the static SyncObject lock, so handlers called from here run while holding
        /// it. When synthesis is active, a Deleted may be held in the circular buffer, waiting for
        /// a Created with the same Id to turn both into one Renamed.
        /// </summary>
        protected virtual void OnPreviewEvent(LocalFileSystemWatcherEventArgs e) {
            if(e == null) throw new ArgumentNullException(nameof(e));

            if(SkipSynthetization(e)) {
                OnEvent(this, e);
                return;
            }

            lock(SyncObject) {
                bool previewed = false;
                var e2 = (SyntheticLocalFileSystemWatcherEventArgs)e;
                if(SynthetizeOptions.HasFlag(LocalFileSystemWatcherSynthetizeOptions.CutAndPasteToRename)) {
                    previewed = true;
                    if(e.Action == WatcherChangeTypes.Created) {
                        // Searches newest first and stops at the first valid event older than
                        // SynthetizeMaximumTime, since every earlier one is older still. With 200
                        // ms, a Deleted at t=0 pairs with a Created at t=150 but not with one at
                        // t=250.
                        foreach(var previousEvent in _synthetizeCircularBuffer.ReverseEnumerate()) {
                            if(previousEvent._invalid) continue;

                            if((e.EventTime - previousEvent.EventTime).TotalMilliseconds > SynthetizeMaximumTime) {
                                // Didn't find a match in a small period of time, filter out
                                // unrelated Delete events (which would occur too quickly,
                                // rather than being a part of the user action that constitutes
                                // a true renaming).
                                break;
                            }
                            if(previousEvent.Action == WatcherChangeTypes.Deleted && previousEvent.Id == e2.Id && previousEvent.VolumeGuid == e2.VolumeGuid) {
                                // Same Id and not older than the specified time,
                                // consider this Delete and the received Create as a renaming operation.
                                // Report only the Rename event.
                                var e3 = new SyntheticLocalFileSystemWatcherEventArgs(
                                    e2.Path,
                                    previousEvent.Path,
                                    WatcherChangeTypes.Renamed,
                                    previousEvent.CreationTime,
                                    previousEvent.LastModificationTime,
                                    previousEvent.LastChangeTime,
                                    previousEvent.LastAccessTime,
                                    previousEvent.AllocatedLength,
                                    e2.Size,
                                    e2.Attributes,
                                    e2.ReparsePointTag,
                                    e2._id,
                                    e2._parentId,
                                    previousEvent._parentId,
                                    e2.VolumeGuid);
                                e3._sourceEvents = new List<LocalFileSystemWatcherEventArgs>();
                                e3._sourceEvents.Add(previousEvent);
                                e3._sourceEvents.Add(e);
                                previousEvent._invalid = true;
                                OnEvent(this, e3);
                                setPreviewEventTimer();
                                return;
                            }
                        }
                    }
                }
                // A folder pasted with its contents can arrive as a single Created notification,
                // so the children are enumerated here. Each child's Created is raised before the
                // folder's own Created, which is handled further down. The enumeration happens
                // while the shared lock is held.
                if(SynthetizeOptions.HasFlag(LocalFileSystemWatcherSynthetizeOptions.CreateFolderWithChildren)) {
                    // A folder may be created with contents "in the background" so we must also discover the contents of the folder.
                    // This is usually the case when a folder or file is cut & pasted/moved from other place.
                    if(e.Action == WatcherChangeTypes.Created) {
                        IOUtilities.WrapSharingViolations(() => {
                            var fileSystemEntryParent = FileSystemEntry.FromId(VolumeGuid, e.Id);
                            if(fileSystemEntryParent != null && fileSystemEntryParent.IsDirectory) {
                                // minimumDepth 1 leaves out the folder itself, which is reported
                                // by e.
                                foreach(var children in fileSystemEntryParent.EnumerateAllChildren(FileSystemEntryEnumerationOptions.None, minimumDepth: 1, includeDirectories: true)) {
                                    // The entry exposes only creation and last-write times, so
                                    // last-write is also used for the change and access times.
                                    // ToLocalTime matches the local times that
                                    // DateTime.FromFileTime gives in ProcessNotification.
                                    var eChildren = new SyntheticLocalFileSystemWatcherEventArgs(
                                        children.FullName,
                                        null,
                                        WatcherChangeTypes.Created,
                                        children.CreationTimeUtc.ToLocalTime(),
                                        children.LastWriteTimeUtc.ToLocalTime(),
                                        children.LastWriteTimeUtc.ToLocalTime(),
                                        children.LastWriteTimeUtc.ToLocalTime(),
                                        (ulong)children.AllocationSize,
                                        children.Size,
                                        children.Attributes,
                                        children.ReparsePointTag,
                                        LocalFileSystemWatcher.ToUInt64Id(children.Id),
                                        LocalFileSystemWatcher.ToUInt64Id(children.Parent.Id),
                                        oldParentId: null,
                                        children.Volume.Guid
                                    );
                                    OnEvent(this, eChildren);
                                }
                                setPreviewEventTimer();
                            }
                        });
                    }
                }

                // When the buffer is empty an event is raised at once. The exception is a Deleted
                // while CutAndPasteToRename is set, which must wait for a possible Created. When
                // the buffer is not empty, events queue behind it to keep their order.
                switch(e.Action) {
                    case WatcherChangeTypes.Deleted:
                        if(_synthetizeCircularBuffer.Count == 0 && !previewed) {
                            OnEvent(this, e2);
                            return;
                        }
                        break;
                    default:
                        if(_synthetizeCircularBuffer.Count == 0) {
                            OnEvent(this, e2);
                            return;
                        }
                        break;
                }
                // Whatever Add hands back is raised now, unless a rename already consumed it.
                var synthesizedEvent = _synthetizeCircularBuffer.Add(e2);
                if(synthesizedEvent != null && !synthesizedEvent._invalid) {
                    OnEvent(this, synthesizedEvent);
                }
                // Each buffered event restarts the flush countdown.
                setPreviewEventTimer();
            }
        }
        /// <summary>
        /// Make an attempt to send previewed events if they weren't deferred and there is no activity
        /// for a long period of time.
        /// </summary>
        private void SendPreviewedEvents() {
            // Runs on a timer thread. It raises the valid buffered events in collection order and
            // then empties the buffer, all under the lock so a concurrent OnPreviewEvent cannot
            // interleave.
            lock(SyncObject) {
                foreach(var previousEvent in _synthetizeCircularBuffer) {
                    if(previousEvent._invalid) continue;
                    OnEvent(this, previousEvent);
                }
                _synthetizeCircularBuffer.Clear();
            }
        }

        /// <summary>
        /// The sender argument is not used; handlers always receive this instance.
        /// </summary>
        protected virtual void OnEvent(object sender, LocalFileSystemWatcherEventArgs e) {
            Event?.Invoke(this, e);
        }

        protected virtual void OnBufferTooSmall(object sender, EventArgs e) {
            BufferTooSmall?.Invoke(this, e);
        }

        protected virtual void OnError(object sender, ErrorEventArgs e) {
            Error?.Invoke(this, e);
        }
        /// <summary>
        /// Start monitoring for changes.
        /// </summary>
        /// <param name="throwOnError">
        /// When <c>true</c> if underlying call does not succeed, an exception is to be thrown,
        /// otherwise log a message.
        /// </param>
        private void ReadChanges(bool throwOnError) {
            // Fields are copied into locals because Stop may zero them from another thread. If any
            // of them is zero, the watcher is stopped and no read is issued.
            var buffer = _buffer;
            var directoryHandle = _directoryHandle;
            var overlapped = _overlapped;
            var bufferSize = BufferSize;
            var notifyFilter = NotifyFilter;

            if(buffer == IntPtr.Zero || directoryHandle == IntPtr.Zero || overlapped == IntPtr.Zero || bufferSize == 0 || notifyFilter == 0) return;

            // No completion routine is passed because completion is delivered through
            // BindIoCompletionCallback. For an overlapped call, bytesReturned carries no result.
            if(!ReadDirectoryChangesExW(directoryHandle, buffer, bufferSize, IncludeSubdirectories, notifyFilter, out var bytesReturned, overlapped, null, READ_DIRECTORY_NOTIFY_INFORMATION_CLASS.ReadDirectoryNotifyExtendedInformation)) {
                var lastWin32Error = Marshal.GetLastWin32Error();

                if(!throwOnError) {
                    Log(TraceLevel.Error, $"ReadDirectoryChangesExW error: 0x{lastWin32Error.ToHex()}", nameof(ReadChanges));
                } else {
                    Stop();
                    throw new Win32Exception(lastWin32Error);
                }
            }
        }
        /// <summary>
        /// Static, so a single delegate serves every instance; the instance is recovered from
        /// OVERLAPPED.Offset. For the cleanup status named beside the code, nothing is read and no
        /// new read is issued.
        /// </summary>
        private static void CompletionRoutine(int errorCode, uint numberOfBytesTransfered, ref OVERLAPPED overlapped) {
            if(errorCode == -1073741536 /*STATUS_NOTIFY_CLEANUP*/) return;
            LocalFileSystemWatcher instance = null;
            // The handle may already have been freed by Dispose, in which case FromIntPtr throws.
            // The notification is then dropped.
            try {
                instance = (LocalFileSystemWatcher)GCHandle.FromIntPtr(new IntPtr(overlapped.Offset)).Target;
            } catch {

            }

            if(instance != null) {
                // After an error a new read is issued and Error is raised. Execution still
                // continues into the byte-count check below.
                if(errorCode != 0) {
                    instance.Log(TraceLevel.Warning, $"CompletionRoutine error: {errorCode.ToHex()}", nameof(CompletionRoutine));
                    instance.ReadChanges(false);
                    instance.OnError(instance, new ErrorEventArgs(new Win32Exception(errorCode)));
                }
                // Zero bytes means the changes did not fit in the buffer, so there are no entries
                // to parse.
                if(numberOfBytesTransfered == 0) {
                    // Buffer too small warning.
                    instance.Log(TraceLevel.Warning, $"Too many changes at once in directory.", nameof(CompletionRoutine));
                    // Nothing is parsed, so the next read is issued here, unless the error above did.
                    if(errorCode == 0) instance.ReadChanges(false);
                    instance.OnBufferTooSmall(instance, EventArgs.Empty);
                } else {
                    lock(SyncObject) {
                        instance.SafeProcessNotification();
                    }
                }
            }
        }
        #endregion // Private Methods

        #region Dispose
        /// <summary>
        /// Stop runs only from Dispose(), not from the finalizer. Freeing the GCHandle makes any
        /// later completion for this instance resolve to nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if(!_disposedValue) {
                if(disposing) {
                    Stop();
                }

                _thisHandle.Free();
                _disposedValue = true;
                _synthetizeTimer?.Dispose();
            }
        }

        /// <summary>
        /// Reached only if Dispose was never called.
        /// </summary>
        ~LocalFileSystemWatcher() {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: false);
        }

        public void Dispose() {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            // The finalizer has nothing left to do once Dispose has run.
            GC.SuppressFinalize(this);
        }
        #endregion // Dispose

        #region Events
        /// <summary>
        /// Occurs when file system entry is changed, created or deleted
        /// in the directory specified by <see cref="DirectoryPath"/> or its subtree
        /// whenever <see cref="IncludeSubdirectories"/> is <c>true</c>.
        /// </summary>
        public event EventHandler<LocalFileSystemWatcherEventArgs> Event;

        public event EventHandler BufferTooSmall;

        public event EventHandler<ErrorEventArgs> Error;
        #endregion // Events

        /// <summary>
        /// Period 0 makes the timer fire once, SynthetizeTimerDuetime ms after the most recent
        /// call. With 100 ms and events at 0, 50 and 120 ms, the flush happens near 220 ms.
        /// ObjectDisposedException is ignored because the timer may be disposed concurrently by
        /// Dispose.
        /// </summary>
        private void setPreviewEventTimer() {
            if(_synthetizeCircularBuffer.Count > 0) {
                try {
                    _synthetizeTimer.Change(
                        SynthetizeTimerDuetime,
                        0);
                } catch(ObjectDisposedException) { }
            }
        }
    }
}
