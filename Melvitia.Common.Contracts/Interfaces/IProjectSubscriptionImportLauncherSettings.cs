using System.Diagnostics.CodeAnalysis;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IProjectSubscriptionImportLauncherSettings
{
    bool IsAdminImportEnabled { get; }

    bool IsResetRecoveryEnabled { get; }
}
