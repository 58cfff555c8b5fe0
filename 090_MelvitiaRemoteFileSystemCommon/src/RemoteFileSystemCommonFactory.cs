/*
 * Builds the common domain objects behind IRemoteFileSystemCommonFactory: workspace project and
 * hub descriptors, file-system references and reference metadata. Its only state is the metadata
 * serializer given at construction. Only the string-based CreateFileSystemReference overload uses
 * that serializer, to turn serialized reference metadata into an object before wrapping it. The
 * other members pass their arguments straight into constructors or return a shared empty instance.
 */
using System.Collections.Generic;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.Common
{
    /// <summary>
    /// Constructs common domain objects.
    /// </summary>
    public sealed class RemoteFileSystemCommonFactory : IRemoteFileSystemCommonFactory
    {
        /// <summary>
        /// Kept for the lifetime of the factory and read only when a reference is rebuilt from
        /// serialized metadata strings.
        /// </summary>
        private readonly IFileReferenceMetaSerializer _metaSerializer;

        /// <summary>
        /// Initializes a new instance of <see cref="RemoteFileSystemCommonFactory"/>.
        /// </summary>
        /// <param name="fileReferenceMetaSerializer"> Generic file reference metadata serializer. </param>
        public RemoteFileSystemCommonFactory(IFileReferenceMetaSerializer fileReferenceMetaSerializer)
        {
            _metaSerializer = fileReferenceMetaSerializer;
        }

        /// <inheritdoc />
        public ICommonWorkspaceProjectsAndHubs EmptyCommonWorkspaceProjectsAndHubs => CommonWorkspaceProjectsAndHubs.Empty;

        /// <inheritdoc />
        public ICommonWorkspaceProjectInfo CreateCommonWorkspaceProjectInfo(string hubCommonWorkspaceId, ProjectId commonWorkspaceId, string sourceId)
        {
            return new CommonWorkspaceProjectInfo(hubCommonWorkspaceId, commonWorkspaceId, sourceId);
        }
        
        /// <inheritdoc />
        public ICommonWorkspaceHubInfo CreateCommonWorkspaceHubInfo(string commonWorkspaceId, string sourceId)
        {
            return new CommonWorkspaceHubInfo(commonWorkspaceId, sourceId);
        }

        /// <inheritdoc />
        public IFileSystemReference CreateFileSystemReference(string uniqueId, string metaData, string referenceMeta)
        {
            // Deserialization runs before any object is created, so if it throws, the exception
            // reaches the caller and no reference is built.
            var fileSystemMeta = _metaSerializer.Deserialize(referenceMeta);
            // The two strings go to different places: metaData is stored in the identity next to
            // the unique id, while the deserialized referenceMeta is attached to the reference
            // itself.
            return new FileSystemReference(new FileSystemId(new SyncObjectId(uniqueId), metaData), fileSystemMeta);
        }

        /// <inheritdoc />
        public IFileSystemReference CreateFileSystemReference(FileSystemId fileSystemId, IFileReferenceMeta referenceMeta)
        {
            // No deserialization happens here, because the caller already holds a built identity
            // and metadata object.
            return new FileSystemReference(fileSystemId, referenceMeta);
        }

        /// <inheritdoc />
        public IFileReferenceMeta CreateFileReferenceMeta(IEnumerable<KeyValuePair<string, object>> metadata)
        {
            // The key/value pairs are handed to the metadata type as given, with no filtering or
            // duplicate handling here.
            return new FileReferenceMeta(metadata);
        }
    }
}
