using System.Diagnostics;
using System.Net;
using System.Threading;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.WipDm.Client.Entities;
using Melvitia.Connector.Forge.Common.Connections;
using Melvitia.Connector.Forge.Common.Exceptions;
using ExecutionContext = Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext;
using Path = System.IO.Path;

namespace Melvitia.Connector.Forge.Common.Fusion
{
    internal static class FusionLauncher
    {
        public static void LaunchFusion(ExecutionContext executionContext, HubDataSource provider, IWipConnection wipConn,
            ISingleSignOnService singleSignOnService, Item item, CancellationToken cancellationToken)
        {
            var versionedFileAndLineage =
                HubDataSource.GetVersionedFileAndLineage(executionContext, wipConn, item, cancellationToken);
            // If the user info or its email is null, the value becomes an empty string, so
            // userEmail is sent empty instead of the call failing.
            var userEmail = singleSignOnService.GetUserInfo()?.Email ?? "";

            string param = CreateFusionUriParams(provider, versionedFileAndLineage, userEmail);

            var launchUriKey = "fusion360://" + param;
            // UseShellExecute must be true: the URI is not an executable, so only the shell can
            // resolve the protocol to its registered handler.
            var startInfo = new ProcessStartInfo
            {
                FileName = launchUriKey,
                UseShellExecute = true
            };
            try
            {
                Process.Start(startInfo);
            }
            catch (System.ComponentModel.Win32Exception)
            // ignore as this happens if user was not yet prompted to confirm Fusion 360 as the program to launch a matched protocol
            // and denies it, or windows blocks the launch due to security policy
            {
            }
        }

        internal static string CreateFusionUriParams(HubDataSource provider, VersionAndLineage versionedFileAndLineage,
            string userEmail)
        {
            // The lineage is cast to Node to reach its Urn; the cast throws InvalidCastException
            // if the lineage is another type.
            var urn = ((Node)versionedFileAndLineage.Lineage).Urn.ToString();
            var hubUrl = provider.Settings.FusionHubUri;
            // Only the file name without its extension is sent, e.g. a title "Bracket.f3d" gives
            // documentName=Bracket.
            var documentName = Path.GetFileNameWithoutExtension(versionedFileAndLineage.VersionedFile.Title);
            var param = $"userEmail={Encode(userEmail)}&" +
                        $"lineageUrn={Encode(urn)}&" +
                        $"hubUrl={Encode(hubUrl)}&" +
                        $"documentName={Encode(documentName)}";
            return param;
        }

        private static string Encode(string toEncode)
        {
            // WebUtility.UrlEncode encodes a space as '+' and reserved characters as percent
            // codes, e.g. "a b&c" becomes "a+b%26c".
            return WebUtility.UrlEncode(toEncode);
        }
    }
}
