/*
 * A permission record naming the folder it applies to and the actions granted there.
 */
using Autodesk.HttpClient.Forma.Responses;
using Melvitia.RemoteFileSystem.Forma.Permissions;

namespace Melvitia.RemoteFileSystem.Forma.FileSync.Models
{
    internal interface IPermissionResponse : IResponse
    {
        string FolderId { get; }
        PermissionType[] Actions { get; }
    }
}
