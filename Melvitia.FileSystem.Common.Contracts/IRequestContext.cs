namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>Who makes a remote request, and its id for tracing.</summary>
    public interface IRequestContext
    {
        string UserId { get; }

        string RequestId { get; }
    }
}
