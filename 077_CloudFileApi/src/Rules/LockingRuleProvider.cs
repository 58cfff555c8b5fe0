/*
 * Builds a new LockingRule from the feature flags' implicit-locking map on every call, turning
 * each key into an extension and its value into the app list.
 */
using System.Linq;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;

namespace CloudFileApi.Rules;

internal sealed class LockingRuleProvider : ILockingRuleProvider
{
    private readonly IFeatureFlags _featureFlags;

    public LockingRuleProvider(IFeatureFlags featureFlags)
    {
        Check.IsNotNull(featureFlags, nameof(featureFlags));

        _featureFlags = featureFlags;
    }

    public ILockingRule GetLockingRule()
    {
        var lockingRules = _featureFlags.ImplicitLockingRules
            ?.Select(r => new AppConfiguredForImplicitLock(r.Key, r.Value))?
            .ToList();
        // A null map gives an empty rule that matches no path.
        return new LockingRule(lockingRules ?? Enumerable.Empty<AppConfiguredForImplicitLock>());
    }
}
