using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IAdministratorSettings
{
    string AdminOverrideWorkspaceLocation { get; }

    bool EnableProjectSubscriptionImport { get; }
}
