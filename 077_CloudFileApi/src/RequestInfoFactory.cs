/*
 * Creates request objects, each tracking one request for a normalized path through a cancellation
 * token, a completion status and time, and a manual-reset event that waiters block on.
 */
using System;
using System.Threading;
using Vanara.PInvoke;

namespace CloudFileApi
{
    internal class RequestInfoFactory : IRequestInfoFactory
    {
        public IRequestInfo Create(string normalizedPath)
        {
            return new RequestInfo(normalizedPath);
        }

        private sealed class RequestInfo : IRequestInfo
        {
            private readonly CancellationTokenSource _cancellationTokenSource;

            public RequestInfo(string normalizedPath)
            {
                _cancellationTokenSource = new CancellationTokenSource();
                RequestCompleted = new ManualResetEvent(false);
                NormalizedPath = normalizedPath;
            }

            public CancellationToken CancellationToken => _cancellationTokenSource.Token;

            public DateTime? CompletionTime { get; private set; }

            public string NormalizedPath { get; }

            public NTStatus CompletionStatus { get; private set; }

            public void Cancel()
            {
                _cancellationTokenSource.Cancel();
            }

            /// <summary>
            /// Only the first call records a status and time; later calls return early, so the
            /// first status is the one kept.
            /// </summary>
            public void Complete(NTStatus status)
            {
                if (CompletionTime != null)
                {
                    return;
                }

                CompletionStatus = status;
                CompletionTime = DateTime.Now;
                RequestCompleted.Set();
            }

            /// <summary>
            /// Signals waiters without recording a status or time, so CompletionTime stays null and
            /// a later Complete still takes effect.
            /// </summary>
            public bool Set()
            {
                return RequestCompleted.Set();
            }

            private ManualResetEvent RequestCompleted { get; }

            /// <summary>
            /// With no timeout it waits indefinitely; with a timeout it returns false if the event
            /// is not signaled in time.
            /// </summary>
            public bool WaitOne(TimeSpan? timeout = null)
            {
                return timeout == null ? RequestCompleted.WaitOne() : RequestCompleted.WaitOne((TimeSpan)timeout);
            }
        }
    }
}
