using Autodesk.Http.OAuth2;

namespace Autodesk.Http.GlobalSettings
{
    /// <summary>
    /// How requests of a client are authorized; without a signer they go out unsigned.
    /// </summary>
    public sealed class AuthorizationOptions
    {
        public IRequestSigner CustomSigner { get; set; }
    }
}
