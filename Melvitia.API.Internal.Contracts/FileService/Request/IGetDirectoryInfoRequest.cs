namespace Melvitia.API.Internal.Contracts.FileService.Request
{
    public interface IGetDirectoryInfoRequest
    {
        string RootFolderPath { get; }

        bool Recursive { get; }
    }
}
