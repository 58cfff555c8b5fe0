/*
 * A folder record from a sync response, extending the shared response type. It adds the parent
 * chain, configuration, path and path ids, root and top flags, and naming standards.
 */
using Autodesk.HttpClient.Forma.Responses;

namespace Melvitia.RemoteFileSystem.Forma.FileSync.Models
{
    using Melvitia.Common.Contracts.FileSystem.Common;

    internal interface IFolderResponse : IResponse
    {
        IFolderResponse[] Parents { get; }
        IFolderConfigurationResponse Configurations { get; }
        string Description { get; }
        string FolderType { get; }
        string ParentUrn { get; }
        string Path { get; }
        string PathIds { get; }
        bool IsRoot { get; }
        bool IsTop { get; }
        NamingStandard[] NamingStandards { get; }
    }
}
