namespace Melvitia.API.Internal.Contracts.FileService.Request
{
    public interface IGetFileInfoRequest
    {
        string FilePath { get; }
    }
}
