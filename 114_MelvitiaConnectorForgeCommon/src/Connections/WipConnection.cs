using Autodesk.DM.Wip.Operations;
using Autodesk.WipDm.Client;
using Autodesk.WipDm.Client.Entities;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Connector.Forge.Common;
using Melvitia.Connector.Forge.Common.Connections;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Autodesk.Http;
using Autodesk.Http.Fluent;
using Autodesk.Http.GlobalSettings;
using Autodesk.Http.Pipeline;
using Autodesk.DM.Wip;
using Autodesk.Extensions;
using System.Threading.Tasks;

namespace Melvitia.Connector.Forge.Common.Connections
{
    /// <summary>
    /// A connection to WIPDM.
    /// </summary>
    internal class WipConnection : IWipConnection
    {
        private readonly ServiceCollection _services;
        private SystemData _cachedSystemData;
        private readonly IAuthentication _authentication;
        private readonly Logger _logger;
        private readonly string _requestIdPrefix;

        public IWipDmPagingClient PagingClient { get; set; }
        public IWipDmClient Client { get; set; }

        /// <summary>
        /// Create a new <see cref="WipConnection"/> instance.
        /// </summary>
        /// <param name="authentication">The user's authentication info.</param>
        /// <param name="wipUri">The URI for WIPDM.</param>
        /// <param name="requestIdPrefix">The prefix for request IDs.</param>
        public WipConnection(IAuthentication authentication, Uri wipUri, string requestIdPrefix)
        {
            _services = new ServiceCollection();
            
            _logger = new Logger();
            _authentication = authentication;
            _requestIdPrefix = requestIdPrefix;
            
            // Configure all of the WipDm services.
            _services.AddSingleton<IConfigureOptions<WipDmThreeLeggedOptions>>(serviceProvider =>
                {
                    // Options.DefaultName makes this the unnamed configuration that the
                    // three-legged client reads.
                    return new ConfigureNamedOptions<WipDmThreeLeggedOptions>(Options.DefaultName, options =>
                    {
                        options.RestClientOptions = new RestClientOptions
                        {
                            Host = new Autodesk.Http.UriFragment
                            {
                                Host = wipUri.Authority,
                                Scheme = wipUri.Scheme,
                                Path = wipUri.PathAndQuery
                            },
                            Authorization = new AuthorizationOptions()
                        };

                        // Applies to each request attempt; with six retries a call can take
                        // several times this long before failing.
                        options.RestClientOptions.Timeout = TimeSpan.FromSeconds(100);

                        // a. This parameter sets the maximum number of retries.
                        options.Retries = 6;

                        // b. This 'PipelineModifiers.Add' parameter allows the user to setup the retry conditions and policy.
                        options.RestClientOptions.PipelineModifiers.Add(delegate (Autodesk.Http.Pipeline.IRestClientPipeline pipeline, IServiceProvider _)
                        {
                            // Runs for each pipeline the client builds, so every request passes
                            // through the handlers added in ConfigurePipeline.
                            ConfigurePipeline(pipeline);
                        });

                        options.DesktopTokenProvider = (CancellationToken cancellationToken) =>
                        {
                            // Passes false so the provider returns the current bearer token
                            // without forcing a refresh; forcing a refresh is left to the
                            // invalidate callback below.
                            return Task.FromResult(_authentication.GetBearerToken(false));
                        };

                        options.DesktopTokenInvalidate = () =>
                        {
                            // Called when the client rejects the current token, so the next call
                            // to the token provider can obtain a fresh one.
                            _authentication.RefreshOAuth2Token(true);
                        };
                    });
                }
            );
            // Must come after the options registration above so the clients resolved below pick up
            // the named default options.
            Autodesk.WipDm.Client.ServiceCollectionExtensions.AddWipDmClientThreeLegged(_services);

            ServiceProvider serviceProvider = _services.BuildServiceProvider();
            // The service provider is built once here and never disposed; both clients share the
            // options configured above, including the retry count, timeout and token callbacks.
            this.PagingClient = serviceProvider.GetRequiredService<IWipDmPagingClient>();
            this.Client = serviceProvider.GetRequiredService<IWipDmClient>();
        }

        public string RequestIdPrefix
        {
            get
            {
                return _requestIdPrefix;
            }
        }

        public string GetBearerToken(bool refreshToken)
        {
           return _authentication.GetBearerToken(refreshToken);
        }


