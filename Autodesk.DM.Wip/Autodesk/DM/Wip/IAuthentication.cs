namespace Autodesk.DM.Wip
{
    /// <summary>
    /// The signed-in user's OAuth2 token for the data-management services.
    /// </summary>
    public interface IAuthentication
    {
        /// <summary>The bearer token; with <paramref name="refresh"/> a new one is fetched first.</summary>
        string GetBearerToken(bool refresh);

        void RefreshOAuth2Token(bool refreshImmediately);
    }
}
