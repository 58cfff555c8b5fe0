using System.Collections.Generic;
using System.Threading;
using Autodesk.Extensions;
using Autodesk.WipDm.Client.Entities;

namespace Melvitia.Connector.Forge.Common.Connections
{
    /// <summary>
    /// A connection to WIPDM.
    /// </summary>
    public interface IWipConnection
    {
        string RequestIdPrefix { get; }

        string GetBearerToken(bool refreshToken);

        string CreateFileStoreUrn(string fileName, string requestId, CancellationToken cancellationToken);

        Folder CreateFolder(Folder folder, string requestId, CancellationToken cancellationToken);

        void CreateRelationships(ICollection<Relationship> relationships, string requestId, CancellationToken cancellationToken);

        CreateVersionedFilesResponse CreateVersionedFile(CreateVersionedFilesRequest request, CancellationToken cancellationToken);

        void DeleteFolders(IEnumerable<Urn> folderUrns, string requestId, CancellationToken cancellationToken);

        void DeleteLineages(IEnumerable<Urn> lineageUrns, string requestId, CancellationToken cancellationToken);

        string GetDownloadUrl(Urn urn, string requestId, CancellationToken cancellationToken);

        GetEntitiesResponse GetEntities(ICollection<Urn> urns, string requestId, CancellationToken cancellationToken);

        Dictionary<string, global::Autodesk.WipDm.Client.Entities.EntityVariant> GetEntitiesByRelativePaths(Urn startingFolderUrn, ICollection<string> relativePaths, string requestId, CancellationToken cancellationToken);

        Folder GetFolder(Urn folderUrn, string requestId, CancellationToken cancellationToken);

        GetOrCreateFolderPathResponse GetOrCreateFolderPath(Urn folderUrn, string relativePath, string requestId, CancellationToken cancellationToken);

        FolderContents GetFolderContents(Urn folderUrn, bool containersOnly, string requestId, CancellationToken cancellationToken);

        FolderContents QueryFolderContents(QueryFolderContentsRequest request, CancellationToken cancellationToken);

        SystemData GetSystemData(CancellationToken cancellationToken);

        RelationshipQueryResults GetReferences(IEnumerable<Urn> parentUrns, string requestId, CancellationToken cancellationToken);

        RelationshipQueryResults QueryRelationships(RelationshipQuery query, string requestId, CancellationToken cancellationToken);

        VersionAndLineage GetVersionedFile(Urn verUrn, string requestId, CancellationToken cancellationToken);

        IEnumerable<VersionAndLineage> MoveFiles(ICollection<VersionAndLineage> filesToMove, string requestId, CancellationToken cancellationToken);

        IEnumerable<Urn> MoveFolders(ICollection<Urn> folderUrns, Urn targetFolderUrn, string requestId, CancellationToken cancellationToken);

        RenameEntityResponse RenameEntity(Urn entityUrn, string newName, string newTitle, string newLineageTitle, string requestId, CancellationToken cancellationToken);

        string GetDesignDescription(Urn urn, string requestId, CancellationToken cancellationToken);

        IEnumerable<Folder> GetFolderParents(Urn urn, string requestId, CancellationToken cancellationToken);
    }
}
