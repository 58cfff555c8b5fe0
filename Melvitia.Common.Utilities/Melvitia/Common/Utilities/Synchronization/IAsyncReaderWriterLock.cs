using System;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Utilities.Synchronization;

public interface IAsyncReaderWriterLock
{
    Task<IDisposable> ReaderLockAsync(CancellationToken cancellationToken);

    Task<IDisposable> WriterLockAsync(CancellationToken cancellationToken);
}