        /// <summary>
        /// Issues a request to Wip server for a CreateFileStoreUrn.
        /// </summary>
        ///
        /// <param name="fileName">The name of the file.</param>
        ///
        /// <param name="requestId">The request ID to use for this request.</param>
        /// 
        /// <param name="cancellationToken">The CreateFileStoreUrn cancellation token.</param>
        /// 
        /// <returns>The created file store urn.</returns>
        public string CreateFileStoreUrn(string fileName, string requestId, CancellationToken cancellationToken)
        {
            var request = new CreateFileStoreUrnRequest()
            {                
                FileName = fileName,
                StorageType = StorageType.Object,
                RequestId = requestId
            };

            var response = Client.CreateFileStoreUrn(request, cancellationToken).GetSynchronousResult();
            return response.Body;
        }

        /// <summary>
        /// Issues a request to Wip server for a CreateFolder.
        /// </summary>
        ///
        /// <param name="folder">The folder to create.</param>
        /// <param name="requestId">The request ID to use for this request.</param>
        /// 
        /// <param name="cancellationToken">The CreateFolder cancellation token.</param>
        /// 
        /// <returns>The CreateFolder created folder.</returns>
        public Folder CreateFolder(Folder folder, string requestId, CancellationToken cancellationToken)
        {
            var request = new CreateFoldersRequest
            {
                RequestId = requestId,
                Folders = new[] { folder }
            };
            
            var response = Client.CreateFolders(request, cancellationToken).GetSynchronousResult();
            // One folder is sent, so the result is read from index zero; an empty body would throw
            // here.
            return response.Body[0];
        }

        /// <summary>
        /// Issues a request to Wip server for a create relationships.
        /// </summary>
        ///
        /// <param name="relationships">The relationshipss to create.</param>
        /// <param name="requestId">The request ID to use for this request.</param>
        /// 
        /// <param name="cancellationToken">The CreateRelationships cancellation token.</param>
        /// 
        public void CreateRelationships(ICollection<Relationship> relationships, string requestId, CancellationToken cancellationToken)
        {
            //validate parameter
            Check.IsNotNull(relationships, "relationships");
            // An empty collection returns without sending any request.
            if (!relationships.Any())
            {
                return;
            }

            var request = new CreateRelationshipsRequest()
            {
                RequestId = requestId,
                Relationships = relationships
            };

            PagingClient.CreateRelationships(request, cancellationToken).GetSynchronousResult();
        }

        /// <summary>
        /// Issues a request to Wip server for a CreateVersionedFiles.
        /// </summary>
        ///
        /// <param name="request">The CreateVersionedFiles request.</param>
        /// 
        /// <param name="cancellationToken">The CreateVersionedFile cancellation token.</param>
        /// 
        /// <returns>A CreateVersionedFiles created CreateVersionedFilesResponse.</returns>
        public CreateVersionedFilesResponse CreateVersionedFile(CreateVersionedFilesRequest request, CancellationToken cancellationToken)
        {
            return Client.CreateVersionedFiles(request, cancellationToken).GetSynchronousResult().Body;
        }

        /// <summary>
        /// Issues a request to Wip server for a DeleteFolders.
        /// </summary>
        ///
        /// <param name="folderUrns">The urns of the folders to delete.</param>
        /// <param name="requestId">The request ID to use for this request.</param>
        /// 
        /// <param name="cancellationToken">The DeleteFolders cancellation token.</param>
        public void DeleteFolders(IEnumerable<Urn> folderUrns, string requestId, CancellationToken cancellationToken)
        {
            Check.IsNotNull(folderUrns, nameof(folderUrns));

            var request = new DeleteFoldersRequest()
            {
                RequestId = requestId,
                FolderUrns = folderUrns.ToHashSet(),
                ForceDelete = true,
                CascadeDelete = true
            };

            PagingClient.DeleteFolders(request, cancellationToken).GetSynchronousResult();
        }

        /// <summary>
        /// Issues a request to Wip server for a DeleteLineages.
        /// </summary>
        ///
        /// <param name="lineageUrns">The urns of the lineages to delete.</param>
        /// <param name="requestId">The request ID to use for this request.</param>
        /// 
        /// <param name="cancellationToken">The DeleteLineages cancellation token.</param>        
        public void DeleteLineages(IEnumerable<Urn> lineageUrns, string requestId, CancellationToken cancellationToken)
        {
            Check.IsNotNull(lineageUrns, nameof(lineageUrns));

            var request = new DeleteLineagesRequest()
            {
                RequestId = requestId,
                LineageUrns = lineageUrns.ToHashSet(),
                ForceDelete = true
            };

            PagingClient.DeleteLineages(request, cancellationToken).GetSynchronousResult();
        }

