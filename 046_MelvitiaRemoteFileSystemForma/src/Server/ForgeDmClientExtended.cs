/*
 * Adapts the data-management client to the sync file-system model. Each public method takes a
 * FileSystemId, or plain hub, project and URN strings, and builds a request carrying the caller's
 * RequestId. It then awaits _forgeClient and turns the returned hubs, projects, folders, items and
 * versions into RemoteFolder, RemoteSyncRootFolder and RemoteFile values, through the shared
 * GenerateFileFromItem and GenerateFolder builders. Hub and project ids travel inside each id's
 * metadata, and every result rebuilds that metadata. Creating content takes two steps: a storage
 * call yields the storageUrn that CreateVersionAsync or CreateItemAsync then binds to a new
 * version, and CloseCircularReferenceLoopAsync afterwards gives each listed parent version a copy
 * that also references the new version.
 */
using Autodesk.Forge.Dm.Client.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Forge.Dm.Client;
using Autodesk.Forge.Dm.Client.Entities.Generic;
using Autodesk.Forge.Dm.Client.Entities.Requests;
using Autodesk.Forge.Dm.Client.Entities.Responses;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Forma.FileSync;
using Melvitia.RemoteFileSystem.Forma.Utilities;
using Newtonsoft.Json.Linq;
using Bim360 = Autodesk.Forge.Dm.Client.Entities.Bim360;
using Version = Autodesk.Forge.Dm.Client.Entities.Generic.Version;

namespace Melvitia.RemoteFileSystem.Forma.Server
{
    /// <summary>
    /// Extended version of the forge client that works with the melvitia domain information
    /// </summary>
    internal sealed class ForgeDmClientExtended : IForgeDmClientExtended
    {
        /// <summary>
        /// The class holds only these four readonly references and no other state, so its methods
        /// share nothing between calls beyond them.
        /// </summary>
        private readonly IForgeDmClient _forgeClient;
        private readonly IFormaFactory _formaFactory;
        /// <summary>
        /// Only GetProjectAsync uses this, and only when IsEnabled is set, to override the hub id
        /// taken from the item's metadata.
        /// </summary>
        private readonly IFormaProjectIdMappingStorage _formaProjectIdMapping;
        private readonly ILogger _logger;

        public ForgeDmClientExtended(
            IForgeDmClient forgeClient,
            IFormaFactory formaFactory,
            IFormaProjectIdMappingStorage formaProjectIdMapping,
            ILogger logger)
        {
            // Each dependency is required; the first null argument throws ArgumentNullException
            // naming that parameter.
            _forgeClient = forgeClient ?? throw new ArgumentNullException(nameof(forgeClient));
            _formaFactory = formaFactory ?? throw new ArgumentNullException(nameof(formaFactory));
            _formaProjectIdMapping = formaProjectIdMapping ?? throw new ArgumentNullException(nameof(formaProjectIdMapping));
            // The logger is wrapped in a context logger tagged with the class name. Methods that
            // take their own ILogger parameter log through that one instead.
            _logger = (logger ?? throw new ArgumentNullException(nameof(logger))).CreateContextLogger(new[] { nameof(ForgeDmClientExtended) });
        }

        /// <summary>
        /// This is the version extension type sent for every version created here: the first
        /// version of a new item in CreateItemAsync and later versions in CreateAnyVersionAsync.
        /// </summary>
        private static readonly string RequestExtensionType = "versions:autodesk.bim360:File";

        /// <summary>
        /// Returns a list of top level directories (a.k.a syncroots)
        /// </summary>
        /// <param name="context"></param>
        /// <param name="rootFolderId"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public async Task<IEnumerable<RemoteFolder>> GetHubsAsync(IRequestContext context, FileSystemId rootFolderId, CancellationToken ct)
        {
            // Only hubs whose extension type matches HubsFilterBim360Account are requested. This
            // single call is not paged, unlike the project listing in GetHubProjectsAsync.
            var request = new GetHubsRequest
            {
                RequestId = context.RequestId,
                Filters = new[]
                {
                    new KeyValuePair<string, string[]>(HubsFilterKey, new[] {HubsFilterBim360Account}),
                }
            };

            var hubs = await _forgeClient.GetHubs(request, ct).ConfigureAwait(false);

            var result = new List<RemoteFolder>();
            foreach (var hub in hubs.Hubs)
            {
                // The file-system name is the hub name with invalid file name characters removed,
                // or an empty string when that yields null. The raw name is kept separately as the
                // display name.
                var fileSafeName = hub.Name.RemoveInvalidFileNameCharacters() ?? "";
                var safeName = hub.Name ?? "";
                // The hub id becomes the folder's unique id, with hub metadata attached, and the
                // same value is stored under ForgeHubId.
                var fileSystemId = CreateHubId(hub.Id);

                // Creation and modification times are both set to the current UTC time rather than
                // taken from the hub.
                var data = new RemoteFolder(fileSystemId, rootFolderId, new FileSystemName(fileSafeName), safeName, DateTimeOffset.UtcNow, DateTimeOffset.UtcNow, hidden: false,
                    capabilities: RemoteFileCapabilities.CanCreateFile | RemoteFileCapabilities.CanCreateFolder | RemoteFileCapabilities.CanDeleteFile | RemoteFileCapabilities.CanContainFiles,
                    properties: new Dictionary<string, IFileSystemPropertyValue>(StringComparer.InvariantCultureIgnoreCase) {["ForgeHubId"] = new FileSystemPropertyValue(fileSystemId.UniqueId.Value)});

                result.Add(data);
            }

            return result;
        }

