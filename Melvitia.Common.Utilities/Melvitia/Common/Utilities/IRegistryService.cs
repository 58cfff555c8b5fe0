using Microsoft.Win32;

namespace Melvitia.Common.Utilities;

public interface IRegistryService
{
    int ReadRegistryDWord(string subKey, string valueName, int defaultValue);

    int ReadRegistryDWord(RegistryKey root, string subKey, string valueName, int defaultValue);

    string? ReadRegistryString(RegistryKey root, string subKey, string valueName);

    string ReadRegistryString(RegistryKey root, string subKey, string valueName, string defaultValue);
}
