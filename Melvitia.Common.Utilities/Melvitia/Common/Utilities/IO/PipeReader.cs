/*
 * Forwards IPipeReader calls to a System.IO.Pipelines reader that must be supplied at
 * construction, returning each underlying result unchanged.
 */
#nullable enable
#pragma warning disable
using System;
using System.Buffers;
using System.IO.Pipelines;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Utilities.IO;

internal sealed class PipeReader : IPipeReader
{
    readonly System.IO.Pipelines.PipeReader _reader;

    public PipeReader(System.IO.Pipelines.PipeReader reader)
    {
        _reader = reader ?? throw new ArgumentNullException(nameof(reader));
    }

    /// <summary>
    /// The position must come from the buffer of the latest read result; data before it is
    /// released.
    /// </summary>
    public void AdvanceTo(SequencePosition consumed) => _reader.AdvanceTo(consumed);

    public ValueTask CompleteAsync(Exception? exception = null) => _reader.CompleteAsync(exception);

    public ValueTask<ReadResult> ReadAtLeastAsync(int minimumSize, CancellationToken cancellationToken = default)
        => _reader.ReadAtLeastAsync(minimumSize, cancellationToken);
}