        /// <summary>
        /// Returns a list of top level directories (a.k.a syncroots)
        /// </summary>
        /// <param name="context"></param>
        /// <param name="hubId"></param>
        /// <param name="logger"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public async Task<IEnumerable<RemoteFolder>> GetHubProjectsAsync(IRequestContext context, IFileSystemId hubId, ILogger logger, CancellationToken ct)
        {
            // The hub id is the unique id of the passed folder id, normalised with
            // EnsureForgeDmProjectIdPrefix before it is sent.
            var request = new GetHubProjectsRequest
            {
                RequestId = context.RequestId,
                HubId = hubId.UniqueId.Value.EnsureForgeDmProjectIdPrefix()
            };

            var allProjects = new List<Project>();
            bool nextCallNeeded;

            // Pages are fetched until a response has no NextPage, reusing the same request object
            // with its PageNumber moved forward. For example, a first response with
            // NextPage.Number 2 sets PageNumber to 2; a second response without NextPage ends the
            // loop, leaving both pages' projects in allProjects.
            do
            {
                var projectsResponse = await _forgeClient.GetHubProjects(request, ct).ConfigureAwait(false);

                allProjects.AddRange(projectsResponse.Projects);

                if (null != projectsResponse.NextPage)
                {
                    nextCallNeeded = true;
                    request.PageNumber = projectsResponse.NextPage.Number;
                }
                else
                {
                    nextCallNeeded = false;
                }
            } while (nextCallNeeded);

            var result = new List<RemoteFolder>();
            foreach (var project in allProjects)
            {
                //if rootFolderUrn is not available, we skip the project as we can't sync against it.
                if (project.RootFolderUrn == null)
                {
                    // This is logged at warning level with the EventLog tag through the caller's
                    // logger rather than _logger, and the loop moves on to the next project.
                    logger.Log(LogType.Warning, new[] { "EventLog" },
                        "Skipping project '{project}' in hub '{hub}' in Select Projects due to missing root folder", project.Name, hubId.UniqueId.Value);
                    continue;
                }

                //FileSystem Stuff
                var rootFolderId = CreateProjectId(project.RootFolderUrn, hubId.UniqueId.Value, project.Id);
                // The sync root built just above uses the project's root folder URN as its unique
                // id. The project name is stripped of invalid file name characters for the local
                // name, while the raw name stays the display name.
                var fileSafeName = new FileSystemName(project.Name.RemoveInvalidFileNameCharacters());
                // ForgeParentId holds the hub id, since the hub is the sync root's parent in this
                // tree. WebView is copied from the project as given.
                var projectPropFields = new Dictionary<string, IFileSystemPropertyValue>(StringComparer.InvariantCultureIgnoreCase)
                {
                    ["ForgeHubId"] = new FileSystemPropertyValue(hubId.UniqueId.Value), 
                    ["ForgeProjectId"] = new FileSystemPropertyValue(project.Id),
                    ["ForgeParentId"] = new FileSystemPropertyValue(hubId.UniqueId.Value),
                    ["WebView"] = new FileSystemPropertyValue(project.WebView)
                };
                // Only projects returned as Bim360Project get a BimProjectType entry, stored under
                // a key built from that property's name. Other project types omit the key.
                if (project is Bim360.Bim360Project forgeBim360Project)
                {
                    projectPropFields["Autodesk.DesktopConnector.Docs." + nameof(Bim360.Bim360Project.BimProjectType)] = new FileSystemPropertyValue(forgeBim360Project.BimProjectType.ToString());
                }
                // Both timestamps are the current UTC time, and the hub id passed in becomes the
                // sync root's parent.
                var data = new RemoteSyncRootFolder(rootFolderId, hubId, fileSafeName, project.Name, DateTimeOffset.UtcNow, DateTimeOffset.UtcNow, projectPropFields);

                result.Add(data);
            }

            return result.Where(r => r != null);
        }

