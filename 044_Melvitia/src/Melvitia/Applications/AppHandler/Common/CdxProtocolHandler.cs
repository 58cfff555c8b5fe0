/*
 * Turns a cdx URI into a request to the automation service and reports whether the tray service
 * can take it. The URI host picks the workflow. Either open host with file and data values sends
 * the file name and decoded data. The refresh host sends an empty data object, and anything else
 * shows an invalid-URI balloon. ProtocolCommandRunner calls IsValidUri and GetTrayStatus before
 * ExecuteProtocol.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Web;
using Autodesk.Common.Windows.Win32;
using Melvitia.Applications.AppHandler.Common.Properties;
using AutomationService;
using InformationService;

namespace Melvitia.Applications.AppHandler.Common
{
    public static class CdxProtocolHandler
    {
        private static readonly string _protocolHostOpen = "open";
        private static readonly string _protocolHostRefreshDrives = "refreshdrives";
        private static readonly string _protocolHostOpenFusionDesign = "openfusiondesign";

        public static TrayState GetTrayStatus()
        {
            using (var client = AutodeskDriveInformationServiceClient.CreateInstance())
            using (client.GetOperationContextScopeWithProcessIdHeader(new Uri("http://schemas.autodesk.com/ws/AutodeskDriveService/v2")))
            {
                try
                {
                    // Only a forced-update running state changes the answer; any other state
                    // Discover returns counts as able to handle requests.
                    if (client.Discover().RunningState == RunningState.ForcedUpdate)
                    {
                        return TrayState.RequiresUpdate;
                    }
                }
                catch (EndpointNotFoundException)
                {
                    // No listener on the endpoint means the tray isn't running. Other exceptions
                    // propagate to the caller.
                    return TrayState.NotRunning;
                }
            }
            return TrayState.CanHandleRequests;
        }

        public static void ExecuteProtocol(string cdxuri)
        {
            try
            {
                // An EndpointNotFoundException from opening or calling the client is caught below
                // and shown as the not-running balloon.
                using (var client = new AutomationClient())
                {
                    var uri = new Uri(cdxuri);
                    var param = HttpUtility.ParseQueryString(uri.Query);

                    // Hosts compare case-insensitively. An open host lacking either the file or
                    // the data key falls through to the invalid-URI balloon.
                    if ((uri.Host.Equals(_protocolHostOpen, StringComparison.OrdinalIgnoreCase) ||
                        uri.Host.Equals(_protocolHostOpenFusionDesign, StringComparison.OrdinalIgnoreCase)) &&
                        param.AllKeys.Contains("file") && param.AllKeys.Contains("data"))
                    {
                        StartEditWorkflow(client, uri, param);
                    }
                    else if (uri.Host.Equals(_protocolHostRefreshDrives, StringComparison.OrdinalIgnoreCase))
                    {
                        StartRefreshDrivesWorkflow(client, uri);
                    }
                    else
                    {
                        Notifier.DisplayBubble(string.Format(CultureInfo.CurrentCulture, Resources.InvalidURIError, Melvitia.Branding.Properties.Resources.ProductName));
                    }
                }
            }
            catch (EndpointNotFoundException)
            {
                Notifier.DisplayBubble(string.Format(CultureInfo.CurrentCulture, Resources.CDXNotRunningMessage, Melvitia.Branding.Properties.Resources.ProductName));
            }
        }

        public static bool IsValidUri(string uri)
        {
            // A relative or malformed string throws UriFormatException here rather than returning
            // false.
            var result = new Uri(uri, UriKind.Absolute);
            if (!result.Scheme.Equals("cdx", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if (!string.IsNullOrWhiteSpace(result.Query))
            {
                var values = HttpUtility.ParseQueryString(result.Query);
                // Exactly two distinct keys are required: file=a&data=x&extra=1 has three and is
                // rejected.
                if (values.Count != 2)
                {
                    return false;
                }
                try
                {
                    // data= with no value decodes to zero bytes and is rejected below. Text that
                    // isn't valid base64 is caught as FormatException.
                    var bytes = Convert.FromBase64String(values.Get("data"));
                    if (bytes.Length == 0)
                    {
                        return false;
                    }
                }
                catch (FormatException)
                {
                    return false;
                }
            }
            return true;
        }

        private static void StartEditWorkflow(AutomationClient client, Uri uri, NameValueCollection param)
        {
            // Lets any process set the foreground window, so the application that handles the open
            // can take focus.
            Autodesk.Common.Windows.Win32.NativeMethods.Windows.AllowSetForegroundWindow(WindowsConstants.SpecialProcessId.ASFW_ANY);
            var fileName = param.Get("file");
            // The data value is base64 of UTF-8 text. When called through ProtocolCommandRunner,
            // validation has already rejected undecodable or empty values.
            var decodedData = Convert.FromBase64String(param.Get("data"));
            var decodedString = Encoding.UTF8.GetString(decodedData);
            InvokeProtocol(client, uri.Host, new AutomationService.ExternalDataObject { FileName = fileName, Data = decodedString });
        }

        private static void StartRefreshDrivesWorkflow(AutomationClient client, Uri uri)
        {
            InvokeProtocol(client, uri.Host, new AutomationService.ExternalDataObject { });
        }

        private static void InvokeProtocol(AutomationClient client, string host, AutomationService.ExternalDataObject externalDataObject)
        {
            // Every request uses a new default ExecutionContext, with the URI host passed as is.
            client.HandleProtocol(new AutomationService.ExecutionContext(), host, externalDataObject);
        }
    }
}
