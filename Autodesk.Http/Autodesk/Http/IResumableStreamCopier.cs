using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http.Fluent;

namespace Autodesk.Http
{
    /// <summary>
    /// Copies a downloaded stream into a destination; when the transfer breaks, the download is asked
    /// for again from the bytes already written and the copy goes on.
    /// </summary>
    public interface IResumableStreamCopier
    {
        Task StreamInto(
            Stream destination,
            int bufferSize,
            IProgress<long> progress,
            Func<CancellationToken, Task<StreamResponse>> start,
            Func<long, CancellationToken, Task<StreamResponse>> resume,
            CancellationToken cancellationToken);
    }
}
