namespace Melvitia.Http;

/// <summary>The signed-in user's access token for the cloud services.</summary>
public interface ITokenProvider
{
    string GetToken();

    /// <summary>Drops the current token so that the next one is fetched anew (after the service refused it).</summary>
    void InvalidateToken();
}
