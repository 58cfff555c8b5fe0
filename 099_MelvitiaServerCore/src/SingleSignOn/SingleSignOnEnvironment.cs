namespace Melvitia.Server.Core.SingleSignOn
{
    /// <summary>
    /// Sign-in environment read from the setting Tray.SingleSignOn.Environment (by name, ignoring case).
    /// </summary>
    public enum SingleSignOnEnvironment
    {
        Production,
        Staging,
        Development
    }
}
