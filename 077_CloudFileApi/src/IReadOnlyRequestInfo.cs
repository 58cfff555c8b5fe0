using System;
using System.Threading;
using Vanara.PInvoke;

namespace CloudFileApi
{
    /// <summary>What a caller may read and wait for on a tracked cloud file request.</summary>
    public interface IReadOnlyRequestInfo
    {
        CancellationToken CancellationToken { get; }

        DateTime? CompletionTime { get; }

        string NormalizedPath { get; }

        NTStatus CompletionStatus { get; }

        bool WaitOne(TimeSpan? timeout = null);
    }
}