        /// <summary>
        /// Issues a request to Wip server for a GetDownloadUrl.
        /// </summary>
        ///
        /// <param name="urn">The urn to download.</param>
        /// <param name="requestId">The request ID to use for this request.</param>
        /// 
        /// <param name="cancellationToken">The GetDownloadUrl cancellation token.</param>
        /// 
        /// <returns>A GetDownloadUrl url.</returns>
        public string GetDownloadUrl(Urn urn, string requestId, CancellationToken cancellationToken)
        {
            Check.IsNotNull(urn, nameof(urn));

            var request = new GetDownloadUrlRequest
            {
                RequestId = requestId,
                Urn = urn,
                Expiration = 3600,
            };

            var response = Client.GetDownloadUrl(request, cancellationToken).GetSynchronousResult();
            return response.Body;
        }

        /// <summary>
        /// Issues a request to Wip server for a GetEntities.
        /// </summary>
        ///
        /// <param name="urns">The urns of the entities.</param>
        /// <param name="requestId">The request ID to use for this request.</param>
        /// 
        /// <param name="cancellationToken">The GetEntities cancellation token.</param>
        /// 
        /// <returns>A GetEntities entity response.</returns>
        public GetEntitiesResponse GetEntities(ICollection<Urn> urns, string requestId, CancellationToken cancellationToken)
        {
            // An empty collection returns an empty response without calling the server; a null
            // collection throws here.
            if (!urns.Any())
            {
                return new GetEntitiesResponse();
            }

            var request = new GetEntitiesRequest
            {
                RequestId = requestId,
                Urns = urns.ToHashSet()
            };
            
            return PagingClient.GetEntities(request, cancellationToken).GetSynchronousResult();
        }

        /// <summary>
        /// Issues a request to Wip server for a GetEntities.
        /// </summary>
        ///
        /// <param name="startingFolderUrn">The urn of the folder to search within.</param>
        ///
        /// <param name="relativePaths">Paths relative to the starting folder.</param>
        ///
        /// <param name="requestId">The request ID to use for this request.</param>
        /// 
        /// <param name="cancellationToken">The cancellation token.</param>
        /// 
        /// <returns>A result set of entities.</returns>
        public Dictionary<string, global::Autodesk.WipDm.Client.Entities.EntityVariant> GetEntitiesByRelativePaths(Urn startingFolderUrn, ICollection<string> relativePaths, string requestId, CancellationToken cancellationToken)
        {
            // The empty result uses a case-insensitive comparer; the server result is returned as
            // the client gives it.
            if (!relativePaths.Any()) {
                return new Dictionary<string, global::Autodesk.WipDm.Client.Entities.EntityVariant>(StringComparer.OrdinalIgnoreCase);
            }
            
            var request = new GetEntitiesByPathRequest
            {
                RequestId = requestId,
                StartingFolderUrn = startingFolderUrn,
                Paths = new HashSet<string>(relativePaths),
            };

            return PagingClient.GetEntitiesByPath(request, cancellationToken).GetSynchronousResult();
        }

        /// <summary>
        /// Issues a request to Wip server for a GetFolder.
        /// </summary>
        ///
        /// <param name="folderUrn">The urn of the folder.</param>
        /// <param name="requestId">The request ID to use for this request.</param>
        /// 
        /// <param name="cancellationToken">The GetFolder cancellation token.</param>
        /// 
        /// <returns>A GetFolder folder response.</returns>
        public Folder GetFolder(Urn folderUrn, string requestId, CancellationToken cancellationToken)
        {
            Check.IsNotNull(folderUrn, nameof(folderUrn));

            var request = new GetFolderRequest
            {
                RequestId = requestId,
                Urn = folderUrn
            };

            var response = Client.GetFolder(request, cancellationToken).GetSynchronousResult();
            return response.Body;
        }

