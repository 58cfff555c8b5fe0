/*
 * Hosts a WebView2 browser control whose pages are served from a local folder under a virtual host
 * name and can call a .NET object exposed to script. InitializeAsync runs in a fixed order: create
 * the environment, attach it to the control, map the virtual host, then wire up and register the
 * host object, with cancellation checked between steps. Script calls on the host object surface as
 * CloseRequested and ReadyRequested events. Dispose undoes only what initialization got far enough
 * to set up.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Melvitia.Applications.Tray.UniversalDataAccess.Bridges;
using Microsoft.Web.WebView2.Core;

namespace Melvitia.Applications.Tray.UniversalDataAccess.Controls
{
    /// <summary>
    /// UDA's wrapper around the asynchronous initialization flow for the underlying WebView2 control.
    /// </summary>
    /// <remarks>
    /// The sequence in which the environment, navigation, and virtual host mapping can occur matters.
    /// Checks during this process require all the basis to be covered.
    /// </remarks>
    internal sealed class WebView : Microsoft.Web.WebView2.Wpf.WebView2
    {
        /// <summary>
        /// Registered and removed under this name; the injection script spells the same name
        /// literally, so both must change together.
        /// </summary>
        private const string HostObjectName = "udaHostApi";

        private static readonly string HostObjectInjectionScript = string.Join(
            Environment.NewLine,
            "window.udaHostApi = window.chrome.webview.hostObjects.udaHostApi;",
            "console.log('udaHostApi ready.');");

        public event EventHandler CloseRequested;
        public event EventHandler ReadyRequested;

        public ILogger Logger { get; set; }

        private JavascriptHost _javascriptHost;
        private bool _hostObjectAdded;
        private bool _disposed;

        /// <summary>
        /// CoreWebView2 is null until EnsureCoreWebView2Async completes, so the host mapping cannot
        /// move earlier; the host object is added last, so a cancellation before that leaves
        /// _hostObjectAdded false and Dispose skips removal.
        /// </summary>
        public async Task InitializeAsync(string virtualHostName, string localAssetsFolder, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            CoreWebView2Environment env = await CoreWebView2Environment.CreateAsync();

            // Each check follows an await, so a cancellation requested while waiting stops before
            // the next step touches the control.
            cancellationToken.ThrowIfCancellationRequested();

            await EnsureCoreWebView2Async(env);

            cancellationToken.ThrowIfCancellationRequested();

            CoreWebView2.SetVirtualHostNameToFolderMapping(
                virtualHostName,
                localAssetsFolder,
                CoreWebView2HostResourceAccessKind.Allow);

            cancellationToken.ThrowIfCancellationRequested();

            // Handlers are attached before the object is exposed, so event forwarding is in place
            // before script can reach it.
            _javascriptHost = new JavascriptHost();
            _javascriptHost.OnClose += OnJavascriptClose;
            _javascriptHost.OnReady += OnJavascriptReady;

            // Re-inject host object after each page load since the JS context resets on navigation.
            CoreWebView2.DOMContentLoaded += OnDomContentLoaded;
            CoreWebView2.AddHostObjectToScript(HostObjectName, _javascriptHost);
            _hostObjectAdded = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;
            _disposed = true;

            // CoreWebView2 is null if initialization never attached an environment, leaving
            // nothing to unhook.
            if (disposing && CoreWebView2 != null)
            {
                CoreWebView2.DOMContentLoaded -= OnDomContentLoaded;

                if (_hostObjectAdded)
                {
                    CoreWebView2.RemoveHostObjectFromScript(HostObjectName);
                }
            }

            if (_javascriptHost != null)
            {
                _javascriptHost.OnClose -= OnJavascriptClose;
                _javascriptHost.OnReady -= OnJavascriptReady;
            }

            base.Dispose(disposing);
        }

        private void OnJavascriptClose()
        {
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }

        private void OnJavascriptReady()
        {
            ReadyRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// As an async void handler it must catch its own exceptions; only the three listed types
        /// are logged, and with no Logger set the failure passes silently.
        /// </summary>
        private async void OnDomContentLoaded(object sender, CoreWebView2DOMContentLoadedEventArgs e)
        {
            try
            {
                await CoreWebView2.ExecuteScriptAsync(HostObjectInjectionScript);
            }
            catch (Exception ex) when (ex is InvalidOperationException or COMException or OperationCanceledException)
            {
                Logger?.Log(LogType.Warning, null, null, ex, "Failed to inject JS host object after DOMContentLoaded; '{HostObjectName}' will be unavailable.", HostObjectName);
            }
        }
    }
}
