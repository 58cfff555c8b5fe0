using Autodesk.Extensions;
using Autodesk.HttpClient.L2FS.Requests;
using Autodesk.HttpClient.L2FS.Responses.Entities;
using System;

namespace Autodesk.HttpClient.L2FS.Responses
{
    /// <summary>
    /// Move folder response model.
    /// </summary>
    public sealed class MoveFolderResponse : IMoveFolderResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MoveFolderResponse"/> class with folder deserialized from the response body.
        /// </summary>
        /// <param name="folderSyncItem"> A <see cref="FolderSyncItem"/> instance. </param>
        internal MoveFolderResponse(FolderSyncItem folderSyncItem)
        {
            // Used when the service returns the folder in the body.
            Check.IsNotNull(folderSyncItem, nameof(folderSyncItem));
            MovedFolder = folderSyncItem;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MoveFolderResponse"/> class.
        /// Here synthetic moved folder object from <see cref="IMoveFolderRequest"/> is built as a workaround for the missing JSON in the response body from Storage.
        /// </summary>
        /// <param name="request"> A <see cref="IMoveFolderRequest"/> instance containing required details of the moved folder. </param>
        internal MoveFolderResponse(IMoveFolderRequest request)
            : this(request, DateTime.UtcNow, DateTime.UtcNow)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MoveFolderResponse"/> class.
        /// Here synthetic moved folder object from <see cref="IMoveFolderRequest"/> is built as a workaround for the missing JSON in the response body from Storage.
        /// </summary>
        /// <param name="request">
        /// A <see cref="IMoveFolderRequest"/> instance containing required details of the moved folder.
        /// </param>
        /// <param name="createdDate"> Item creation date in UTC. </param>
        /// <param name="lastModifiedDate"> Item last modification date in UTC. </param>
        internal MoveFolderResponse(IMoveFolderRequest request, DateTime createdDate, DateTime lastModifiedDate)
        {
            Check.IsNotNull(request, nameof(request));
            // Path holds only the folder itself, and SyncComponents carries null version and
            // storage, so callers cannot rely on either for this synthetic item.
            MovedFolder = new FolderSyncItem(
                name: request.FolderName,
                id: request.FolderId,
                parentFolderId: request.DestinationParentFolderId,
                path: new[] { new PathComponent(id: request.FolderId) },
                lastModifiedDate: lastModifiedDate,
                createdDate: createdDate,
                components: new SyncComponents(version: null, storageProperties: null));
        }

        /// <summary>
        /// Gets the moved folder.
        /// </summary>
        /// <value>
        /// The moved folder.
        /// </value>
        public FolderSyncItem MovedFolder { get; }
    }
}
