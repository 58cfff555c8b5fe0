using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Autodesk.Http;
using Autodesk.Http.DevPortal;
using Autodesk.Http.OAuth.Implementation;
using Autodesk.Http.Pipeline;

namespace Autodesk.A360.Client
{
    
    /// <summary>
    /// Resource configuration. These parameters are added to the client composition.
    ///
    /// Changes in this options value after instantiates will not take effect.
    /// The options for this parameters will be copied into the client construction.
    /// </summary>
    public class A360ThreeLeggedOptions : A360SharedOptions
    {
        
        
        /// <summary>
        /// Token provider callback for 3-legged desktop application flows.
        /// </summary>
        public Func<CancellationToken, Task<string>> DesktopTokenProvider { get; set; }

        /// <summary>
        /// Callback to invalidate the desktop token in the request signer.
        /// </summary>
        public Action DesktopTokenInvalidate { get; set; }
        
        /// <summary>
        ///     Construct default <see cref="ClientDefaultsOptions" />. Hybrid-methof.
        /// </summary>
        /// <returns>The constructed default options object.</returns>
        public ClientDefaultsOptions GetDefaultOptions()
        {
            // Authorization must be set, because the signer is written into it.
            Check.IsNotNull(RestClientOptions, nameof(RestClientOptions));
            Check.IsNotNull(RestClientOptions.Authorization, nameof(RestClientOptions.Authorization));
            
            // This assigns the signer on each call; the invalidate callback may be null.
            RestClientOptions.Authorization.CustomSigner = new DesktopRequestSigner(DesktopTokenProvider, DesktopTokenInvalidate);

            // No OAuth2 options are passed, since the desktop signer supplies the user token
            // instead.
            return GetDefaultOptions(default);
        }
    }
}
