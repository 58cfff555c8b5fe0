using Melvitia.API.Internal.Contracts.FileService.Response;

namespace Melvitia.API.Internal.Contracts.FileService.Models
{
    /// <summary>The information of one file of a directory listing.</summary>
    public interface IFileInfoResult
    {
        string FilePath { get; }

        IGetFileInfoResponse Info { get; }
    }
}
