using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using FilePath = Autodesk.Common.IO.FilePath;
using FolderRelativePath = Autodesk.Common.IO.FolderRelativePath;
using RelativePath = Autodesk.Common.IO.RelativePath;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;

namespace Autodesk.DesktopConnector.DataSources.API.Tests
{
    /// <summary>
    /// A small provider for the tests: it lists the folders and files under a root folder of the
    /// disk; the other calls are not used by the tests.
    /// </summary>
    internal sealed class FolderDataSource : DriveDataSource
    {
        private readonly string _root;

        public FolderDataSource(string root) => _root = root;

        public HttpStatusCode? FailWith { get; set; }

        public ExecutionContext LastContext { get; private set; }

        public override string RequestIdName => "Folder";

        public override IEnumerable<Item> GetChildren(ExecutionContext executionContext, Item parentItem, bool foldersOnly)
        {
            LastContext = executionContext;
            if (FailWith.HasValue)
            {
                throw HttpExpectedException.CreateResponseException(FailWith.Value, null);
            }

            var folder = Path.Combine(_root, parentItem.RelativePath.Value);
            return Directory.EnumerateFileSystemEntries(folder)
                .Where(p => !foldersOnly || Directory.Exists(p))
                .OrderBy(p => p, StringComparer.Ordinal)
                .Select(p => new Item(p, Path.GetFileName(p), parentItem.RelativePath.Combine(Path.GetFileName(p)),
                    File.GetLastWriteTimeUtc(p), File.GetCreationTimeUtc(p), Directory.Exists(p)))
                .ToArray();
        }

        public override DataSourceInformation GetInformation() => throw new NotSupportedException();
        public override GetPropertyValuesResponse GetPropertyValues(ExecutionContext executionContext, IEnumerable<Item> items, IEnumerable<string> propertyDefinitionIds, GetPropertyValuesSettings settings) => throw new NotSupportedException();
        public override IEnumerable<Command> GetCommands(ExecutionContext executionContext, CommandContext selectionContext, IEnumerable<Command> currentCommands) => throw new NotSupportedException();
        public override CommandResult ExecuteCommand(ExecutionContext executionContext, string commandId, CommandContext selectionContext) => throw new NotSupportedException();
        public override Item GetOrCreateFolder(ExecutionContext executionContext, FolderRelativePath path) => throw new NotSupportedException();
        public override IEnumerable<Item> GetItemsByPaths(ExecutionContext executionContext, IEnumerable<RelativePath> paths) => throw new NotSupportedException();
        public override IDictionary<string, Item> GetItemsByPermanentIds(ExecutionContext executionContext, IEnumerable<string> permanentIds) => throw new NotSupportedException();
        public override string GetDataSourcePermanentId(ExecutionContext executionContext) => throw new NotSupportedException();
        public override string GetItemPermanentId(ExecutionContext executionContext, Item item) => throw new NotSupportedException();
        public override DownloadResponse Download(ExecutionContext executionContext, Item item, FilePath filePath) => throw new NotSupportedException();
        public override UploadResponse Upload(ExecutionContext executionContext, Item parentFolder, FilePath filePath, ExistingItemInformation itemExistence, IEnumerable<ReferencedItem> childReferences, IEnumerable<ReferencedItem> circularReferencesToUploadedItem, IDictionary<string, string> versionIdentityProperties) => throw new NotSupportedException();
        public override CommandResult Delete(ExecutionContext executionContext, IEnumerable<Item> itemsToDelete) => throw new NotSupportedException();
        public override CommandResult Move(ExecutionContext executionContext, IEnumerable<Item> itemsToMove, Item targetLocation) => throw new NotSupportedException();
        public override CommandResult Rename(ExecutionContext executionContext, Item itemToRename, string newName) => throw new NotSupportedException();
        public override GetReferenceResponse GetReferences(ExecutionContext executionContext, IEnumerable<Item> items) => throw new NotSupportedException();
        public override byte[] GetThumbnail(ExecutionContext executionContext, Item item, int maximumSize) => throw new NotSupportedException();
        public override VersionInformation GetVersionInformation(ExecutionContext executionContext, Item item, FilePath localFileName, DateTime versionIdentityCreateDate, DateTime versionIdentityLastModifiedDate, DateTime currentLastModifiedDate, IDictionary<string, string> versionIdentityProperties) => throw new NotSupportedException();
        public override void SignOut(ExecutionContext executionContext) => throw new NotSupportedException();
        public override void SignIn(ExecutionContext executionContext) => throw new NotSupportedException();
        public override void About(ExecutionContext executionContext) => throw new NotSupportedException();
        public override FilePath GetInventorProjectFile(ExecutionContext executionContext, RelativePath relativePathOfItem) => throw new NotSupportedException();
        public override AllowedFileOperationResults IsFileOperationAllowed(ExecutionContext executionContext, IEnumerable<RelativePath> sourceItems, FolderRelativePath targetFolder, FileOperation allowedOperations) => throw new NotSupportedException();
        public override string GetPropertyDisplayNameFromSystemName(string propertyDefinitionId) => throw new NotSupportedException();
        public override Item NewFolder(ExecutionContext executionContext, Item parentFolder, string desiredPrefix, IEnumerable<RelativePath> existingItemsWithPrefix) => throw new NotSupportedException();
        public override void Shutdown(ExecutionContext executionContext) => throw new NotSupportedException();
        public override TranslationResponse TranslateItem(ExecutionContext executionContext, Item item, string translationType, string outputPath, StringProperty[] customParameters) => throw new NotSupportedException();
        public override LockResponse LockFile(ExecutionContext executionContext, Item item) => throw new NotSupportedException();
        public override LockResponse UnlockFile(ExecutionContext executionContext, Item item) => throw new NotSupportedException();
        public override LockStatusResponse GetLockStatus(ExecutionContext executionContext, IEnumerable<Item> items) => throw new NotSupportedException();
    }
}
