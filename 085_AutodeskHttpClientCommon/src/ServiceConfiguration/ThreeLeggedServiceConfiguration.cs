/*
 * Extends the base settings with a desktop authenticator and a server region. The authenticator is
 * held in a field, and reading it goes through a check carrying the message that it was not set.
 */
using Autodesk.Common.Exceptions;

namespace Autodesk.HttpClient.Common.ServiceConfiguration
{
    public class ThreeLeggedServiceConfiguration : BaseServiceConfiguration
    {
        private IDesktopAuthenticator _authenticator;

        public IDesktopAuthenticator DesktopAuthenticator
        {
            get => _authenticator.GetNonNullOrThrowWithCustomMessage("The DesktopAuthenticator configuration option was not set");
            set => _authenticator = value;
        }

        /// <summary>The region of the service; see <see cref="Autodesk.HttpClient.Common.ServerRegion"/>.</summary>
        public ServerRegion ServerRegion { get; set; }
    }
}
