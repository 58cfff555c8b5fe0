using System;

namespace Melvitia.Common.Utilities.Process;

public sealed class ProcessEventArgs : EventArgs
{
    public ProcessEventArgs(ProcessData processData) => ProcessData = processData;

    public ProcessData ProcessData { get; }
}
