using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>The record of which legacy subscriptions were migrated to common workspace projects.</summary>
internal interface ILegacyMigrationRepository
{
    bool IsMigrated(string commonWorkspaceId);

    LegacyMigrationDbModel FindByForgeDmId(string forgeDmId);

    void Insert(LegacyMigrationDbModel migration);

    void Delete(string commonWorkspaceId);
}
