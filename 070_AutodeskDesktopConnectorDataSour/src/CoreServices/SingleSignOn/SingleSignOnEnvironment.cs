namespace Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn
{
    /// <summary>The sign-in server the host uses; the values are those of the provider view.</summary>
    public enum SingleSignOnEnvironment
    {
        Production,
        Staging,
        Development,
    }
}
