using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ILockingRule
{
    bool IsProcessConfiguredInRule(string path, ProcessInfo processInfo);

    bool IsExtensionConfiguredInRule(string path);
}
