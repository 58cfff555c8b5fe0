using System.Collections.Generic;

namespace Melvitia.Common.Utilities.Reset.Utils;

/// <summary>The configuration folders a reset deleted.</summary>
public sealed class ConfigResetterResult
{
    public ConfigResetterResult(IReadOnlyCollection<string> removedDirectories)
    {
        RemovedDirectories = removedDirectories;
    }

    public IReadOnlyCollection<string> RemovedDirectories { get; }
}
