/*
 * Turns login and logout outcomes into Auth-category activity events, wrapping each outcome string
 * in its own payload record and handing it to the injected event writer.
 */
using Melvitia.Core.Contracts;

namespace Melvitia.Core.ActivityLogger;

internal sealed class AuthActivityLogger : IAuthActivityLogger
{
    private IActivityEventWriter _writer;

    public AuthActivityLogger(IActivityEventWriter writer)
    {
        _writer = writer;
    }

    public void LogLogin(string outcome)
    {
        _writer.WriteEvent(ActivityCategory.Auth, ActivityOperation.Login, new LoginActivityPayload(outcome));
    }

    public void LogLogout(string outcome)
    {
        _writer.WriteEvent(ActivityCategory.Auth, ActivityOperation.Logout, new LogoutActivityPayload(outcome));
    }

}

/// <summary>
/// Login and logout payloads are distinct types with the same single outcome field.
/// </summary>
internal sealed record LoginActivityPayload(string Outcome);

internal sealed record LogoutActivityPayload(string Outcome);
