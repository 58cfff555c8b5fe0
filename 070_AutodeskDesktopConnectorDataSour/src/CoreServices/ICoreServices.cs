using Autodesk.Common.Logging;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;

namespace Autodesk.DesktopConnector.DataSources.API.CoreServices
{
    /// <summary>The host's services as a provider uses them.</summary>
    public interface ICoreServices
    {
        ILogger Logger { get; }

        ISingleSignOnService SingleSignOnService { get; }

        ISettings Settings { get; }

        ISecureSettings SecureSettings { get; }
    }
}
