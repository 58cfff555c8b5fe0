namespace Autodesk.HttpClient.Common.ServiceConfiguration
{
    /// <summary>
    /// Hands out the signed-in user's access token.
    /// </summary>
    public interface IDesktopAuthenticator
    {
        string GetAuthToken();

        void InvalidateToken();
    }
}