        /// <summary>
        /// Issues a request to Wip server for a GetOrCreateFolderPath.
        /// </summary>
        ///
        /// <param name="folderUrn">The parent folder urn.</param>
        ///
        /// <param name="relativePath">The relative path from parent folder.</param>
        ///
        /// <param name="requestId">The request ID to use for this request.</param>
        /// 
        /// <param name="cancellationToken">The GetOrCreateFolderPath cancellation token.</param>
        /// 
        /// <returns>A GetOrCreateFolderPath folder response.</returns>
        public GetOrCreateFolderPathResponse GetOrCreateFolderPath(Urn folderUrn, string relativePath, string requestId, CancellationToken cancellationToken)
        {
            Check.IsNotNull(folderUrn, nameof(folderUrn));
            Check.IsNotNull(relativePath, nameof(relativePath));

            var request = new GetOrCreateFolderPathRequest
            {
                RequestId = requestId,
                StartingFolderUrn = folderUrn,
                Path = relativePath
            };

            var response = Client.GetOrCreateFolderPath(request, cancellationToken).GetSynchronousResult();
            return response.Body;
        }

        /// <summary>
        /// Issues a request to Wip server for a GetFolderContents.
        /// </summary>
        ///
        /// <param name="folderUrn">The urn of the folder.</param>
        ///
        /// <param name="containersOnly">When true, only contains folders will be retrieved.</param>
        ///
        /// <param name="requestId">The request ID to use for this request.</param>
        /// 
        /// <param name="cancellationToken">The GetFolderContents cancellation token.</param>
        /// 
        /// <returns>The folder contents.</returns>
        public FolderContents GetFolderContents(Urn folderUrn, bool containersOnly, string requestId, CancellationToken cancellationToken)
        {
            // Note: QueryFolderContents is faster than GetFolderContents, but does not return "Hidden" designs.
            // Only use it when only interested in getting an a listing of the children folder contents.
            if (containersOnly)
            {
                // Filters on the system property entityType so only folders come back.
                var request = new QueryFolderContentsRequest
                {
                    RequestId = requestId,
                    Urn = folderUrn,
                    FilterCriteria = new[]
                    {
                        new QueryFolderContentsFilterCriteria()
                        {
                            Operator = QueryFolderContentsOperator.Equal,
                            Property = new PropertyDescriptor("entityType", PropertyDataType.String) { IsSystem = true },
                            Value = "FOLDER",
                        }
                    }
                };

                return PagingClient.QueryFolderContents(request, cancellationToken).GetSynchronousResult();
            }
            else
            {
                var request = new GetFolderContentsRequest
                {
                    RequestId = requestId,
                    Urn = folderUrn,
                    IncludeHidden = true,
                };

                return PagingClient.GetFolderContents(request, cancellationToken).GetSynchronousResult();
            }
        }

        /// <summary>
        /// Issues a request to Wip server for a QueryFolderContents.
        /// </summary>
        ///
        /// <param name="request">The QueryFolderContents request.</param>
        /// 
        /// <param name="cancellationToken">The QueryFolderContents cancellation token.</param>
        /// 
        /// <returns>The folder contents.</returns>
        public FolderContents QueryFolderContents(QueryFolderContentsRequest request, CancellationToken cancellationToken)
        {
            return PagingClient.QueryFolderContents(request, cancellationToken).GetSynchronousResult();
        }

        /// <summary>
        /// Searches for the provided child folder.
        /// </summary>
        ///
        /// <param name="folderUrn">The parent folder to search within.</param>
        ///
        /// <param name="relativePath">The child path to search for.</param>
        ///
        /// <param name="requestId">The request ID to use for this request.</param>
        /// 
        /// <param name="cancellationToken">The cancellation token.</param>
        /// 
        /// <returns>The found folder, or null.</returns>
        public Folder GetChildFolder(Urn folderUrn, string relativePath, string requestId, CancellationToken cancellationToken)
        {
            Check.IsNotNull(folderUrn, nameof(folderUrn));
            Check.IsNotNull(relativePath, nameof(relativePath));

            var request = new GetEntitiesByPathRequest
            {
                RequestId = requestId,
                StartingFolderUrn = folderUrn,
                Paths = new[] { relativePath }.ToHashSet()
            };

            var response = Client.GetEntitiesByPath(request, cancellationToken).GetSynchronousResult().Body;

            Folder folder = null;

            // The lookup uses the path exactly as passed; if no entry matches, or the entity is
            // not a folder, the result is null.
            if (response.TryGetValue(relativePath, out var result))
            {
                folder = result.Folder;
            }

            return folder;
        }

