using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using callback.ShellBoost.Core.Ipc;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core
{
    ///
    /// <summary>
    ///     Gets information about the current virtual file or folder provider
    ///     filter hook invocation context.
    /// </summary>
    ///
    /// <example>
    ///     The following example shows how to use <see cref="ShellContext"/>:
    /// <code>
    ///     using System;
    /// 
    ///     class Program
    ///     {
    ///         void MyCodeInAnyFilter() =>
    ///             Console.WriteLine(ShellContext.Current.ClientPrincipalName);
    ///     }
    /// </code>
    /// </example>
    ///
    public class ShellContext
    {
        /// <summary>
        /// ThreadStatic gives each thread its own context. Work moved to another thread sees the
        /// empty context unless it carries a Clone.
        /// </summary>
        [ThreadStatic]
        private static ShellContext _current;

        /// <summary>
        /// Counts SetLastFileDialogEventArgs calls; every 20th call sweeps entries of exited
        /// processes. Interlocked means each multiple of 20 is handed to exactly one caller. After
        /// overflow the count goes negative, and exact multiples of 20 still give a zero remainder.
        /// </summary>
        private static int _cleanCounter;

        /// <summary>
        /// Keyed by client process ID, and holds only the latest dialog event per process.
        /// </summary>
        private static readonly ConcurrentDictionary<int, FileDialogEventArgs> _lastFileDialogEventArgs =
            new ConcurrentDictionary<int, FileDialogEventArgs>();

        /// <summary>
        /// A single shared empty instance is returned whenever a thread has no context.
        /// </summary>
        private static readonly ShellContext _empty = new EmptyShellContext();

        internal static void SetLastFileDialogEventArgs(int processId, FileDialogEventArgs e)
        {
            // Passing null clears the entry for that process.
            if (e == null)
            {
                _lastFileDialogEventArgs.TryRemove(processId, out FileDialogEventArgs _);
            }
            else
            {
                _lastFileDialogEventArgs[processId] = e;
            }

            var cleanCounter = Interlocked.Increment(ref _cleanCounter);
            if (cleanCounter % 20 == 0)
            {
                ClearDeadProcesses();
            }
        }

        internal static void ClearDeadProcesses()
        {
            // Works on a snapshot so entries added or removed meanwhile do not disturb the sweep.
            var itemsSnapshot = _lastFileDialogEventArgs.ToArray();
            foreach (var item in itemsSnapshot)
            {
                var process = LoadProcess(item.Key);
                // A process counts as gone when it cannot be loaded. A PID reused by a new process
                // keeps the old entry.
                if (process == null)
                {
                    _lastFileDialogEventArgs.TryRemove(item.Key, out FileDialogEventArgs _);
                }
            }
        }

        /// <summary>
        /// Replaces this thread's context. A null argument still yields a non-empty context with
        /// zero cookie and PID.
        /// </summary>
        internal static void SetContext(IpcServerEventArgs e) =>
            _current = new ShellContext(e);

        /// <summary>
        /// The client process is loaded on first use and cached, so all the IsClientProcess checks
        /// of one context see the same Process object.
        /// </summary>
        private ShellContext() =>
            _clientProcess = new Lazy<Process>(()
                => LoadProcess(ClientProcessId));

        private ShellContext(IpcServerEventArgs e)
            : this()
        {
            if (e == null)
                return;
            Cookie = e.ContextCookie;
            ClientPrincipalName = e.ClientPrincipalName;
            ClientProcessId = e.ClientProcessId;
        }

        /// <summary>
        /// Copies the fields but builds a new Lazy, so a clone loads its own Process on first use.
        /// </summary>
        private ShellContext(ShellContext ctx)
            : this()
        {
            Cookie = ctx.Cookie;
            ClientPrincipalName = ctx.ClientPrincipalName;
            ClientProcessId = ctx.ClientProcessId;
        }

        ///
        /// <summary>
        ///     Creates a copy of this object.
        /// </summary>
        ///
        /// <returns>
        ///     Clone of this object.
        /// </returns>
        ///
        public virtual ShellContext Clone() => new ShellContext(this);

        ///
        /// <summary>
        ///     Gets information about the current virtual file or folder hook
        ///     invocation context.
        /// </summary>
        ///
        public static ShellContext Current => _current ?? _empty;

        ///
        /// <summary>
        ///     Gets a value indicating whether this is an empty context.
        /// </summary>
        ///
        /// <value>
        ///     <c>true</c> if an empty context.
        /// </value>
        ///
        /// <remarks>
        ///     <para>
        ///         An empty context has no information about the originating
        ///         environment or the current processing conditions.
        ///     </para>
        ///     <para>
        ///         Empty contexts are returned by the <see cref="Current"/> 
        ///         property when no context information is available on the
        ///         current thread.
        ///     </para>
        /// </remarks>
        ///
        public virtual bool IsEmpty => false;

        ///
        /// <summary>
        ///     Gets the file operation cookie.
        /// </summary>
        ///
        public long Cookie { get; }

        /// <summary>
        ///     Gets the principal name of the client requesting the Shell 
        ///     operation.
        /// </summary>
        /// <value>
        ///     The identity of the client that requested the Shell operation.
        /// </value>
        public string ClientPrincipalName { get; }

        /// <summary>
        ///     Gets the Win32 process ID of the client requesting the Shell 
        ///     operation.
        /// </summary>
        /// <value>
        ///     The process ID.
        /// </value>
        /// <remarks>
        ///     This value can be used to get information about the 
        ///     process using the GetProcessById() static method of the 
        ///	System.Diagnostics.Process class.
        /// </remarks>
        public int ClientProcessId { get; }

        ///
        /// <summary>
        ///     Gets a value indicating whether the client is running in the 
        ///     same session as the server.
        /// </summary>
        ///
        public bool IsClientInSameSession =>
            IpcServer.Default.ProcessIdToSessionId(ClientProcessId) ==
            Process.GetCurrentProcess().SessionId;

        ///
        /// <summary>
        ///     Determines whether the client process is Windows Explorer.
        /// </summary>
        ///
        /// <value>
        ///     <c>true</c> if the client process is Windows Explorer, <c>null</c>
        ///     if this information could not be determined, or <c>false</c>
        ///     otherwise.
        /// </value>
        ///
        public bool? IsClientProcessWindowsExplorer =>
            WindowsUtilities.IsWindowsExplorer(ClientProcess);

        ///
        /// <summary>
        ///     Determines whether the client process is Outlook.
        /// </summary>
        ///
        /// <value>
        ///     <c>true</c> if the client process is Outlook, <c>null</c>
        ///     if this information could not be determined, or <c>false</c>
        ///     otherwise.
        /// </value>
        ///
        public bool? IsClientProcessOutlook =>
            WindowsUtilities.IsOutlook(ClientProcess);

        ///
        /// <summary>
        ///     Determines whether the client process is a picker host.
        /// </summary>
        ///
        /// <value>
        ///     <c>true</c> if the client process is a picker host,
        ///     <c>null</c> if this information could not be determined,
        ///     or <c>false</c> otherwise.
        /// </value>
        ///
        public bool? IsClientProcessPickerHost =>
            WindowsUtilities.IsPickerHost(ClientProcess);

        ///
        /// <summary>
        ///     Returns the metadata for the last file operation dialog event
        ///     of the client process, or <c>null</c> if no such event
        ///     occurred.
        /// </summary>
        ///
        /// <returns>
        ///     Metadata for the last file operation dialog event from the
        ///     client or <c>null</c> if no such event occurred for the client.
        /// </returns>
        /// 
        public FileDialogEventArgs LastFileDialogEventArgs
        {
            get
            {
                // Also drops the cached event when the client process no longer exists, so stale
                // events are never returned.
                var proc = LoadProcess(ClientProcessId);
                if (proc == null)
                {
                    _lastFileDialogEventArgs.TryRemove(ClientProcessId, out FileDialogEventArgs _);
                    return null;
                }

                _lastFileDialogEventArgs.TryGetValue(ClientProcessId, out FileDialogEventArgs value);
                return value;
            }
        }

        /// <summary>
        /// Null when the PID is zero or the process cannot be found.
        /// </summary>
        public Process ClientProcess => _clientProcess.Value;

        private readonly Lazy<Process> _clientProcess;

        ///
        /// <summary>
        ///     Asynchronously retrieves a <see cref="ShellBoostView"/> 
        ///     object that represents the folder view of the given 
        ///     <see cref="ShellFolder"/> object, using
        ///     <see cref="ShellBoostView.GetFromContextAsync(ShellItemIdList,long,Guid?,int)" />.
        /// </summary>
        ///
        /// <param name="folder">
        ///     The folder implematation for which to retrieve the view.
        /// </param>
        ///
        /// <returns>
        ///     A task that will hold a value of a reference to the 
        ///     <see cref="ShellBoostView"/> object that represents
        ///     the folder view of the given <see cref="ShellFolder"/> 
        ///     object, or <see langword="null" /> if not currently viewed by 
        ///     the Shell.
        ///     Since the Shell requires that tasks are run on STA threads, 
        ///     tasks cannot be run on the default thread pool and so a new STA 
        ///     thread will be spawned for each call until the task terminates.
        ///     This method always returns immediately and execution is
        ///     performed asynchronously.
        /// </returns>
        ///
        public Task<ShellBoostView> GetShellBoostViewAsync(ShellFolder folder)
        {
            if (folder == null) throw new ArgumentNullException(nameof(folder));
            // The folder ID is null when there is no folder server or proxy. In that case the
            // dialog-window fallback is skipped.
            return GetShellBoostViewAsync(
                folder.IdList, folder.FolderServer?.NativeProxy?.FolderId);
        }

        ///
        /// <summary>
        ///     Asynchronously retrieves a <see cref="ShellBoostView"/> 
        ///     object that represents the folder view of the given 
        ///     folder, using
        ///     <see cref="ShellBoostView.GetFromContextAsync(ShellItemIdList,long,Guid?,int)" />.
        /// </summary>
        ///
        /// <param name="idList">
        ///     An ID list of the folder in process.
        /// </param>
        ///
        /// <param name="folderId">
        ///     A folder ID that can be compared with other folder IDs. This is
        ///     usually the CLSID of a Shell folder implementation.
        /// </param>
        ///
        /// <returns>
        ///     A task that will hold a value of a reference to the 
        ///     <see cref="ShellBoostView"/> object that represents
        ///     the folder view of the given folder, or <see langword="null" /> 
        ///     if not currently viewed by the Shell.
        ///     Since the Shell requires that tasks are run on STA threads, 
        ///     tasks cannot be run on the default thread pool and so a new STA 
        ///     thread will be spawned for each call until the task terminates.
        ///     This method always returns immediately and execution is
        ///     performed asynchronously.
        /// </returns>
        ///
        public Task<ShellBoostView> GetShellBoostViewAsync(
            ShellItemIdList idList, Guid? folderId = null)
        {
            if (idList == null) throw new ArgumentNullException(nameof(idList));
            // A zero cookie gives a completed null task without starting an STA thread.
            if (Cookie == 0) return Task.FromResult((ShellBoostView)null);
            return ShellBoostView.GetFromContextAsync(
                idList, Cookie, folderId, ClientProcessId);
        }

        internal static Process LoadProcess(int id)
        {
            // PID zero is never looked up. Any failure, such as an exited process, returns null
            // instead of throwing.
            if (id == 0) return null;
            try
            {
                return Process.GetProcessById(id);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Type of the shared empty instance. Clone returns the instance itself, since there is
        /// nothing to copy.
        /// </summary>
        private class EmptyShellContext : ShellContext
        {
            internal EmptyShellContext() {} 

            public override bool IsEmpty => true;
            public override ShellContext Clone() => this;
        }
    }
}
