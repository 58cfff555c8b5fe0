using Autodesk.Common.Logging;
using Autodesk.Extensions;
using LiteDB;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface ISubscriptionManagerCWStorage
{
    void Delete(string projectId);

    void UpdateSyncToken(string projectId, string syncToken);

    bool Any();

    string GetProjectSyncDbGuid(string projectId);

    bool IsLocalPathTaken(string localPath, string projectId);

    string GetProjectIdByRootFolderId(string rootFolderId);
}