        /// <summary>
        /// Issues a request to Wip server for a GetSystemData.
        /// </summary>
        /// 
        /// <param name="cancellationToken">The GetSystemData cancellation token.</param>
        /// 
        /// <returns>A GetSystemData system data response.</returns>
        public SystemData GetSystemData(CancellationToken cancellationToken)
        {
            // The system data is cached for the lifetime of this connection; the check is not
            // locked, so concurrent first calls may each fetch it, and the last result is the one
            // kept.
            if (_cachedSystemData == null)
            {
                var response = Client.GetSystemData(cancellationToken).GetSynchronousResult();
                _cachedSystemData = response.Body;
            }
            return _cachedSystemData;
        }

        /// <summary>
        /// Issues a request to Wip server for a QueryRelationships.
        /// </summary>
        ///
        /// <param name="parentUrns">The urns of the parent to start searching from.</param>
        ///
        /// <param name="requestId">The request ID to use for this request.</param>
        /// 
        /// <param name="cancellationToken">The QueryRelationships cancellation token.</param>
        /// 
        /// <returns>The relationship query results.</returns>
        public RelationshipQueryResults GetReferences(IEnumerable<Urn> parentUrns, string requestId, CancellationToken cancellationToken)
        {
            var request = new RelationshipQuery
            {
                Algorithm = RelationshipQueryAlgorithm.BreadthFirst,
                Direction = RelationshipQueryDirection.Downstream,
                RelationshipTypes = new List<RelationshipType>{
                        RelationshipType.Usage,
                        RelationshipType.Attachment
                    },
                Recursion = 0,
                StartNodeUrns = parentUrns.ToHashSet(),
                EntityTypes = null,
                HistoricalTime = null
            };

            return QueryRelationships(request, requestId, cancellationToken);
        }

        /// <summary>
        /// Issues a request to Wip server for a QueryRelationships.
        /// </summary>
        ///
        /// <param name="query">The relationship query.</param>
        ///
        /// <param name="requestId">The request ID to use for this request.</param>
        /// 
        /// <param name="cancellationToken">The QueryRelationships cancellation token.</param>
        /// 
        /// <returns>The relationship query results.</returns>
        public RelationshipQueryResults QueryRelationships(RelationshipQuery query, string requestId, CancellationToken cancellationToken)
        {
            var request = new QueryRelationshipsRequest
            {
                RequestId = requestId,
                Query = query
            };

            var response = PagingClient.QueryRelationships(request, cancellationToken).GetSynchronousResult();
            return response;
        }

        /// <summary>
        /// Issues a request to Wip server for a GetVersionedFile.
        /// </summary>
        ///
        /// <param name="verUrn">The urn of the version.</param>
        ///
        /// <param name="requestId">The request ID to use for this request.</param>
        /// 
        /// <param name="cancellationToken">The GetVersionedFiles cancellation token.</param>
        /// 
        /// <returns>A GetVersionedFiles versioned file response.</returns>
        public VersionAndLineage GetVersionedFile(Urn verUrn, string requestId, CancellationToken cancellationToken)
        {
            Check.IsNotNull(verUrn, nameof(verUrn));

            var request = new GetVersionedFileRequest
            {
                RequestId = requestId,
                Urn = verUrn
            };

            var response = Client.GetVersionedFile(request, cancellationToken).GetSynchronousResult();
            // Copies the lineage and the versioned file out of the response body into a new pair.
            return new VersionAndLineage
            {
                Lineage = response.Body.Lineage,
                VersionedFile = response.Body.VersionedFile
            };
        }

        /// <summary>
        /// Issues a request to Wip server to move files.
        /// </summary>
        ///
        /// <param name="filesToMove">The files to move.</param>
        ///
        /// <param name="requestId">The request ID to use for this request.</param>
        /// 
        /// <param name="cancellationToken">The MoveFiles cancellation token.</param>
        /// 
        /// <returns>The moved versioned files.</returns>
        public IEnumerable<VersionAndLineage> MoveFiles(ICollection<VersionAndLineage> filesToMove, string requestId, CancellationToken cancellationToken)
        {
            var request = new MoveObjectsRequest
            {
                RequestId = requestId,
                StaticFiles = Enumerable.Empty<StaticFile>().ToList(),
                VersionedFiles = filesToMove
            };

            var response = PagingClient.MoveObjects(request, cancellationToken).GetSynchronousResult();
            // A null response yields null, so callers must check the result.
            return response?.VersionedFiles;
        }

