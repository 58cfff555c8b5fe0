using System;

namespace Melvitia.Common.Utilities.Reset.Utils;

public interface IShellExtensionResetter
{
    event Action<string, int> ExaminingRegistryKeys;

    event Action<string> DeletingRegistryKey;

    ShellExtensionResetterResult RunShellExtensionReset();
}
