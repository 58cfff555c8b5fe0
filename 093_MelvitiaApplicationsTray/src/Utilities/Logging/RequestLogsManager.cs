/*
 * Logs request events on one low-priority background thread so callers only enqueue and return.
 * RecordIncomingRequest and RecordOutgoingRequest capture call-site details, push a RequestObject
 * onto a concurrent queue and signal the worker. The worker drains the queue, builds a property
 * list from host application and process information, and writes one event per request to the
 * static server logger. A stop flag accessed through Interlocked, together with two auto-reset
 * events, coordinates shutdown: Dispose sets the flag, wakes the worker and waits a bounded time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.Process;
using JetBrains.Annotations;

namespace Melvitia.Applications.Tray.Utilities.Logging
{
    internal class RequestLogsManager : IDisposable
    {
        private readonly IProcessManager _iProcessManager;
        private readonly CoreLogger _coreLogger;

        /// <summary>
        /// Signalled on each enqueue and on dispose; the worker blocks on it while the queue is
        /// empty.
        /// </summary>
        private readonly AutoResetEvent _processObjectEvent_AutoResetEvent = new AutoResetEvent(false);
        /// <summary>
        /// The worker sets and at once resets it whenever it finds the queue empty, so it is
        /// signalled only briefly.
        /// </summary>
        private readonly AutoResetEvent _objectEventQueueEmpty_AutoResetEvent = new AutoResetEvent(false);

        private readonly ConcurrentQueue<RequestObject> _objectEventQueue = new ConcurrentQueue<RequestObject>();

        private readonly System.Threading.Thread _processingThread;

        private bool _disposed;

        /// <summary>
        /// Backing store for StopProcessing, kept as a long so Interlocked can read and write it
        /// atomically; 1 means stop.
        /// </summary>
        private long _stopProcessingLong;

        public RequestLogsManager(CoreLogger coreLogger, IProcessManager processManager)
        {
            _coreLogger = coreLogger;
            _iProcessManager = processManager;
            // A background thread never keeps the process alive on its own; starting it here means
            // consumption begins as soon as the manager exists.
            _processingThread = new System.Threading.Thread(ProcessRequestsMethod) {IsBackground = true, Priority = System.Threading.ThreadPriority.Lowest};
            _processingThread.Start();
        }

        /// <summary>
        /// The caller attributes are filled from the call site, so when RequestLogger.Incoming
        /// calls this without them, memberName is "Incoming".
        /// </summary>
        public void RecordIncomingRequest(string source, string message, TimeSpan? duration, Exception error, int idOfRequestingApplication, [System.Runtime.CompilerServices.CallerMemberName] string memberName = "", [System.Runtime.CompilerServices.CallerFilePath] string filePath = "", [System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = 0)
        {
            RecordRequest("IncomingRequest", source, message, duration, error, idOfRequestingApplication, memberName, filePath, lineNumber);
        }

        public void RecordOutgoingRequest(string source, string message, TimeSpan? duration, Exception error, int idOfRequestingApplication, [System.Runtime.CompilerServices.CallerMemberName] string memberName = "", [System.Runtime.CompilerServices.CallerFilePath] string filePath = "", [System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = 0)
        {
            RecordRequest("OutgoingRequest", source, message, duration, error, idOfRequestingApplication, memberName, filePath, lineNumber);
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer passes false, which skips all thread and handle work and only marks the
        /// instance disposed.
        /// </summary>
        ~RequestLogsManager()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // The flag is set before the worker is woken, so the worker sees stop when it
                // returns from WaitOne.
                StopProcessing = true;
                if (_processObjectEvent_AutoResetEvent != null && !_processObjectEvent_AutoResetEvent.SafeWaitHandle.IsClosed)
                {
                    _processObjectEvent_AutoResetEvent.Set();
                }

                // Gives the worker a fixed half second to finish its current item before the
                // handles are disposed.
                System.Threading.Thread.Sleep(500);
                // WaitOne(0) tests the event without blocking; only if it was signalled does
                // Dispose wait up to 5000 ms more for another signal.
                if (_objectEventQueueEmpty_AutoResetEvent != null && _objectEventQueueEmpty_AutoResetEvent.WaitOne(0))
                {
                    _objectEventQueueEmpty_AutoResetEvent.WaitOne(5000); //better to allow the queue to empty before shutting down this thread.
                }

                _objectEventQueueEmpty_AutoResetEvent?.Dispose();
                _processObjectEvent_AutoResetEvent?.Dispose();
            }

            _disposed = true;
        }

        #endregion //IDisposable

        /// <summary>
        /// Enqueues before signalling, so the item is already in the queue when the worker wakes.
        /// </summary>
        private void RecordRequest(string category, string source, string message, TimeSpan? duration, Exception error, int idOfRequestingApplication, string memberName, string filePath, int lineNumber)
        {
            _iProcessManager.Add(idOfRequestingApplication);
            
            RequestObject request = new RequestObject(category, source, message, duration, error, idOfRequestingApplication, memberName, filePath, lineNumber);
            
            _objectEventQueue.Enqueue(request);
            
            _processObjectEvent_AutoResetEvent.Set();
        }

        private bool StopProcessing
        {
            get => System.Threading.Interlocked.Read(ref _stopProcessingLong) == 1L;
            set
            {
                long val = (value ? 1L : 0L);
                System.Threading.Interlocked.Exchange(ref _stopProcessingLong, val);
            }
        }

        /// <summary>
        /// Each pass sleeps while the queue is empty, drains everything queued, then starts over.
        /// The stop flag is checked after waking, after each item and after draining, so on stop,
        /// items still queued are not logged.
        /// </summary>
        private void ProcessRequestsMethod()
        {
            static string BitnessString(bool is64) => is64 ? "64" : "32";

            while (true)
            {
                // Check if queue is empty and wait if so
                if (_objectEventQueue.Count == 0)
                {
                    _objectEventQueueEmpty_AutoResetEvent.Set();
                    _objectEventQueueEmpty_AutoResetEvent.Reset();
                    _processObjectEvent_AutoResetEvent.WaitOne();
                }

                if (StopProcessing)
                {
                    break;
                }

                while (_objectEventQueue.TryDequeue(out RequestObject item))
                {
                    // Both host entries use the key "HostApp", one holding the product name and
                    // one the version; a null HostApp gives empty strings.
                    List<KeyValuePair<string, string>> properties = new List<KeyValuePair<string, string>>
                    {
                        KeyValuePairUtils.CreateStringPair("HostApp", _coreLogger.HostApp?.VersionInfo.ProductName ?? ""),
                        KeyValuePairUtils.CreateStringPair("HostApp", _coreLogger.HostApp?.VersionInfo.ProductVersion ?? ""),
                        KeyValuePairUtils.CreateStringPair("HostRing", _coreLogger.HostApp?.Ring ?? ""),
                        KeyValuePairUtils.CreateStringPair("ReqProcId", item.IdOfRequestingApplication)
                    };

                    TimeSpan? itemDuration = item.Duration;
                    if (itemDuration != null)
                    {
                        // Added only when present, in the TimeSpan's default format; for example
                        // 1.5 seconds becomes "00:00:01.5000000".
                        properties.Add(KeyValuePairUtils.CreateStringPair("Duration", $"{itemDuration}"));
                    }

                    // Process details are added only when the process manager knows the id;
                    // bitness is "64", "32", or "?" when unknown, and missing version info yields
                    // empty strings.
                    if (_iProcessManager.TryGet(item.IdOfRequestingApplication, out ProcessData processData))
                    {
                        properties.Add(KeyValuePairUtils.CreateStringPair("ReqProcName", processData.Name));
                        properties.Add(KeyValuePairUtils.CreateStringPair("ReqProcBitness", processData.Is64Bit.HasValue ? BitnessString(processData.Is64Bit.Value) : "?"));
                        properties.Add(KeyValuePairUtils.CreateStringPair("ReqProductName", processData.Version?.ProductName ?? ""));
                        properties.Add(KeyValuePairUtils.CreateStringPair("ReqProductVersion", processData.Version?.ProductVersion ?? ""));
                        properties.Add(KeyValuePairUtils.CreateStringPair("ReqProductDescription", processData.Version?.FileDescription ?? ""));
                    }

                    properties.Add(new KeyValuePair<string, string>("ProviderName", item.Source));

                    // The category ("IncomingRequest" or "OutgoingRequest") is the single tag; if
                    // the static logger is null the item is dropped without notice.
                    Server.Core.Utils.Logging.Logger?.Log(LogType.Event, new[] { item.Category }, properties, item.Error, item.Message, Array.Empty<object>());

                    if (StopProcessing)
                    {
                        break;
                    }
                }

                if (StopProcessing)
                {
                    break;
                }

                // Clears signals from enqueues already drained in this pass; the next pass checks
                // the queue count before waiting, so items enqueued after the drain are still
                // seen.
                _processObjectEvent_AutoResetEvent.Reset();
            }
        }

        /// <summary>
        /// Snapshot of one request as passed to RecordRequest; equality rests on a fresh Guid, so
        /// two objects with identical fields are still unequal.
        /// </summary>
        internal class RequestObject
        {
            public RequestObject(string category, string source, string message, TimeSpan? duration, Exception error, int idOfRequestingApplication, string memberName, string filePath, int lineNumber)
            {
                Id = Guid.NewGuid();
                Category = category;
                Source = source;
                Message = message;
                Duration = duration;
                Error = error;
                IdOfRequestingApplication = idOfRequestingApplication;
                MemberName = memberName;
                FilePath = filePath;
                LineNumber = lineNumber;
            }

            private Guid Id { get; set; }

            public string Category { get; set; }
            public string Source { get; private set; }
            public string Message { get; private set; }
            public TimeSpan? Duration { get; private set; }
            public Exception Error { get; private set; }
            public int IdOfRequestingApplication { get; private set; }

            public string MemberName { get; private set; }

            public string FilePath { get; private set; }

            public int LineNumber { get; private set; }

            public override bool Equals(object obj)
            {
                if (obj is not RequestObject other)
                {
                    return false;
                }

                return Id.Equals(other.Id);
            }

            public override int GetHashCode()
            {
                return Id.GetHashCode();
            }
        }
    }
}