        /// <summary>
        /// Issues a request to Wip server for a MoveFolders.
        /// </summary>
        ///
        /// <param name="folderUrns">The urns of the folders to move.</param>
        ///
        /// <param name="targetFolderUrn">The urn of the target folder.</param>
        ///
        /// <param name="requestId">The request ID to use for this request.</param>
        /// 
        /// <param name="cancellationToken">The MoveFolders cancellation token.</param>
        /// 
        /// <returns>The urns of the moved entities.</returns>
        public IEnumerable<Urn> MoveFolders(ICollection<Urn> folderUrns, Urn targetFolderUrn, string requestId, CancellationToken cancellationToken)
        {
            var request = new MoveFoldersRequest
            {
                RequestId = requestId,
                SourceFolderUrns = folderUrns,
                TargetUrn = targetFolderUrn
            };

            var folders = PagingClient.MoveFolders(request, cancellationToken).GetSynchronousResult();
            // The projection is lazy and runs when the caller enumerates it; a null result throws
            // here.
            return folders.Select(r => r.EntityUrn);
        }

        /// <summary>
        /// Issues a request to Wip server for a RenameEntity.
        /// </summary>
        ///
        /// <param name="entityUrn">The urn of the entity to rename.</param>
        /// <param name="newName">The new name.</param>
        /// <param name="newTitle">The new title.</param>
        /// <param name="newLineageTitle">The new lineage title.</param>
        /// <param name="requestId">The request ID to use for this request.</param>
        /// 
        /// <param name="cancellationToken">The RenameEntity cancellation token.</param>
        /// 
        /// <returns>A RenameEntity rename response.</returns>
        public RenameEntityResponse RenameEntity(Urn entityUrn, string newName, string newTitle, string newLineageTitle, string requestId, CancellationToken cancellationToken)
        {
            var request = new RenameEntityRequest
            {
                RequestId = requestId,
                NewLineageTitle = newLineageTitle,
                NewName = newName,
                NewTitle = newTitle,
                Urn = entityUrn
            };

            var response = Client.RenameEntity(request, cancellationToken).GetSynchronousResult();
            return response.Body;
        }

        /// <summary>
        /// Get design description for a given design.
        /// </summary>
        ///
        /// <param name="urn">The urn request.</param>
        /// 
        /// <param name="requestId">The request ID to use for this request.</param>
        /// 
        /// <param name="cancellationToken">The cancellation token.</param>
        /// 
        /// <returns>A string containing design description.</returns>
        public string GetDesignDescription(Urn urn, string requestId, CancellationToken cancellationToken)
        {
            Check.IsNotNull(urn, nameof(urn));

            var request = new GetDesignDescriptionRequest
            {
                RequestId = requestId,
                Urn = urn,
            };

            var response = Client.GetDesignDescription(request, cancellationToken).GetSynchronousResult();
            return response.Body;
        }

        /// <summary>
        /// Gets the parents of the given folder
        /// </summary>
        /// <param name="urn">The urn of the folder.</param>
        /// <param name="requestId">The request ID to use for this request.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The parent folders.</returns>
        public IEnumerable<Folder> GetFolderParents(Urn urn, string requestId, CancellationToken cancellationToken)
        {
            Check.IsNotNull(urn, nameof(urn));

            var request = new GetFolderParentsRequest
            {
                RequestId = requestId,
                Urn = urn,
            };

            var response = Client.GetFolderParents(request, cancellationToken).GetSynchronousResult();
            return response.Body;
        }

        /// <summary>
        /// Configure the pipeline to handle the correct http requests.
        /// </summary>
        /// <param name="pipeline">The pipeline to configure.</param>
        private void ConfigurePipeline(IRestClientPipeline pipeline)
        {
            WipDmExceptionParser exceptionParser = new WipDmExceptionParser();
            // Each AddHandlerFirst puts its handler at the front, so the concurrency handler added
            // later ends up ahead of this translation handler and runs first.
            pipeline.AddHandlerFirst(new HttpRequestTranslationHandler("WIP", exceptionParser));

            // This limit the # of cocurrent conneciton instead of the default unlimited number of requests
            ConcurrencyControlHandler concurrentLimitHandler = new ConcurrencyControlHandler(ServicePointManager.DefaultConnectionLimit);
            pipeline.AddHandlerFirst(concurrentLimitHandler);
            // Placed just before the HTTP handler so it sees every attempt, including retries,
            // with the request ID prefix and the shared logger.
            pipeline.AddHandlerBefore<HttpHandler>(new CommonPipelineHandler(ServiceNames.WIP, _requestIdPrefix, _logger));
        }
    }
}
