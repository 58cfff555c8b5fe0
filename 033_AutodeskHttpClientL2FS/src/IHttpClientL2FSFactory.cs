using System.Net.Http;
using Autodesk.HttpClient.L2FS.Requests;
using Autodesk.HttpClient.L2FS.Responses;
using Autodesk.HttpClient.L2FS.Responses.Entities;

namespace Autodesk.HttpClient.L2FS;

/// <summary>
/// Builds move-folder requests and responses. One response can be built from the moved folder, or
/// one from the request alone when no folder is returned.
/// </summary>
public interface IHttpClientL2FSFactory
{
    /// <summary>
    /// Builds a <see cref="IMoveFolderRequest"/> based on the provided parameters.
    /// </summary>
    /// <param name="l2fsContext">The L2FS context that the request will be made.</param>
    /// <param name="folderName">The new name for the folder.</param>
    /// <param name="folderId">The id of the folder to be moved.</param>
    /// <param name="destinationFolderId">The id of the parent folder, where the folder is going to be moved.</param>
    IMoveFolderRequest CreateMoveFolderRequest(IL2FSContext l2fsContext, string folderName, string folderId, string destinationFolderId);

    /// <summary>
    /// Builds a <see cref="IMoveFolderResponse"/> based on the provided <see cref="FolderSyncItem"/>.
    /// </summary>
    /// <param name="folderSyncItem">The moved folder.</param>
    /// <returns>A constructed <see cref="IMoveFolderResponse"/></returns>
    IMoveFolderResponse CreateMoveFolderResponse(FolderSyncItem folderSyncItem);

    /// <summary>
    /// Builds a <see cref="IMoveFolderResponse"/> based on the provided <see cref="IMoveFolderRequest"/>.
    /// </summary>
    /// <param name="request">The <see cref="IMoveFolderRequest"/> as context for the response.</param>
    /// <returns>A constructed <see cref="IMoveFolderResponse"/></returns>
    IMoveFolderResponse CreateMoveFolderResponse(IMoveFolderRequest request);
}
