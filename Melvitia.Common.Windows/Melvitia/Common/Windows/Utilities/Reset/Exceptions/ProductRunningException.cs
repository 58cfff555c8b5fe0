using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Common.Windows.Utilities.Reset.Exceptions;

/// <summary>The product's processes were still running after the time given to shut down.</summary>
[Serializable]
public sealed class ProductRunningException : Exception
{
    public ProductRunningException(IEnumerable<string> runningProcesses)
        : base("The product is still running: " + string.Join(", ", runningProcesses))
    {
        RunningProcesses = runningProcesses.ToList();
    }

    public IReadOnlyCollection<string> RunningProcesses { get; }
}
