using System;
using Microsoft.Win32;

namespace Melvitia.Common.Utilities.Shell;

/// <summary>Registration of the product's shell extension COM classes.</summary>
public static class ExtensionComObject
{
    /// <summary>
    /// Runs registry work for COM registration against the hive it belongs in: the current
    /// user's, whose Software\Classes Windows merges into the classes of that user, so no
    /// elevation is needed. The context is handed through to the work.
    /// </summary>
    public static void AccessRegistryForCom(Action<RegistryKey, string> registryWork, string context)
    {
        if (registryWork is null)
        {
            throw new ArgumentNullException(nameof(registryWork));
        }

        registryWork(Registry.CurrentUser, context);
    }
}
