using Autodesk.HttpClient.Common.ServiceConfiguration;
using Autodesk.HttpClient.Forma;
using Melvitia.Common.Utilities.Exceptions;
using Microsoft.Extensions.Options;

namespace Melvitia.RemoteFileSystem.Forma
{
    using System.Net.Http;
    using Autodesk.HttpClient.Common;

    /// <summary>
    /// Setup for the Forma 3-legged options.
    /// </summary>
    internal class FormaConfigurationOptions : ConfigureNamedOptions<FormaThreeLeggedServiceConfiguration>
    {
        /// <summary>
        /// Constructor for the "factory"-pattern that allows DI to pass-in optional dependencies.
        /// </summary>
        /// <param name="externalConfig">
        /// Partial configuration that needs to be overriden.
        /// </param>
        public FormaConfigurationOptions(IFormaExternalConfiguration externalConfig, IDesktopAuthenticator desktopAuthenticator, IExpectedExceptionDisplayFormatter exceptionDisplayFormatter) : base(null, options => ConfigureOptions(options, externalConfig, desktopAuthenticator, exceptionDisplayFormatter))
        {
        }

        /// <summary>
        /// Runs for every name: the handlers read the default options, the client those named after it.
        /// </summary>
        private static void ConfigureOptions(FormaThreeLeggedServiceConfiguration options, IFormaExternalConfiguration externalConfig, IDesktopAuthenticator desktopAuthenticator, IExpectedExceptionDisplayFormatter exceptionDisplayFormatter)
        {
            options.BasePath = externalConfig.BasePath;
            options.DesktopAuthenticator = desktopAuthenticator;
            // Every HTTP failure on this client is routed through the Forma wrapper, so display
            // text and exception types stay consistent.
            options.ExceptionWrapper = new HttpExceptionWrapper((requestMessage, ex) => FormaExceptionWrapper.WrapHttpResponseExceptions(requestMessage, ex, exceptionDisplayFormatter));
        }
    }
}
