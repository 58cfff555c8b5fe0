using System.Collections.Generic;

namespace Melvitia.Common.Utilities.Reset.Utils;

/// <summary>The registry keys a shell-extension reset deleted: key path to the class name found there.</summary>
public sealed class ShellExtensionResetterResult
{
    public ShellExtensionResetterResult(IReadOnlyDictionary<string, string> removedRegistryKeys)
    {
        RemovedRegistryKeys = removedRegistryKeys;
    }

    public IReadOnlyDictionary<string, string> RemovedRegistryKeys { get; }
}
