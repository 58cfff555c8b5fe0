/*
 * Resolves a batch of requested paths into items paired with the WIP entities behind them. Each
 * path is first split into a project URN and a path relative to that project. Ordinary paths are
 * grouped by project and fetched with one GetEntitiesByRelativePaths call per project. Native
 * Fusion paths are instead resolved by querying their parent folder for files whose title matches
 * the file name, so those parent folders are fetched alongside the ordinary paths. The lists and
 * maps built in the first loop feed both lookups, and the result keeps only items whose relative
 * path was actually requested.
 */
namespace Melvitia.Connector.Forge.Common.Paths
{
    using Autodesk.Common.IO;
    using Autodesk.Common.Windows.Utils;
    using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
    using Autodesk.Extensions;
    using Autodesk.WipDm.Client;
    using Autodesk.WipDm.Client.Entities;
    using Melvitia.Connector.Forge.Common.Connections;
    using Melvitia.Connector.Forge.Common.Exceptions;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using static Autodesk.DesktopConnector.DataSources.API.CoreServices.Logging;

    using ExecutionContext = Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext;
    using LogType = Autodesk.Common.Logging.LogType;
    using Path = System.IO.Path;

    internal static class ItemsByPathWrapper
    {
        /// <summary>
        /// Returns an empty array when no requested path resolves to a known project.
        /// WipDmException is logged and rethrown, and a null lookup result raises
        /// ForgeCommonException.
        /// </summary>
        public static ItemAndEntityVariant[] GetItemsByPaths(
            ExecutionContext executionContext,
            RelativePath[] paths,
            IProjectNameManager projectNameManager,
            IWipConnection wipConn,
            string rootItemId,
            CancellationToken cancellationToken,
            bool canDeleteFolders)
        {
            // Holds the paths fetched directly: ordinary paths plus the parent folder of each
            // native Fusion path.
            List<PathRelativeToWipProject> validPathRelativeToWipProject = new List<PathRelativeToWipProject>();
            List<string> pathsInInvalidProject = new List<string>();
            var nativeFusionPaths = new List<PathRelativeToWipProject>();

            // Case-insensitive, so each parent folder is converted and queued once even when
            // several Fusion files share it. For example, "Proj\A\x.f3d" and "proj\a\y.f3d" queue
            // "Proj\A" only once.
            HashSet<string> parentDirSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Maps each Fusion path to its parent folder in the caller's Windows form. That is the
            // form matched against item relative paths after the lookups.
            Dictionary<PathRelativeToWipProject, string> pathRelativeToWipProjectToHubProjectParent = new Dictionary<PathRelativeToWipProject, string>();

            // We assume sbtIndex (compositeFile_N) is always the last segment of the path.
            // This function would otherwise break if this assumption is false
            // We keep this dictionary to use the original path for the items.
            Dictionary<string, string> relativePathToUnparsedPathDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            foreach (var rawPath in paths.Select(p => p.Value))
            {
                bool containsInvalidCharacters = rawPath.Any(x => Path.GetInvalidPathChars().Contains(x));

                // Processing paths
                var path = rawPath;
                // The path passes through CompositeDesign.GetNonCompositePath before conversion.
                // Conversion returns null when the first segment is not a known project title or
                // URN.
                PathRelativeToWipProject pathRelativeToWipProject = PathConversion.ConvertPathToUnix(
                    CompositeDesign.GetNonCompositePath(path),
                    projectNameManager,
                    cancellationToken);

                // Paths outside any resolvable project are dropped here and produce no item.
                if (pathRelativeToWipProject != null && !string.IsNullOrEmpty(pathRelativeToWipProject.ProjectUrn))
                {
                    // Keyed by project-relative path only, case-insensitively. Later checks use
                    // the stored original path to compare whether the request was composite
                    // against whether the fetched file is.
                    relativePathToUnparsedPathDict[pathRelativeToWipProject.RelativePath] = path;

                    // Appending to the list of paths queried through the composite design api.
                    if (FusionChecker.IsNativeFusionPath(path))
                    {
                        nativeFusionPaths.Add(pathRelativeToWipProject);
                        // The parent comes from the original path, not the converted one. This
                        // lets it match Item.RelativePath.Value in the Fusion pass below.
                        var parentFolderPath = PathUtil.GetDirectoryName(path);

                        // Without a parent folder there is nothing to query by title.
                        if (parentFolderPath != null)
                        {
                            // Denormalising the relative path with the file virtual path.
                            pathRelativeToWipProjectToHubProjectParent.Add(pathRelativeToWipProject, parentFolderPath);

                            if (!parentDirSet.Contains(parentFolderPath))
                            {
                                parentDirSet.Add(parentFolderPath);
                                // The parent is fetched with the ordinary paths so that its item
                                // exists when the Fusion pass searches for it.
                                PathRelativeToWipProject parentPathRelativeToWp = PathConversion.ConvertPathToUnix(
                                    parentFolderPath,
                                    projectNameManager,
                                    cancellationToken);

                                // Only going to query for valid paths
                                if (parentPathRelativeToWp != null)
                                {
                                    validPathRelativeToWipProject.Add(parentPathRelativeToWp);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Non-Fusion paths are looked up by their relative path directly.
                        validPathRelativeToWipProject.Add(pathRelativeToWipProject);
                    }
                }
            }

            // Nothing resolved, so no service call is made.
            if (!validPathRelativeToWipProject.Any() && !nativeFusionPaths.Any() && !pathsInInvalidProject.Any())
            {
                return Array.Empty<ItemAndEntityVariant>();
            }

            try
            {
                var wipEntitiesList = new List<ItemAndEntityVariant>(validPathRelativeToWipProject.Count);

                if (validPathRelativeToWipProject.Any())
                {
                    // One entity lookup per project URN, since the service resolves relative paths
                    // within a single project.
                    foreach (var projectWorkPathGroup in validPathRelativeToWipProject.GroupBy(p => p.ProjectUrn))
                    {
                        var hubProjectUrn = projectWorkPathGroup.Key;

                        // An empty relative path means the project root, for example a request of
                        // just "ProjA". It is kept out of the service request, and its folder is
                        // fetched separately below.
                        bool containsRootFolder = projectWorkPathGroup.Any(r => r.RelativePath.Equals(string.Empty, StringComparison.InvariantCultureIgnoreCase));
                        var relativePaths = projectWorkPathGroup.Where(r => !string.IsNullOrEmpty(r.RelativePath))
                            .Select(r => r.RelativePath).ToArray();

                        // Checking for valid paths. Invalid path will not be returned by GetEntitiesByRelativePaths
                        Dictionary<string, EntityVariant> pathToEnts = wipConn.GetEntitiesByRelativePaths(
                            Urn.FromString(hubProjectUrn),
                            relativePaths,
                            executionContext.GetRequestId(),
                            cancellationToken);

                        // Paths the service cannot resolve are simply absent from the dictionary.
                        // Only a null dictionary counts as a failure.
                        if (pathToEnts == null)
                        {
                            throw new ForgeCommonException("Error while getting entities by relativePaths");
                        }

                        var pathList = new List<string>(relativePaths);

                        if (containsRootFolder)
                        {
                            Folder rootFolder = projectNameManager.GetFolderFromUrn(executionContext, hubProjectUrn, cancellationToken);
                            // Storing the root under the empty key lets ProcessFetchedEntities
                            // treat it like any other fetched path.
                            pathToEnts[string.Empty] = new EntityVariant { Folder = rootFolder };
                            pathList.Add(string.Empty);
                        }

                        ProcessFetchedEntities(
                            pathList,
                            pathToEnts,
                            relativePathToUnparsedPathDict,
                            wipEntitiesList,
                            projectNameManager,
                            hubProjectUrn,
                            cancellationToken,
                            canDeleteFolders);
                    }
                }

                if (pathsInInvalidProject.Any())
                {
                    foreach (KeyValuePair<string, EntityVariant> variant in wipConn.GetEntitiesByRelativePaths(Urn.FromString(rootItemId), pathsInInvalidProject, executionContext.GetRequestId(), cancellationToken))
                    {
                        var item = ItemFactory.CreateLockedItem(new Melvitia.Connector.Forge.Common.EntityVariant(variant.Value), variant.Key, canDeleteFolders);
                        wipEntitiesList.Add(new ItemAndEntityVariant(item, variant.Value));
                    }
                }

                // Must run after the direct lookups, because it needs the parent folder items
                // already in wipEntitiesList.
                foreach (var pathRelWp in nativeFusionPaths)
                {
                    var parent = pathRelativeToWipProjectToHubProjectParent[pathRelWp];
                    // The title query uses the file name without its extension. For example,
                    // "Parts/Design1.f3d" is searched as "Design1".
                    var fileNameWithoutExt = Path.GetFileNameWithoutExtension(pathRelWp.RelativePath);

                    // If the parent folder was not found, this Fusion path yields no item.
                    var parentItem = wipEntitiesList.Find(p => p.Item.RelativePath.Value.Equals(parent, StringComparison.OrdinalIgnoreCase))?.Item;

                    if (parentItem != null)
                    {
                        var filesWithTitle = GetFilesByTitle(executionContext, wipConn, cancellationToken, parentItem, fileNameWithoutExt);

                        if (filesWithTitle.Any())
                        {
                            // Apparently Wip allows for two files with the same name. In this case we want to display one of them, or create a invalid file with a warning.
                            var firstVaf = filesWithTitle[0];

                            var unparsedFileRelativePath = string.Empty;

                            // An item is created only when the requested path and the first
                            // matching file agree on being composite. A composite request paired
                            // with a non-composite file, or the reverse, yields nothing.
                            if (!string.IsNullOrWhiteSpace(pathRelWp.RelativePath) && firstVaf.VersionedFile != null
                                && relativePathToUnparsedPathDict.TryGetValue(pathRelWp.RelativePath, out unparsedFileRelativePath)
                                && CompositeDesign.IsCompositePath(unparsedFileRelativePath) == CompositeDesign.IsCompositeFile(firstVaf.VersionedFile))
                            {
                                string windowsFilePath = PathConversion.ConvertProjectPathToWindows(pathRelWp, projectNameManager, cancellationToken);
                                var item = ItemFactory.CreateItem(firstVaf, windowsFilePath);

                                // Several files with the same title turn the item into an invalid
                                // duplicate entry, so no one of them is chosen silently.
                                if (filesWithTitle.Count() > 1)
                                {
                                    item = ItemFactory.GenerateInvalidDuplicateFileItem(item, item.Name);
                                }

                                wipEntitiesList.Add(new ItemAndEntityVariant(item, new EntityVariant { VersionedFile = firstVaf }));
                            }
                        }
                    }
                }

                // Parent folders fetched only to serve Fusion lookups are dropped here unless they
                // were requested themselves.
                var requestedPaths = paths.ToHashSet();
                return wipEntitiesList.Where(r => requestedPaths.Contains(r.Item.RelativePath)).ToArray();
            }
            catch (WipDmException e)
            {
                // Logged and rethrown unchanged. Other exception types, such as
                // ForgeCommonException, pass through without this log.
                Logger?.Log(LogType.Error, default(IEnumerable<string>), default(IEnumerable<KeyValuePair<string, string>>), e, "Error processing GetItemsByPaths");
                throw;
            }
        }

        /// <summary>
        /// Returns only the versioned files from the folder query; any subfolders it returns are
        /// ignored.
        /// </summary>
        private static IList<VersionAndLineage> GetFilesByTitle(ExecutionContext executionContext, IWipConnection wipConn, CancellationToken cancellationToken, Item parentItem, string title)
        {
            return QueryFolderContentsByTitle(executionContext, wipConn, cancellationToken, parentItem, title).VersionedFiles;
        }

        private static FolderContents QueryFolderContentsByTitle(ExecutionContext executionContext, IWipConnection wipConn, CancellationToken cancellationToken, Item parentItem, string title)
        {
            // Filters on the system "title" property with equality, so only exact title matches
            // come back.
            var criterion = new QueryFolderContentsFilterCriteria
            {
                Operator = QueryFolderContentsOperator.Eq,
                Property = new PropertyDescriptor("title", PropertyDataType.String) { IsSystem = true },
                Value = title,
            };

            // RequestId is null when there is no execution context.
            var request = new QueryFolderContentsRequest
            {
                RequestId = executionContext?.GetRequestId(),
                Urn = Urn.FromString(parentItem.Id),
                FilterCriteria = new[] { criterion }
            };

            return wipConn.QueryFolderContents(request, cancellationToken);
        }

        /// <summary>
        /// Walks pathList in order, skips paths with no fetched entity, converts each remaining
        /// path to a Windows path under the project title, and appends the item to itemList.
        /// </summary>
        private static void ProcessFetchedEntities(
            IEnumerable<string> pathList,
            Dictionary<string, EntityVariant> pathToEnts,
            IDictionary<string, string> relativePathToUnparsedPathDict,
            List<ItemAndEntityVariant> itemList,
            IProjectNameManager projectNameManager,
            string projectUrn,
            CancellationToken cancellationToken,
            bool canDeleteFolders)
        {
            foreach (var path in pathList)
            {
                if (pathToEnts.TryGetValue(path, out var resultEnt))
                {
                    // We add only if it is not a native fusion path,
                    // otherwise comparision of unparsed path virtual fs relative and actual file's virtual fs relative will always fail.
                    // If we have:
                    // assembly.iam.f3d (actual file on WP)
                    // in path we will have:
                    // assembly.iam.f3d/composite/Design1.f3d (virtual)
                    // returning such value will result in having this file twice.
                    // Once with relative composite part and once without.

                    var unparsedPath = string.Empty;

                    // Only going add once.
                    // composite unparsedPath + Composite Version file
                    // composite unparsedPath + Versioned File
                    // Versioned File + Versioned File
                    if (string.IsNullOrWhiteSpace(path) || resultEnt.VersionedFile ==  null || !relativePathToUnparsedPathDict.TryGetValue(path, out unparsedPath)
                        || CompositeDesign.IsCompositePath(unparsedPath) == CompositeDesign.IsCompositeFile(resultEnt.VersionedFile.VersionedFile))
                    {
                        // Reached for the root, for folders, for paths with no recorded original
                        // form, and for files whose composite state matches the request. This
                        // ensures a composite file appears once rather than under both its plain
                        // and composite paths.
                        var windowsPathArg = new PathRelativeToWipProject(projectUrn, path);
                        string windowsPath = PathConversion.ConvertProjectPathToWindows(windowsPathArg, projectNameManager, cancellationToken);

                        // canDeleteFolders is passed through to item creation unchanged.
                        var item = ItemFactory.CreateItem(new Melvitia.Connector.Forge.Common.EntityVariant(resultEnt), windowsPath, canDeleteFolders);
                        itemList.Add(new ItemAndEntityVariant(item, resultEnt));
                    }
                }
            }
        }
    }
}
