/*
 * Turns a cdx: URI into a call on the automation service over a named pipe: ExecuteProtocol opens
 * an AutomationClient, picks a workflow by the URI host, and either sends a file name plus decoded
 * data ("open") or no data ("refreshdrives"). GetTrayStatus separately asks the drive information
 * service whether the tray application is running and current. IsValidUri checks only the scheme
 * and the query shape and opens no connection.
 */
using Autodesk.Common.Windows.Win32;
using Melvitia.Applications.AppHandler.AutomationService;
using Melvitia.Applications.AppHandler.InformationService;
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Web;

namespace Melvitia.Applications.AppHandler
{
    /// <summary>
    /// Class that handles the CDX protocol
    /// </summary>
    internal static class CdxProtocolHandler
    {
        #region Private Members

        private static string _protocolHostOpen = "open";

        private static string _protocolHostRefreshDrives = "refreshdrives";

        #endregion
        #region Internal methods

        /// <summary>
        /// Gets the state of the tray application.
        /// </summary>
        /// <returns></returns>
        internal static TrayState GetTrayStatus()
        {
            // The scope below wraps this client's channel, so it has to be created and disposed
            // inside the client's lifetime.
            using (var client = AutodeskDriveInformationServiceClient.CreateInstance())
            {
                using (client.GetOperationContextScopeWithProcessIdHeader(new Uri(@"http://schemas.autodesk.com/ws/AutodeskDriveService/v2")))
                {
                    try
                    {
                        // Exceptions other than EndpointNotFoundException are not caught here and
                        // reach the caller.
                        AutodeskDriveServiceInformation driveServiceInfo = client.Discover();
                        if (driveServiceInfo.RunningState == RunningState.ForcedUpdate)
                        {
                            return TrayState.RequiresUpdate;
                        }
                    }
                    catch (EndpointNotFoundException)
                    {
                        // No listening endpoint is read as the tray application not running.
                        return TrayState.NotRunning;
                    }
                }
            }

            // Any running state other than ForcedUpdate counts as able to handle requests.
            return TrayState.CanHandleRequests;
        }


        /// <summary>
        /// Executes the CDX protocol
        /// </summary>
        /// <param name="cdxuri">The CDX URI.</param>
        internal static void ExecuteProtocol(string cdxuri)
        {
            try
            {
                // The constructor opens the pipe, so an unreachable service can raise
                // EndpointNotFoundException here as well as during the later call; both are caught
                // below.
                using (var client = new AutomationClient())
                {
                    Uri uri = new Uri(cdxuri);
                    var uriParams = HttpUtility.ParseQueryString(uri.Query);

                    if (uri.Host.Equals(_protocolHostOpen, StringComparison.OrdinalIgnoreCase) &&
                        uriParams.AllKeys.Contains("file") && uriParams.AllKeys.Contains("data"))
                    {
                        // start the edit workflow
                        StartEditWorkflow(client, uri, uriParams);
                    }
                    else if (uri.Host.Equals(_protocolHostRefreshDrives, StringComparison.OrdinalIgnoreCase))
                    {
                        // start the refresh drives workflow
                        StartRefreshDrivesWorkflow(client, uri);
                    }
                    else
                    {
                        // Unknown hosts are reported to the user rather than thrown.
                        Notifier.DisplayBubble(string.Format(CultureInfo.CurrentCulture, Properties.Resources.InvalidURIError, Branding.Properties.Resources.ProductName));
                    }
                }
            }
            catch (EndpointNotFoundException )
            {
                Notifier.DisplayBubble(string.Format(CultureInfo.CurrentCulture,Properties.Resources.CDXNotRunningMessage, Branding.Properties.Resources.ProductName));
            }
        }

        /// <summary>
        /// Determines whether the specified URI is valid.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns></returns>
        internal static bool IsValidUri(string uri)
        {
            Uri cdxUri = new Uri(uri, UriKind.Absolute);

            // The scheme comparison ignores case, so "CDX:" is also accepted.
            if (!cdxUri.Scheme.Equals("cdx", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            if (!string.IsNullOrWhiteSpace(cdxUri.Query))
            {
                NameValueCollection parameters = HttpUtility.ParseQueryString(cdxUri.Query);
                // Exactly two keys are required, so "?file=a&data=b&x=c" gives 3 and is rejected;
                // the names of the keys are not checked, only that "data" decodes.
                if (parameters.Count != 2)
                {
                    return false;
                }

                try
                {
                    // A "data" value that is not Base64 throws FormatException; a missing "data"
                    // key makes Get return null and throws ArgumentNullException; both are caught
                    // below.
                    if (0 == Convert.FromBase64String(parameters.Get("data")).Length)
                    {
                        return false;
                    }
                }
                catch (FormatException)
                {
                    return false;
                }
                catch (ArgumentNullException)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Starts the edit workflow.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="uri">The URI.</param>
        /// <param name="param">The query parameters.</param>
        private static void StartEditWorkflow(AutomationClient client, Uri uri, NameValueCollection param)
        {
            // Lets any process set the foreground window, so a window shown by the service for
            // this request can come to the front.
            NativeMethods.Windows.AllowSetForegroundWindow(WindowsConstants.SpecialProcessId.ASFW_ANY);
            string fileName = param.Get("file");
            byte[] dataBytes = Convert.FromBase64String(param.Get("data"));
            // The Base64 payload is read as UTF-8 text before being sent as the Data string.
            string data = Encoding.UTF8.GetString(dataBytes);
            InvokeProtocol(client, uri.Host, new ExternalDataObject { FileName = fileName, Data = data });
        }

        /// <summary>
        /// Starts the refresh drives workflow.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="uri">The URI.</param>
        private static void StartRefreshDrivesWorkflow(AutomationClient client, Uri uri)
        {
            // Refreshing drives carries no external data, so the service receives null.
            InvokeProtocol(client, uri.Host, null);
        }

        /// <summary>
        /// Invokes the protocol with the given host and external data.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="host">The host.</param>
        /// <param name="externalDataObject">The external data object.</param>
        private static void InvokeProtocol(AutomationClient client, string host, ExternalDataObject externalDataObject)
        {
            // A new, default ExecutionContext is built for every call, so no state is carried
            // between requests.
            ExecutionContext executionContext = new ExecutionContext();
            client.HandleProtocol(executionContext, host, externalDataObject);
        }

        #endregion
    }
}
