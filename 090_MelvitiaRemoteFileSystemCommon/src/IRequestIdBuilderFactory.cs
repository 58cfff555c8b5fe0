using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.RemoteFileSystem.Common
{
    /// <summary>Gives a new builder on each call, so requests share no state.</summary>
    public interface IRequestIdBuilderFactory
    {
        IRequestIdBuilder Create(ExecutionContext executionContext);

        IRequestIdBuilder Create(ExecutionContext executionContext, string connectorName);
    }
}
