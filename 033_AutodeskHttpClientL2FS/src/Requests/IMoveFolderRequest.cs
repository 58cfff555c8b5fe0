/*
 * Describes moving a folder under a destination parent with a new name. Only this assembly can
 * build its HTTP body.
 */
using System.Net.Http;

namespace Autodesk.HttpClient.L2FS.Requests
{
    public interface IMoveFolderRequest : IL2FSRequestWithContext
    {
        string FolderName { get; }

        string FolderId { get; }

        string DestinationParentFolderId { get; }

        internal HttpContent GetRequestContent();
    }
}
