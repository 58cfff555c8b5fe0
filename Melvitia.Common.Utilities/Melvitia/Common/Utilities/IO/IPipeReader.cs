using System;
using System.IO.Pipelines;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Utilities.IO;

public interface IPipeReader
{
    void AdvanceTo(SequencePosition consumed);

    ValueTask CompleteAsync(Exception? exception = null);

    ValueTask<ReadResult> ReadAtLeastAsync(int minimumSize, CancellationToken cancellationToken = default);
}
