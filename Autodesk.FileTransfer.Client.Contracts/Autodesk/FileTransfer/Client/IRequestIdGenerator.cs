namespace Autodesk.FileTransfer.Client
{
    /// <summary>
    /// Makes the x-request-id of each request of one transfer.
    /// </summary>
    public interface IRequestIdGenerator
    {
        string GetRequestId(string suffix = null);
    }
}
