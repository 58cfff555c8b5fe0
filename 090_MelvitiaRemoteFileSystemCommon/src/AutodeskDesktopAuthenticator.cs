using System;
using Autodesk.Common.Exceptions;
using Autodesk.HttpClient.Common.ServiceConfiguration;
using Melvitia.RemoteFileSystem.Contracts;
using Microsoft.Extensions.DependencyInjection;

namespace Melvitia.RemoteFileSystem.Common;

/// <summary>
/// Used for auth by Desktop applications, retrieving and caching auth tokens
/// </summary>
public sealed class AutodeskDesktopAuthenticator : IDesktopAuthenticator
{
    private IAuthenticator authenticator;

    /// <summary>
    /// Initializes a new instance of the <see cref="AutodeskDesktopAuthenticator" /> class.
    /// </summary>
    /// <param name="authenticator">The Melvitia <see cref="Contracts.IAuthenticator"/>.</param>
    public AutodeskDesktopAuthenticator(IAuthenticator authenticator)
    {
        this.authenticator = authenticator;
    }

    /// <inheritdoc/>
    /// <remarks>THIS IS A BLOCKING METHOD.</remarks>
    /// <exception cref="Melvitia.RemoteFileSystem.Contracts.TokenRetrievalException">
    /// Thrown if we were unable to obtain an authentication token
    /// </exception>
    public string GetAuthToken()
    {
        return this.authenticator.GetOAuth2AccessToken();
    }

    /// <summary>
    /// Invalidates the current token
    /// </summary>
    public void InvalidateToken()
    {
        // Forces a refresh of the existing token, so the next GetAuthToken returns the new one.
        this.authenticator.RefreshOAuth2Token(true);
    }

    /// <summary>
    /// Used as a callback by the Common.Http library to refresh token when token has expired.
    /// </summary>
    /// <param name="sp">Injected <see cref="IServiceProvider"/></param>
    /// <returns>A valid Autodesk OAuth B360 token</returns>
    /// <exception cref="Autodesk.Common.Exceptions.MissingDependencyException"> if we cannot find a valid <see cref="IAuthenticator"/> </exception>
    public static string RefreshToken(IServiceProvider sp)
    {
        // Resolves the authenticator from the provider on each call, so it works as a static
        // callback without an instance; throws if none is registered.
        var auth = ExceptionUtils.GetNonNullOrThrow(sp.GetService<Contracts.IAuthenticator>() as IAuthenticator, "authenticator", nameof(RefreshToken));
        // Refresh comes before reading so the caller gets a fresh token, not the expired one that
        // triggered the callback.
        auth.RefreshOAuth2Token(true);
        return auth.GetOAuth2AccessToken();
    }
}