        /// <summary>
        /// Gets project
        /// </summary>
        /// <param name="context"></param>
        /// <param name="itemId"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public async Task<GetProjectResponse> GetProjectAsync(IRequestContext context, IFileSystemId itemId, CancellationToken ct)
        {
            // context and itemId are checked first because both are dereferenced below.
            Check.IsNotNull(context, nameof(context));
            Check.IsNotNull(itemId, nameof(itemId));

            // The project id comes from the id's metadata and is normalised with the same prefix
            // helper as the hub id.
            var projectId = itemId.ExtractProjectId().EnsureForgeDmProjectIdPrefix();
            string forgeHubId;

            // With the mapping enabled, a stored hub for the project wins over the hub in the
            // item's metadata, and a null lookup falls back to the metadata hub. For example, if
            // storage maps the project to hub H2 while the metadata says H1, the request goes to
            // H2; with no entry it goes to H1.
            if (_formaProjectIdMapping.IsEnabled)
            {
                var lookedUpHubId = _formaProjectIdMapping.TryGetForgeDmHubId(projectId);
                _logger.Log(LogType.Trace, "GetProjectAsync TryGetForgeDmHubId: projectId={ProjectId}, result={HubId}",
                    projectId, lookedUpHubId ?? "(null - using metadata hub)");
                forgeHubId = lookedUpHubId ?? itemId.ExtractHubId().EnsureForgeDmProjectIdPrefix();
            }
            else
            {
                forgeHubId = itemId.ExtractHubId().EnsureForgeDmProjectIdPrefix();
            }

            var request = new GetHubProjectRequest
            {
                RequestId = context.RequestId,
                HubId = forgeHubId,
                ProjectId = projectId,
            };

            // The service response is returned as is, with no conversion to a file-system type.
            return await _forgeClient.GetHubProject(request, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Get meta data from the remote file system.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="fileId">The file unique identifier.</param>
        /// <param name="ct"></param>
        public async Task<RemoteFile> GetFileAsync(IRequestContext context, FileSystemId fileId, CancellationToken ct)
        {
            // Hub and project come from the id's metadata, while the id's unique value is used as
            // the item URN.
            IFileMetaData fileMetaData = fileId.ToFileMetaData();
            return await GetFileAsync(context, fileMetaData.HubId, fileMetaData.ProjectId, fileId.UniqueId.Value, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Get meta data from the remote file system.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="hubId"></param>
        /// <param name="projectId"></param>
        /// <param name="itemUrn">The file version URN.</param>
        /// <param name="ct"></param>
        public async Task<RemoteFile> GetFileAsync(IRequestContext context, string hubId, string projectId, string itemUrn, CancellationToken ct)
        {
            GetItemResponse forgeItemResponse = await GetRawFileAsync(context, projectId, itemUrn, ct);
            // The file is built through the overload that describes the item's tip version and
            // keeps the item's own hidden flag.
            IItem forgeItem = forgeItemResponse.Item.ToIItem();
            var file = GenerateFileFromItem(context, hubId, projectId, forgeItem);
            return file;
        }

        /// <summary>
        /// Get Raw Data from response from the remote file system.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="fileId">The file unique identifier.</param>
        /// <param name="ct"></param>
        public async Task<GetItemResponse> GetRawFileAsync(IRequestContext context, FileSystemId fileId, CancellationToken ct)
        {
            var fileMetaData = fileId.ToFileMetaData();
            // Unlike GetFileAsync, no hub id is needed, because the raw response is returned
            // without building a RemoteFile.
            return await GetRawFileAsync(context, fileMetaData.ProjectId, fileId.UniqueId.Value, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Get meta data from the remote file system.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="projectId"></param>
        /// <param name="itemUrn">The file version URN.</param>
        /// <param name="ct"></param>
        private async Task<GetItemResponse> GetRawFileAsync(IRequestContext context, string projectId, string itemUrn, CancellationToken ct)
        {
            // itemUrn is parsed with ForgeDmUrn.FromString, so callers pass the full URN string,
            // such as a file id's unique value.
            var request = new GetItemRequest
            {
                Project = projectId,
                ItemUrn = ForgeDmUrn.FromString(itemUrn), // item id.uniqueId.Value
                RequestId = context.RequestId
            };

            return await _forgeClient.GetItem(request, ct).ConfigureAwait(false);
        }


        /// <summary>
        /// Create a place to store the meta data.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="fileId"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public async Task<CreateStorageResponse> CreateFileVersionStorageAsync(IRequestContext context, FileSystemId fileId, CancellationToken ct)
        {
            // This reserves storage for a further version of an existing file. The file name and
            // parent folder URN come from the file id's metadata, so the data is placed beside the
            // existing item.
            IFileMetaData fileMetaData = fileId.ToFileMetaData();
            var request = new CreateStorageRequest
            {
                Project = fileMetaData.ProjectId,
                FileName = fileMetaData.Name,
                FolderUrn = fileMetaData.ParentFolderUrn.ToUrn(),
                RequestId = context.RequestId,
            };

            var reponse = await _forgeClient.CreateStorage(request, ct).ConfigureAwait(false);

            // The response is accepted only with HttpStatusCode.Created, which Check.IsTrue
            // verifies before the response is returned.
            Check.IsTrue(reponse.StatusCode == HttpStatusCode.Created, nameof(reponse.StatusCode));

            return reponse;
        }

        /// <summary>
        /// Create a place to store the data of the initial version of a new file.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="folderId"></param>
        /// <param name="fileName"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public async Task<CreateStorageResponse> CreateInitialVersionStorageAsync(IRequestContext context, IFileSystemId folderId, FileSystemName fileName, CancellationToken ct)
        {
            // For a first version, the folder id is the target folder itself, so its URN is used
            // directly and the caller supplies the name. CreateFileVersionStorageAsync instead
            // reads both from an existing file's metadata.
            var folderMetaData = folderId.ToFolderMetaData();
            var request = new CreateStorageRequest
            {
                Project = folderMetaData.ProjectId,
                FileName = fileName,
                FolderUrn = folderId.ToUrn(),
                RequestId = context.RequestId,
            };

            var reponse = await _forgeClient.CreateStorage(request, ct).ConfigureAwait(false);

            // As with the other storage call, only a Created status lets the response through to
            // the caller.
            Check.IsTrue(reponse.StatusCode == HttpStatusCode.Created, nameof(reponse.StatusCode));

            return reponse;
        }

        /// <inheritdoc />
        private async Task<CreateVersionResponse> CreateAnyVersionAsync(
            IRequestContext requestContext,
            IFileMetaData fileMetaData, FileSystemId existingFileId,
            string storageUrn,
            IEnumerable<CreateVersionRef> references,
            CancellationToken ct)
        {
            // The existing item's URN is sent as the parent of the new version. storageUrn must
            // come from an earlier storage call, and the references go into Refs unchanged.
            var request = new CreateAnyVersionRequest
            {
                Project = fileMetaData.ProjectId,
                Name = fileMetaData.Name,
                Extension = new RequestExtension(RequestExtensionType, "1.0"),
                ParentItemUrn = existingFileId.ToUrn(),
                StorageUrn = storageUrn,
                RequestId = requestContext.RequestId,
                Refs = references
            };

            return await _forgeClient.CreateAnyVersion(request, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Create an immutable version based of the parent immutable version and link the data.
        /// </summary>
        /// <param name="requestContext"></param>
        /// <param name="existingFileId"></param>
        /// <param name="storageUrn"></param>
        /// <param name="referencedFileIds">The referenced file ids.</param>
        /// <param name="circularReferenceParentFileIds"></param>
        /// <param name="ct"></param>
        public async Task<RemoteFile> CreateVersionAsync(IRequestContext requestContext, FileSystemId existingFileId, string storageUrn,
            IEnumerable<IFileSystemReference> referencedFileIds,
            IEnumerable<IFileSystemReference> circularReferenceParentFileIds,
            CancellationToken ct)
        {
            // The references are built before the version call because the version is created
            // together with them in one request.
            var fileMetaData = existingFileId.ToFileMetaData();
            var refs = CreateReferenceObject(referencedFileIds);

            var versionResponse = await CreateAnyVersionAsync(requestContext, fileMetaData, existingFileId, storageUrn, refs, ct).ConfigureAwait(false);

            // The version must come back Created before the item is read again.
            Check.IsTrue(versionResponse.StatusCode == HttpStatusCode.Created, nameof(versionResponse.StatusCode));

            var itemRequest = new GetItemRequest
            {
                Project = fileMetaData.ProjectId,
                ItemUrn = existingFileId.ToUrn(), //ItemId
                RequestId = requestContext.RequestId,
            };

            // The item is read again after the version exists. The file is then built from this
            // item paired with the version from the create response, not the item's tip version,
            // and that overload reports hidden as false.
            var itemResponse = await _forgeClient.GetItem(itemRequest, ct).ConfigureAwait(false); 
            IItem item = itemResponse.Item.ToIItem();
            IVersion version = versionResponse.Version.ToIVersion();
            var newFile = GenerateFileFromItem(requestContext, fileMetaData.HubId, fileMetaData.ProjectId, item, version);

            // This runs last because each parent copy has to reference the new version's URN,
            // which exists only after creation. A failure here throws after the new version has
            // already been created.
            await CloseCircularReferenceLoopAsync(requestContext, fileMetaData.ProjectId, versionResponse.Version.Urn, circularReferenceParentFileIds, ct).ConfigureAwait(false);

            return newFile;
        }

        /// <summary>
        /// Create an immutable item and link the data.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="parentFolderId"></param>
        /// <param name="fileName"></param>
        /// <param name="storageUrn"></param>
        /// <param name="referencedFileIds">The file version referenced by the new version.</param>
        /// <param name="circularReferenceParentFileIds">The file version IDs to be circular referenced by the new version.</param>
        /// <param name="ct"></param>
        public async Task<RemoteFile> CreateItemAsync(IRequestContext context, IFileSystemId parentFolderId, FileSystemName fileName,
            string storageUrn, IEnumerable<IFileSystemReference> referencedFileIds, IEnumerable<IFileSystemReference> circularReferenceParentFileIds, CancellationToken ct)
        {
            // Hub and project are read from the parent folder's id, and the new item is given the
            // same ones.
            var projectId = parentFolderId.ExtractProjectId();
            var hubId = parentFolderId.ExtractHubId();
            var refs = CreateReferenceObject(referencedFileIds);

            // One request creates both the item and its first version. The item extension marks a
            // file item, and the version extension is the same RequestExtensionType used for later
            // versions.
            var request = new CreateItemRequest
            {
                Project = projectId,
                ItemExtension = new RequestExtension("items:autodesk.bim360:File", "1.0"),
                ParentFolderUrn = parentFolderId.ToUrn(),
                VersionExtension = new RequestExtension(RequestExtensionType, "1.0"),
                VersionName = fileName,
                StorageUrn = storageUrn,
                RequestId = context.RequestId,
                Refs = refs
            };

            var response = await _forgeClient.CreateItem(request, ct).ConfigureAwait(false);

            // The item must come back Created before it is converted.
            Check.IsTrue(response.StatusCode == HttpStatusCode.Created, nameof(response.StatusCode));

            var forgeItem = response.Item.ToIItem();

            // The file is built from the returned item with its tip version, which is the version
            // created by this request.
            var file = GenerateFileFromItem(context, hubId, projectId, forgeItem);

            // Each circular parent is made to reference the new item's tip version URN.
            await CloseCircularReferenceLoopAsync(context, projectId, response.Item.TipVersion.Urn, circularReferenceParentFileIds, ct).ConfigureAwait(false);

            return file;
        }

        /// <summary>
        /// For each parent reference, this lists the refs of the parent's version and keeps those
        /// whose FromId is that version. It turns their ToId values into URNs, appends the new
        /// version's URN, and copies the parent version within its own item with that list. For
        /// example, a parent referencing A and B gets a copy referencing A, B and the new version
        /// N. The rebuilt refs carry no extension data, and an empty parent list makes no calls.
        /// </summary>
        private async Task CloseCircularReferenceLoopAsync(IRequestContext context, string projectId, ForgeDmUrn newItemVersionUrn,
            IEnumerable<IFileSystemReference> circularReferenceParentFileIds,
            CancellationToken ct)
        {
            // Parents are handled one at a time, so if one fails, the copies already made for
            // earlier parents stay in place.
            foreach (var circularParentReference in circularReferenceParentFileIds)
            {
                var parentMetaData = circularParentReference.FileSystemId.ToFileMetaData();
                var listRefRequest = new ListRefsRequest
                {
                    Project = projectId,
                    VersionIds = new[] { parentMetaData.VersionUrn },
                    RequestId = context.RequestId
                };

                var listRefResponse = await _forgeClient.ListRefs(listRefRequest, ct).ConfigureAwait(false);
                // ListRefs must answer OK before its references are read.
                Check.IsTrue(listRefResponse.StatusCode == HttpStatusCode.OK, nameof(listRefResponse.StatusCode));

                // Only references whose FromId is the parent version are carried over; entries
                // pointing into the parent are dropped before the new URN is appended.
                var circularReference =
                    CreateReferenceObject(new List<ForgeDmUrn>(
                        listRefResponse.References.Where(x => x.Meta.FromId == parentMetaData.VersionUrn).Select(
                            x => ForgeDmUrn.FromString(x.Meta.ToId))) { newItemVersionUrn });

                var copyRequest = new CopyVersionToSameItemRequest
                {
                    CopyFrom = ForgeDmUrn.FromString(parentMetaData.VersionUrn),
                    Project = projectId,
                    Refs = circularReference,
                    RequestId = context.RequestId
                };
                var copyResponse = await _forgeClient.CopyVersionToSameItem(copyRequest, ct).ConfigureAwait(false);
                // Each copy must come back Created before the next parent is handled.
                Check.IsTrue(copyResponse.StatusCode == HttpStatusCode.Created, nameof(copyResponse.StatusCode));
            }
        }

        /// <summary>
        /// Create a folder on the remote file system.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="parentFolderId"></param>
        /// <param name="folderName"></param>
        /// <param name="ct"></param>
        public async Task<RemoteFolder> CreateFolderAsync(IRequestContext context, IFileSystemId parentFolderId, FileSystemName folderName, CancellationToken ct)
        {
            // The new folder takes the hub and project from its parent's id, and its extension
            // type is FolderType.
            var projectId = parentFolderId.ExtractProjectId();
            var hubId = parentFolderId.ExtractHubId();
            var request = new CreateFolderRequest
            {
                Project = projectId,
                ParentFolderUrn = parentFolderId.ToUrn(),
                Extension = new RequestExtension(FolderType, "1.0"),
                Name = folderName,
                RequestId = context.RequestId
            };

            var response = await _forgeClient.CreateFolder(request, ct).ConfigureAwait(false);

            // The returned folder is converted using the parent's hub and project.
            return GenerateFolder(response.Folder, hubId, projectId);
        }

        /// <summary>
        /// Create a new version of an exisitng item
        /// </summary>
        public async Task<RemoteFile> PatchVersionAsync(IRequestContext context, FileSystemId fileId, FileSystemName newFileName, CancellationToken ct)
        {
            // The item is read first to find its tip version, because the rename is applied to
            // that version and not to the item.
            var fileMetaData = fileId.ToFileMetaData();
            var tipItemRequest = new GetItemRequest
            {
                Project = fileMetaData.ProjectId,
                ItemUrn = ForgeDmUrn.FromString(fileId.UniqueId.Value), // item id.uniqueId.Value
                RequestId = context.RequestId,
            };

            var tipItemResponse = await _forgeClient.GetItem(tipItemRequest, ct).ConfigureAwait(false);

            var request = new PatchVersionRequest
            {
                Project = fileMetaData.ProjectId,
                VersionUrn = tipItemResponse.Item.TipVersion.Id.ToUrn(),
                Name = newFileName,
                RequestId = context.RequestId,
            };

            var response = await _forgeClient.PatchVersion(request, ct).ConfigureAwait(false);

            // The result pairs the item as read before the patch with the patched version from the
            // response, and the version overload reports hidden as false.
            var forgeItem = tipItemResponse.Item.ToIItem();
            var forgeVersion = response.Version.ToIVersion();

            return GenerateFileFromItem(context, fileMetaData.HubId, fileMetaData.ProjectId, forgeItem, forgeVersion);
        }

        /// <summary>
        /// Move file item
        /// </summary>
        public async Task<RemoteFile> MoveItemAsync(IRequestContext context, FileSystemId fileId, IFileSystemId targetFolderId, CancellationToken ct)
        {
            // Only the folder changes in a move, so hub and project are taken from the file's
            // existing metadata.
            var fileMetaData = fileId.ToFileMetaData();
            var request = new MoveItemRequest
            {
                Project = fileMetaData.ProjectId,
                ItemUrn = fileId.ToUrn(),
                DestinationFolderUrn = targetFolderId.ToUrn(),
                RequestId = context.RequestId
            };

            var response = await _forgeClient.MutableMoveItem(request, ct).ConfigureAwait(false);

            var forgeItem = response.Item.ToIItem();
            // The file is rebuilt from the item in the response, so its parent id is whatever
            // ParentFolderUrn that item reports.
            return GenerateFileFromItem(context, fileMetaData.HubId, fileMetaData.ProjectId, forgeItem);
        }

        /// <summary>
        /// Move folder item
        /// </summary>
        public async Task<RemoteFolder> PatchFolderAsync(IRequestContext context, FileSystemId folderId, IFileSystemId targetFolderId, FileSystemName folderName, CancellationToken ct)
        {
            // Rename and reparent travel in one request: both the new name and the target folder
            // URN are always sent, even when only one of them changes.
            var folderMetaData = folderId.ToFolderMetaData();
            var request = new PatchFolderRequest
            {
                Project = folderMetaData.ProjectId,
                Name = folderName,
                FolderUrn = folderId.ToUrn(),
                ParentFolderUrn = targetFolderId.ToUrn(),
                RequestId = context.RequestId
            };

            var response = await _forgeClient.PatchFolder(request, ct).ConfigureAwait(false);

            return GenerateFolder(response.Folder, folderMetaData.HubId, folderMetaData.ProjectId);
        }

        /// <summary>
        /// Get folder item
        /// </summary>
        public async Task<RemoteFolder> GetFolderAsync(IRequestContext context, FileSystemId folderId, CancellationToken ct)
        {
            // Hub and project come from the folder id's metadata and are copied onto both the
            // returned folder and its parent id.
            var folderMetaData = folderId.ToFolderMetaData();
            var request = new GetFolderRequest
            {
                Project = folderMetaData.ProjectId,
                FolderUrn = folderId.ToUrn(),
                RequestId = context.RequestId,
            };

            var response = await _forgeClient.GetFolder(request, ct).ConfigureAwait(false);

            return GenerateFolder(response.Folder, folderMetaData.HubId, folderMetaData.ProjectId);
        }

        /// <summary>
        /// Get folder item by parts
        /// </summary>
        public async Task<RemoteFolder> GetFolderAsync(IRequestContext context, string hubId, string projectId, string folderUrn, CancellationToken ct)
        {
            // This sends the same request as the id-based overload, but the URN is parsed from a
            // string and hub and project are passed in directly.
            var request = new GetFolderRequest
            {
                Project = projectId,
                FolderUrn = ForgeDmUrn.FromString(folderUrn),
                RequestId = context.RequestId,
            };

            var response = await _forgeClient.GetFolder(request, ct).ConfigureAwait(false);

            return GenerateFolder(response.Folder, hubId, projectId);
        }

        /// <summary>
        /// Move folder item
        /// </summary>
        public async Task<RemoteFolder> MoveFolderAsync(IRequestContext context, FileSystemId folderId, IFileSystemId targetFolderId, CancellationToken ct)
        {
            var folderMetaData = folderId.ToFolderMetaData();
            // Unlike PatchFolderAsync, only the destination folder is sent, and the folder name is
            // left as it is.
            var request = new MoveFolderRequest
            {
                Project = folderMetaData.ProjectId,
                FolderUrn = folderId.ToUrn(),
                DestinationFolderUrn = targetFolderId.ToUrn(),
                RequestId = context.RequestId
            };

            var response = await _forgeClient.MoveFolder(request, ct).ConfigureAwait(false);

            return GenerateFolder(response.Folder, folderMetaData.HubId, folderMetaData.ProjectId);
        }

        /// <summary>
        /// Deletes this file at the system level, this should be implemented as an immutable delete.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="fileId">The file ID to be deleted.</param>
        /// <param name="ct"></param>
        public Task DeleteFileAsync(IRequestContext context, FileSystemId fileId, CancellationToken ct)
        {
            // This method is not async: the client's task is returned directly, so anything thrown
            // while building the request reaches the caller synchronously rather than through the
            // task.
            IFileMetaData fileMetaData = fileId.ToFileMetaData();
            var request = new ImmutableDeleteItemRequest
            {
                Project = fileMetaData.ProjectId,
                ItemUrn = fileId.ToUrn(),
                RequestId = context.RequestId,
            };

            return _forgeClient.ImmutableDeleteItem(request, ct);
        }

        public Task DeleteFolderAsync(IRequestContext context, FileSystemId folderId, CancellationToken ct)
        {
            // Only the project id and folder URN are needed here; the hub is not read.
            var projectId = folderId.ExtractProjectId();
            var folderUrn = folderId.ToUrn();
            var request = new ImmutableDeleteFolderRequest() { Project = projectId, FolderUrn = folderUrn, RequestId = context.RequestId };
            return _forgeClient.ImmutableDeleteFolder(request, ct);
        }

        /// <summary>
        /// Reserve a file version.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="fileId">The file ID to be reserved.</param>
        /// <param name="ct"></param>
        /// <returns>The reserved file.</returns>
        public async Task<RemoteFile> ReserveItemAsync(IRequestContext context, FileSystemId fileId, CancellationToken ct)
        {
            IFileMetaData fileMetaData = fileId.ToFileMetaData();
            var request = new ReserveItemRequest
            {
                Project = fileMetaData.ProjectId,
                ItemUrn = fileId.ToUrn(),
                RequestId = context.RequestId,
            };

            // The file is rebuilt from the returned item, so its lock fields and LockedBy value
            // are computed against context.UserId.
            var response = await _forgeClient.ReserveItem(request, ct).ConfigureAwait(false);

            IItem item = response.Item.ToIItem();
            return GenerateFileFromItem(context, fileMetaData.HubId, fileMetaData.ProjectId, item);
        }

        /// <summary>
        /// Un-reserve a file version.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="fileId">The file ID to be un-reserved.</param>
        /// <param name="ct"></param>
        /// <returns>The un-reserved file.</returns>
        public async Task<RemoteFile> UnReserveItemAsync(IRequestContext context, FileSystemId fileId, CancellationToken ct)
        {
            IFileMetaData fileMetaData = fileId.ToFileMetaData();
            var request = new UnreserveItemRequest
            {
                Project = fileMetaData.ProjectId,
                ItemUrn = fileId.ToUrn(),
                RequestId = context.RequestId,
            };

            var response = await _forgeClient.UnreserveItem(request, ct).ConfigureAwait(false);

            // When the returned item's Reserved is false, the result gets UnlockedLockInformation
            // and no LockedBy or LockedAt properties.
            IItem item = response.Item.ToIItem();
            return GenerateFileFromItem(context, fileMetaData.HubId, fileMetaData.ProjectId, item);
        }

        /// <summary>
        /// Gets all referenced files for a given version.
        /// </summary>
        public async Task<IReadOnlyList<IReferencedRemoteFile>> GetReferencedItemsAsync(IRequestContext context, IFileSystemId fileId, ILogger logger, CancellationToken ct)
        {
            // The version URN in the id's metadata selects which version's references are listed.
            IFileMetaData fileMetaData = fileId.ToFileMetaData();
            var request = new ListRefsRequest
            {
                Project = fileMetaData.ProjectId,
                VersionIds = new[] { fileMetaData.VersionUrn },
                RequestId = context.RequestId
            };

            var refsResponse = await _forgeClient.ListRefs(request, ct).ConfigureAwait(false);

            var items = refsResponse.IncludedItems;
            // Only references leaving this version are kept. For example, if 5 references are
            // returned, 3 have this version as FromId, and 1 of those 3 is not of type versions,
            // the log shows 5 total and 3 matching, and 2 files are returned.
            var filteredReferences = refsResponse.References
                .Where(x => x.Meta.FromId == fileMetaData.VersionUrn)
                .ToList();

            logger.Log(LogType.Trace, "Found {TotalReferences} total references, {MatchingReferences} matching references for version {VersionUrn} in project {ProjectId}",
                refsResponse.References.Count, filteredReferences.Count, fileMetaData.VersionUrn, fileMetaData.ProjectId);

            // Conversion returns null for unsupported reference types, and WhereNotNull drops
            // those before the list is built.
            var referencedFiles = filteredReferences
                .Select(x => ConvertToReferencedRemoteFile(x, items, context, fileMetaData.HubId, fileMetaData.ProjectId, logger))
                .WhereNotNull()
                .ToList();

            logger.Log(LogType.Trace, "Successfully processed {ProcessedReferences} referenced files for version {VersionUrn}",
                referencedFiles.Count, fileMetaData.VersionUrn);

            return referencedFiles;
        }

        /// <summary>
        /// Builds one referenced file from a reference. It uses the reference's target version,
        /// paired with that version's item from the included items, plus four metadata values read
        /// with defaults.
        /// </summary>
        private IReferencedRemoteFile ConvertToReferencedRemoteFile(
            ReferenceListEntity reference,
            IEnumerable<Item> items,
            IRequestContext context,
            string hubId,
            string projectId,
            ILogger logger)
        {
            // Our current Forge service test endpoint appears to have an issue where
            // inputs are not shown for some model versions.  We return null to skip
            // the file until the issue is resolved. 
            // The issue appears related to the access check in forge OSS. 
            if (!reference.Type.Equals("versions", StringComparison.InvariantCultureIgnoreCase))
            {
                // A reference of any type other than versions is logged as a warning and skipped
                // by returning null.
                logger.Log(LogType.Warning,
                    "Unsupported reference type found: {ReferenceType}", reference.Type);

                return null;
            }

            // Meta.To is cast to Version, so a target of another runtime type throws
            // InvalidCastException.
            var version = (Version)reference.Meta.To;
            var toItemId = version.ItemUrn.ToString();
            // The target item must be among the included items, matched on id ignoring case; First
            // throws InvalidOperationException when none matches.
            var item = items.First(i => i.Id.Equals(toItemId, StringComparison.InvariantCultureIgnoreCase)).ToIItem();

            // The referenced version is used, not the item's tip, so the file describes exactly
            // the version that was referenced.
            var toRemoteFile = GenerateFileFromItem(context, hubId, projectId, item, version.ToIVersion());

            // When its key is absent, referenceId defaults to an empty string, the two path values
            // to null, and hasPathChanged to null.
            string referenceId = ExtractMetadata(reference, "referenceId", "");
            string xrefPath = ExtractMetadata<string>(reference, "checkedInChildPath", null);
            string xrefFullFileName = ExtractMetadata<string>(reference, "checkedInParentFolder", null);
            bool? hasPathChanged = ExtractMetadata<bool?>(reference, "hasPathChanged", null);

            return _formaFactory.CreateReferencedRemoteFile(
                item: toRemoteFile,
                referenceId: referenceId,
                checkedInChildPath: xrefPath,
                checkedInParentFolder: xrefFullFileName,
                hasPathChanged: hasPathChanged);
        }

        /// <summary>
        /// Reads one key from the reference metadata. A missing token, or a value that converts to
        /// null, gives defaultValue. For example, hasPathChanged stored as true yields true, while
        /// an absent key yields null.
        /// </summary>
        private static T ExtractMetadata<T>(ReferenceListEntity reference, string key, T defaultValue)
        {
            var jToken = reference.Meta.Metadata.Data[key];
            if (jToken == null)
            {
                return defaultValue;
            }

            var value = jToken.Value<T>();
            return value == null ? defaultValue : value;
        }

        /// <summary>
        /// A hub's unique id is the hub id itself, paired with hub metadata.
        /// </summary>
        private static FileSystemId CreateHubId(string hubUniqueId)
        {
            string metaData = MetaData.CreateHubMetaData();
            return new FileSystemId(new SyncObjectId(hubUniqueId), metaData);
        }

        /// <summary>
        /// A project sync root uses its root folder URN as its unique id, and its metadata carries
        /// the hub id, the project id and that URN.
        /// </summary>
        private static FileSystemId CreateProjectId(ForgeDmUrn projectFolderUrn, string hubId, string projectId)
        {
            string metaData = MetaData.CreateProjectMetaData(hubId, projectId, projectFolderUrn.ToString());
            return new FileSystemId(new SyncObjectId(projectFolderUrn.ToString()), metaData);
        }

        /// <summary>
        /// Describes the item's tip version and keeps the item's own hidden flag.
        /// </summary>
        internal static RemoteFile GenerateFileFromItem(IRequestContext context, string hubId, string projectId, IItem responseItem)
        {
            return GenerateFileFromItem(context, hubId, projectId, responseItem, responseItem.Hidden, responseItem.TipVersion);
        }

        /// <summary>
        /// Describes an explicitly given version and always reports the file as not hidden.
        /// </summary>
        internal static RemoteFile GenerateFileFromItem(IRequestContext context, string hubId, string projectId, IItem responseItem, IVersion version)
        {
            return GenerateFileFromItem(context, hubId, projectId, responseItem, hidden: false, version);
        }

        private static RemoteFile GenerateFileFromItem(IRequestContext context, string hubId, string projectId, IItem responseItem, bool hidden, IVersion version)
        {
            // The unique id is the item id. The metadata records hub, project, parent folder URN,
            // the version's storage id (empty when null), the version name and the version id.
            var fileId = new FileSystemId(new SyncObjectId(responseItem.Id),
                MetaData.CreateFileMetaData(hubId, projectId, responseItem.ParentFolderUrn.ToString(), version.StorageId ?? string.Empty, version.Name, version.Id));

            // Property keys compare ignoring case. ConformingStatus gets a value only for a
            // Bim360FileVersion; any other version passes null to the factory.
            var extraFields = new Dictionary<string, IFileSystemPropertyValue>(StringComparer.InvariantCultureIgnoreCase)
            {
                ["Autodesk.DesktopConnector.Docs.VersionLabel"] = RemoteObjectFactory.VersionValue(version.VersionNumber),
                ["System.Size"] = RemoteObjectFactory.FileSizeValue(version.StorageSize),
                ["System.Author"] = RemoteObjectFactory.AuthorValue(responseItem.CreateUserName),
                ["Autodesk.DesktopConnector.Docs.CloudCreatedAt"] = new FileSystemPropertyValue(responseItem.CreateTime.UtcDateTime),
                ["Autodesk.DesktopConnector.Docs.CloudLastModifiedAt"] = new FileSystemPropertyValue(responseItem.LastModifiedTime.UtcDateTime),
                ["ForgeHubId"] = new FileSystemPropertyValue(hubId),
                ["ForgeProjectId"] = new FileSystemPropertyValue(projectId),
                ["ForgeParentId"] = new FileSystemPropertyValue(responseItem.ParentFolderUrn.ToString() ?? string.Empty),
                ["ForgeItemId"] = new FileSystemPropertyValue(responseItem.Urn.ToString()),
                ["ForgeVersionId"] = new FileSystemPropertyValue(version.Urn.ToString() ?? string.Empty),
                ["ForgeVersionNumber"] = new FileSystemPropertyValue(version.VersionNumber),
                ["Autodesk.DesktopConnector.Docs.ConformingStatus"] = RemoteObjectFactory.ConformingStatusValue((version as Bim360.Bim360FileVersion)?.ConformingStatus),
                ["WebView"] = new FileSystemPropertyValue(responseItem.WebView?.ToString() ?? ""),
                ["Autodesk.DesktopConnector.Docs.LockStatus"] = RemoteObjectFactory.LockStatusValue(responseItem.Reserved),
                ["Autodesk.DesktopConnector.Docs.IsLocked"] = RemoteObjectFactory.LockedValue(responseItem.Reserved),
                ["Autodesk.DesktopConnector.Docs.UpdatedBy"] = new FileSystemPropertyValue(version.CreateUserName ?? "",
                    version.CreateUserName),
            };
            // LockedBy is added only for reserved items, and LockedAt only when a reserve time is
            // also present. Neither key is in the initializer, so Add cannot collide.
            if (responseItem.Reserved)
            {
                extraFields.Add("Autodesk.DesktopConnector.Docs.LockedBy",
                    RemoteObjectFactory.LockedByValue(responseItem.Reserved, responseItem.ReservedUserName,
                        responseItem.ReservedUserId, context.UserId));
                if (responseItem.ReservedTime != null)
                    extraFields.Add("Autodesk.DesktopConnector.Docs.LockedAt",
                        new FileSystemPropertyValue(responseItem.ReservedTime.Value.UtcDateTime));
            }

            // Lock status depends on who is asking, because context.UserId is compared with the
            // reserving user.
            IFileLockInformation lockInformation = ComputeLockInformation(responseItem, context.UserId);

            // The parent id gets folder metadata with the same hub and project as the file.
            var parentFileId = new FileSystemId(new SyncObjectId(responseItem.ParentFolderUrn.ToString()), MetaData.CreateFolderMetaData(hubId, projectId));

            // A missing storage size becomes 0 for the size argument. The capabilities allow
            // getting, moving and deleting the file.
            return new RemoteFile(fileId, parentFileId, new FileSystemName(version.Name), version.StorageSize ?? default(long),
                version.VersionNumber, lockInformation, version.CreateTime, version.LastModifiedTime,
                hidden,
                RemoteFileCapabilities.CanGetFile | RemoteFileCapabilities.CanMove | RemoteFileCapabilities.CanDeleteFile,
                extraFields);
        }

        /// <summary>
        /// A reserved item maps to ReservedByUser when the reserving user id matches currentUserId
        /// ignoring case, and to ReservedByAnotherUser otherwise; a missing reserve time becomes
        /// DateTimeOffset.MinValue. For example, an item reserved by u1 and queried by U1 gives
        /// ReservedByUser.
        /// </summary>
        private static IFileLockInformation ComputeLockInformation(IItem fileItem, string currentUserId)
        {
            if (fileItem.Reserved)
            {
                var lockStatus = string.Equals(fileItem.ReservedUserId, currentUserId, StringComparison.OrdinalIgnoreCase)
                    ? FileLockStatus.ReservedByUser
                    : FileLockStatus.ReservedByAnotherUser;
                var displayName = fileItem.ReservedUserName;
                var lockedAt = fileItem.ReservedTime ?? DateTimeOffset.MinValue;
                return new FileLockInformation(lockStatus, displayName, lockedAt);
            }

            return FileLockInformation.UnlockedLockInformation;
        }

        /// <summary>
        /// Each reference's version URN, read from its id's metadata, is paired with that
        /// reference's own metadata as extension data. An empty input gives an empty list.
        /// </summary>
        private static IEnumerable<CreateVersionRef> CreateReferenceObject(IEnumerable<IFileSystemReference> fileReferenceSystemIds)
        {
            var refs = new List<CreateVersionRef>();

            foreach (var referenceFileId in fileReferenceSystemIds)
            {
                var reference = CreateReferenceObject(ForgeDmUrn.FromString(referenceFileId.FileSystemId.ToFileMetaData().VersionUrn), referenceFileId.ReferenceData.Metadata);

                refs.Add(reference);
            }

            return refs;
        }

        /// <summary>
        /// Builds references with no extension data; CloseCircularReferenceLoopAsync uses this,
        /// since only URNs are known there.
        /// </summary>
        private static IEnumerable<CreateVersionRef> CreateReferenceObject(IEnumerable<ForgeDmUrn> referencedFileIds)
        {
            var refs = new List<CreateVersionRef>();

            foreach (var referenceFileId in referencedFileIds)
            {
                var reference = new CreateVersionRef
                {
                    ResourceUrn = referenceFileId,
                    Extension = new RequestExtension("xrefs:autodesk.core:Xref", "1.1.1")
                };

                refs.Add(reference);
            }

            return refs;
        }

        /// <summary>
        /// Each pair becomes a property holding a JValue of its value. JObject.Add throws
        /// ArgumentException when a key repeats.
        /// </summary>
        internal static JObject ToJObject(IEnumerable<KeyValuePair<string, object>> metadata)
        {
            var data = new JObject();
            foreach (var keyValuePair in metadata)
            {
                var jObject = new JValue(keyValuePair.Value);
                data.Add(keyValuePair.Key, jObject);
            }
            return data;
        }

        /// <summary>
        /// The metadata becomes the Data of an xref extension, so whatever the caller attached to
        /// the reference is sent with it.
        /// </summary>
        private static CreateVersionRef CreateReferenceObject(ForgeDmUrn referencedFileId, IEnumerable<KeyValuePair<string, object>> metadata)
        {
            var data = ToJObject(metadata);
            var extension = new RequestExtension("xrefs:autodesk.core:Xref", "1.1.1")
            {
                Data = data
            };

            return new CreateVersionRef()
            {
                ResourceUrn = referencedFileId,
                Extension = extension
            };
        }

        /// <summary>
        /// Both the folder and its parent get folder metadata with the same hub and project. The
        /// times and hidden flag come from the service folder, unlike the hub listing, which stamps
        /// the current time.
        /// </summary>
        private static RemoteFolder GenerateFolder(Autodesk.Forge.Dm.Client.Entities.Generic.Folder forgeFolder, string hubId, string projectId)
        {
            var folderId = new FileSystemId(new SyncObjectId(forgeFolder.Id), MetaData.CreateFolderMetaData(hubId, projectId));
            var parentId = new FileSystemId(new SyncObjectId(forgeFolder.ParentFolderUrn.ToString()), MetaData.CreateFolderMetaData(hubId, projectId));

            var createTime = forgeFolder.CreateTime;
            var lastModifiedTime = forgeFolder.LastModifiedTime;

            var extraFields = new Dictionary<string, IFileSystemPropertyValue>(StringComparer.InvariantCultureIgnoreCase)
            {
                ["Autodesk.DesktopConnector.Docs.CloudCreatedAt"] = new FileSystemPropertyValue(createTime),
                ["Autodesk.DesktopConnector.Docs.CloudLastModifiedAt"] = new FileSystemPropertyValue(lastModifiedTime),
                ["ForgeItemId"] = new FileSystemPropertyValue(forgeFolder.Urn.ToString()),
                ["ForgeHubId"] = new FileSystemPropertyValue(hubId),
                ["ForgeProjectId"] = new FileSystemPropertyValue(projectId),
                ["ForgeParentId"] = new FileSystemPropertyValue(forgeFolder.ParentFolderUrn.ToString()),
                ["WebView"] = new FileSystemPropertyValue(forgeFolder.WebView.ToString()),
            };

            // Folders get the same capability set used for hubs: create file, create folder,
            // delete and contain files.
            return new RemoteFolder(folderId, parentId, new FileSystemName(forgeFolder.Name), createdAt: createTime, modifiedAt: lastModifiedTime, hidden: forgeFolder.Hidden,
                capabilities: RemoteFileCapabilities.CanCreateFile | RemoteFileCapabilities.CanCreateFolder | RemoteFileCapabilities.CanDeleteFile | RemoteFileCapabilities.CanContainFiles,
                properties: extraFields);
        }

        /// <summary>
        /// This extension type is sent by CreateFolderAsync.
        /// </summary>
        private const string FolderType = "folders:autodesk.bim360:Folder";
        /// <summary>
        /// This filter key and the value below together restrict GetHubsAsync to hubs of one
        /// extension type.
        /// </summary>
        private static readonly string HubsFilterKey = "filter[extension.type]";
        private static readonly string HubsFilterBim360Account = "hubs:autodesk.bim360:Account";

        /// <summary>
        /// Lists the project's top folders with ProjectFilesOnly set and returns the first folder's
        /// id, or null when Folders is null or empty. Hub and project ids are sent as given,
        /// without the prefix normalisation used elsewhere.
        /// </summary>
        public async Task<string> GetProjectRootFolderUrnAsync(string hubId, string projectId, CancellationToken ct)
        {
            //get the top folders of the project
            var projectTopFoldersResponse = await _forgeClient.GetHubProjectTopFolders(new GetHubProjectTopFoldersRequest() { HubId = hubId, ProjectId = projectId, ProjectFilesOnly = true }, ct).ConfigureAwait(false);
            //get the root folder of the project
            return projectTopFoldersResponse.Folders?.FirstOrDefault()?.Id;
        }
    }
}
