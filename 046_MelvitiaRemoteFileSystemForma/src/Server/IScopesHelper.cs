using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.Forma.Server;

/// <summary>The access scopes the signed-in user has in the project of an item.</summary>
internal interface IScopesHelper
{
    Task<string> GetProjectScopesAsync(Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext executionContext, IFileSystemId fileId, CancellationToken ct);
}
