using System;
using System.Security;

using Melvitia.Common.Contracts.Currency;

namespace Melvitia.RemoteFileSystem.Contracts;

/// <summary>Interface to allow authentication with this hub.</summary>
/// <remarks>
/// If the <see cref="LoginStatusChanged"/> event, consumers call the <see cref="UserEmail"/>, <see cref="UserId"/>,
/// and/or <see cref="UserName"/> properties as needed.  No event args are passed with this for compatability with
/// Acc.RemoteFileSystem.Contracts/IAuthenticator.cs
/// </remarks>
public interface IAuthenticator {
    /// <summary>Called from the UI thread.</summary>
    event EventHandler LoginStatusChanged;

    /// <summary>
    /// Allows anyone to hook in and say "no, you part of the way through what we're doing has become invalid".
    /// </summary>
    event EventHandler<IrrevocableCancelEventArgs> LoginValidator;

    /// <summary>
    /// Indicates whether this authenticator is ready to access the hub, and impersonate the owning user.
    /// </summary>
    bool IsAuthenticated();

    /// <summary>
    /// Gets a valid OAuth2 access token if authenticated.
    /// </summary>
    /// <returns>A valid OAuth2 access token.</returns>
    /// <exception cref="InvalidOperationException">When not authenticated.</exception>
    /// <exception cref="SecurityException">When the user canceled the authentication process.</exception>
    string GetOAuth2AccessToken();

    /// <summary>
    /// Refreshes the cached OAuth 2 token. Returns true if the refresh completed without errors.  Does not throw exceptions.
    /// </summary>
    /// <param name="waitToFinish">Should the call block/wait until the token is refreshed, or return immediately and refresh in the background.</param>
    bool RefreshOAuth2Token(bool waitToFinish);

    /// <summary>
    /// An immutable, non-null, non-whitespace, unique ID for the logged in user.
    /// </summary>
    string UserId { get; }

    /// <summary>
    /// A user-friendly local name for this especially in log messages and for use in Repo2Label.
    /// </summary>
    string UserName { get; }

    /// <summary>
    /// The email of the logged in user.
    /// </summary>
    string UserEmail { get; }
}
