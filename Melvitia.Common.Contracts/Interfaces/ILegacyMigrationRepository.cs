using Autodesk.Common.Logging;
using Autodesk.Extensions;
using LiteDB;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.DependencyInjection;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ILegacyMigrationRepository
{
    bool IsMigrated(string commonWorkspaceId);
}
