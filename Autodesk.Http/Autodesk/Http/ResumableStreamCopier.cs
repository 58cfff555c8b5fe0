using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http.Fluent;

namespace Autodesk.Http
{
    /// <summary>
    /// Resumes a broken copy up to three times; progress reports the bytes written so far.
    /// </summary>
    public sealed class ResumableStreamCopier : IResumableStreamCopier
    {
        private const int MaxResumes = 3;

        public async Task StreamInto(
            Stream destination,
            int bufferSize,
            IProgress<long> progress,
            Func<CancellationToken, Task<StreamResponse>> start,
            Func<long, CancellationToken, Task<StreamResponse>> resume,
            CancellationToken cancellationToken)
        {
            long written = 0;
            var buffer = new byte[bufferSize];
            var response = await start(cancellationToken).ConfigureAwait(false);
            for (int resumes = 0; ; resumes++)
            {
                try
                {
                    using (var source = response.Body)
                    {
                        int read;
                        while ((read = await source.ReadAsync(buffer, 0, buffer.Length, cancellationToken).ConfigureAwait(false)) > 0)
                        {
                            await destination.WriteAsync(buffer, 0, read, cancellationToken).ConfigureAwait(false);
                            written += read;
                            progress?.Report(written);
                        }
                    }

                    return;
                }
                catch (Exception ex) when ((ex is IOException || ex is HttpRequestException) && resumes < MaxResumes && !cancellationToken.IsCancellationRequested)
                {
                    response = await resume(written, cancellationToken).ConfigureAwait(false);
                }
            }
        }
    }
}
