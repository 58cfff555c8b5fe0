using Autodesk.Extensions;
using LiteDB;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IAccDocsProjectIdMappingStorage
{
    bool IsEnabled { get; }

    void AddOrUpdate(string cwProjectId, string forgeDmProjectId, string forgeDmHubId);
}
