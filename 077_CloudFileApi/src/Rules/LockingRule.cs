/*
 * Looks up the implicit-lock rule whose extension ends a path, then tells whether the path is
 * covered at all and whether a given process is one of that rule's apps.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;

namespace CloudFileApi.Rules;

internal sealed class LockingRule : ILockingRule
{
    private readonly IEnumerable<AppConfiguredForImplicitLock> _rules;

    public LockingRule(IEnumerable<AppConfiguredForImplicitLock> rules)
    {
        Check.IsNotNull(rules, nameof(rules));
        _rules = rules;
    }

    private AppConfiguredForImplicitLock? GetRules(string path)
    {
        // SingleOrDefault throws InvalidOperationException if two rules both end the path, for
        // example ".rvt" and "t".
        return _rules.SingleOrDefault(r => path.EndsWith(r.Extension, System.StringComparison.OrdinalIgnoreCase));
    }

    public bool IsExtensionConfiguredInRule(string path)
        => GetRules(path) is not null;

    /// <summary>
    /// A path with no matching rule yields false.
    /// </summary>
    public bool IsProcessConfiguredInRule(string path, ProcessInfo processInfo)
        => GetRules(path)?.IsApplicationConfiguredForImplicitLock(processInfo) ?? false;
}
