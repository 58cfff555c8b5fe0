/*
 * Abstracts creation of request ID builders from an execution context, with or without a preset
 * connector name.
 */
namespace Melvitia.RemoteFileSystem.L2FS
{
    internal interface IRequestIdBuilderFactory
    {
        IRequestIdBuilder Create(Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext executionContext);

        IRequestIdBuilder Create(Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext executionContext, string connectorName);
    }
}
