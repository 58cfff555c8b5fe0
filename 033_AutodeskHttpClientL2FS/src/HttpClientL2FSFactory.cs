/*
 * Builds move-folder requests and both move-folder response shapes. L2FSClient uses the two
 * response methods, picking one by the reply's status code.
 */
using System.Diagnostics.CodeAnalysis;
using Autodesk.HttpClient.L2FS.Requests;
using Autodesk.HttpClient.L2FS.Responses;
using Autodesk.HttpClient.L2FS.Responses.Entities;

namespace Autodesk.HttpClient.L2FS
{
    [ExcludeFromCodeCoverage]
    internal sealed class HttpClientL2FSFactory : IHttpClientL2FSFactory
    {
        public IMoveFolderRequest CreateMoveFolderRequest(IL2FSContext l2fsContext, string folderName, string folderId, string destinationFolderId)
            => new MoveFolderRequest(l2fsContext, folderName, folderId, destinationFolderId, null);

        public IMoveFolderResponse CreateMoveFolderResponse(FolderSyncItem folderSyncItem) => new MoveFolderResponse(folderSyncItem);
        /// <summary>
        /// Used for a 202 Accepted reply: no folder item comes back, so the response is built from
        /// the original request instead.
        /// </summary>
        public IMoveFolderResponse CreateMoveFolderResponse(IMoveFolderRequest request) => new MoveFolderResponse(request);
    }
}
