using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IValidatedFeatureFlags
{
    int ProjectSubscriptionLimit { get; }

    bool EnableProjectSelectionWithSearch { get; }
}
