/*
 * Puts System.IO.Pipelines behind the IPipe interfaces. Pipe owns one underlying pipe, and each
 * Writer or Reader access returns a new thin wrapper over the same end, so repeated accesses share
 * that pipe's state.
 */
#nullable enable
#pragma warning disable
using Autodesk.Extensions;

using System;
using System.IO.Pipelines;
using System.Threading.Tasks;

namespace Melvitia.Common.Utilities.IO;

public sealed class Pipe : IPipe
{
    readonly System.IO.Pipelines.Pipe _pipe;

    /// <summary>
    /// Passing -1 for both writer thresholds and the minimum segment size selects the PipeOptions
    /// defaults; the final true keeps the synchronization context.
    /// </summary>
    public Pipe()
        : this(
            new System.IO.Pipelines.PipeOptions(
                default, default, default,
                -1L,
                -1L,
                -1,
                true
            )
        ) { }

    public Pipe(System.IO.Pipelines.PipeOptions pipeOptions)
    {
        Check.IsNotNull(pipeOptions);
        _pipe = new(pipeOptions);
    }

    public IPipeWriter Writer => new PipeWriter(_pipe.Writer);

    public IPipeReader Reader => new PipeReader(_pipe.Reader);
}


internal sealed class PipeWriter : IPipeWriter
{
    readonly System.IO.Pipelines.PipeWriter _writer;

    public PipeWriter(System.IO.Pipelines.PipeWriter writer)
    {
        // A null writer fails here instead of at the first forwarded call.
        _writer = writer ?? throw new System.ArgumentNullException(nameof(writer));
    }

    public System.IO.Stream AsStream(bool leaveOpen = false) => _writer.AsStream(leaveOpen);

    public ValueTask CompleteAsync(Exception? exception = null) => _writer.CompleteAsync(exception);
}
