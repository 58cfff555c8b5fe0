/*
 * Returns the scopes of the project a file belongs to as one comma-joined string, cached per
 * project id for the life of the helper instance. On a cache miss it builds a request context from
 * the authenticator and execution context, fetches the project through the Forge client and stores
 * the joined scopes.
 */
using System.Collections.Concurrent;
using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Forma.Utilities;

namespace Melvitia.RemoteFileSystem.Forma.Server;

internal class ScopesHelper : IScopesHelper
{
    private readonly ConcurrentDictionary<string, string> _cachedProjectScopes;
    private readonly IAuthenticator _authenticator;
    private readonly IForgeDmClientExtended _forgeClient;

    public ScopesHelper(
        IAuthenticator authenticator,
        IForgeDmClientExtended forgeClient)
    {
        // Ordinal comparison keeps project ids case-sensitive as cache keys.
        _cachedProjectScopes = new ConcurrentDictionary<string, string>(StringComparer.Ordinal);

        _authenticator = authenticator ?? throw new ArgumentNullException(nameof(authenticator));
        _forgeClient = forgeClient ?? throw new ArgumentNullException(nameof(forgeClient));
    }

    public async Task<string> GetProjectScopesAsync(
        Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext executionContext,
        IFileSystemId fileId,
        CancellationToken ct)
    {
        var projectId = fileId.ExtractProjectId();
        string? scopesString;

        // Concurrent misses for one project may both fetch, and the last write replaces the
        // earlier entry.
        if (!_cachedProjectScopes.TryGetValue(projectId, out scopesString))
        {
            var requestContext = new RequestContext(_authenticator, executionContext);
            var projectResponse = await _forgeClient.GetProjectAsync(requestContext, fileId, ct).ConfigureAwait(false);
            scopesString = string.Join(",", projectResponse.Project.Scopes);
            _cachedProjectScopes[projectId] = scopesString;
        }

        return scopesString;
    }
}
