/*
 * Hosts a WebView2 page that shows details for the current Explorer selection. A one-second timer
 * polls the active Explorer selection, filters it and pushes it to the view model only when its
 * signature changes. The view model's updates reach the page through an event bridge, whose
 * messages are marshalled to the UI thread and posted as JSON. The page can ask for the current
 * state or ask to close the window. The web view is initialized after the content first renders,
 * and Dispose tears everything down, cancelling any initialization still running.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.UniversalDataAccess.Bridges;
using Melvitia.Applications.Tray.UniversalDataAccess.Controls;
using Melvitia.Applications.Tray.UniversalDataAccess.DetailsPanel;
using Melvitia.Core;
using Melvitia.Core.Drive;
using Microsoft.Web.WebView2.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace Melvitia.Applications.Tray.Dialogs.DataExplorer
{
    internal sealed partial class UdaDetailsPanel : Window, IDisposable
    {
        /// <summary>
        /// Virtual host passed to InitializeAsync together with the package directory; the entry
        /// URL is built from it and EntryPath.
        /// </summary>
        private const string VirtualHostName = "installed-components.example";
        private const string EntryPath = "index.html";
        /// <summary>
        /// Cancelled in Dispose so that pending initialization can stop; an
        /// OperationCanceledException from it is swallowed.
        /// </summary>
        private readonly CancellationTokenSource _initCts = new CancellationTokenSource();
        private readonly ILogger _logger;
        private readonly ViewModel _viewModel;
        private readonly IExplorerSelectionProvider _explorerSelectionProvider;
        private readonly DispatcherTimer _timer;
        private readonly IUdaEventBridge<UdaDetailsPanelMessage> _eventBridge;

        /// <summary>
        /// Signature of the last selection sent to the view model. It is null at first, so the
        /// first non-null Explorer selection is always sent.
        /// </summary>
        private string _lastSelectionSignature;
        /// <summary>
        /// Makes a second Dispose call a no-op.
        /// </summary>
        private bool _disposed;

        [ExcludeFromCodeCoverage]
        public UdaDetailsPanel(
            IDriveSelector driveSelector,
            IRemoteFileSystemResolver remoteFileSystemResolver,
            IExplorerSelectionProvider explorerSelectionProvider,
            IDataExplorerGlobalController globalController,
            ILogger logger,
            IReadOnlyList<FileSystemPath> initialSelection = null)
        {
            Check.IsNotNull(driveSelector, nameof(driveSelector));
            Check.IsNotNull(remoteFileSystemResolver, nameof(remoteFileSystemResolver));
            Check.IsNotNull(explorerSelectionProvider, nameof(explorerSelectionProvider));
            Check.IsNotNull(globalController, nameof(globalController));
            Check.IsNotNull(logger, nameof(logger));

            _logger = logger;
            _explorerSelectionProvider = explorerSelectionProvider;

            InitializeComponent();

            this.webViewControl.Logger = logger;
            this.webViewControl.CloseRequested += this.OnWebViewCloseRequested;
            this.webViewControl.ReadyRequested += this.OnWebViewReadyRequested;

            _viewModel = new ViewModel(
                driveSelector,
                remoteFileSystemResolver,
                globalController);

            this.DataContext = _viewModel;

            _eventBridge = new UdaDetailsPanelEventBridge(_viewModel);

            _eventBridge.UdaPostMessage += this.OnUdaPostMessage;

            // A DispatcherTimer ticks on the UI thread, so each poll starts there. Polling begins
            // at construction, before the window is shown.
            _timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(1000),
            };
            _timer.Tick += this.Timer_Tick;
            _timer.Start();

            if (initialSelection != null && initialSelection.Count > 0)
            {
                // The initial selection is loaded once the window loads, and its task is not
                // awaited. Because _lastSelectionSignature is still null, the first tick that
                // finds an Explorer selection replaces it.
                this.Loaded += (_, _) => _viewModel.LoadFromInitialSelectionAsync(initialSelection);
            }
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // Started only after the content renders and not awaited; the listed failure types are
            // handled inside InitializeWebViewAsync.
            _ = this.InitializeWebViewAsync();
        }

        private async Task InitializeWebViewAsync()
        {
            try
            {
                string packageDirectory = Path.Combine(
                    AppDomain.CurrentDomain.BaseDirectory,
                    "dc-uda-components",
                    "packages",
                    "dc-details-panel");

                // ConfigureAwait(true) resumes on the UI thread, where CoreWebView2 is then used
                // for Navigate.
                await this.webViewControl.InitializeAsync(VirtualHostName, packageDirectory, _initCts.Token).ConfigureAwait(true);
                this.webViewControl.CoreWebView2.Navigate($"https://{VirtualHostName}/{EntryPath}");
            }
            catch (OperationCanceledException)
            {
                // Window closed before initialization finished; nothing to surface to the user.
            }
            catch (Exception exception) when (
                exception is WebView2RuntimeNotFoundException
                or DllNotFoundException
                or FileNotFoundException
                or UnauthorizedAccessException
                or COMException
                or ArgumentException)
            {
                // These failures are logged, and the window stays open without rendering the page.
                _logger.Error(exception, "Failed to initialize WebView2 for the UDA details panel; the panel will not render.");
            }
        }

        private void OnWebViewCloseRequested(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Republishes the view model's current state each time the page asks for it.
        /// </summary>
        private void OnWebViewReadyRequested(object sender, EventArgs e)
        {
            _eventBridge.PublishCurrentState();
        }

        private void OnUdaPostMessage(object sender, UdaDetailsPanelMessage e)
        {
            // Queued on the window's dispatcher at Loaded priority, so posting runs on the UI
            // thread after pending layout work, whichever thread raised the event.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                try
                {
                    // Messages raised before the web view is initialized are dropped, not queued.
                    if (this.webViewControl.CoreWebView2 == null)
                    {
                        return;
                    }
                    string message = UdaEventBridgeUtility.BuildMessage(e);
                    this.webViewControl.CoreWebView2.PostWebMessageAsJson(message);
                }
                catch (Exception exception) when (
                    exception is InvalidOperationException
                    or COMException
                    or JsonException
                    or NotSupportedException)
                {
                    _logger.Warn(exception, "Failed to forward UDA post-message to WebView2.");
                }
            }));
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            _ = this.LoadViewBasedOnExplorerSelectionAsync();
        }

        private async Task LoadViewBasedOnExplorerSelectionAsync()
        {
            try
            {
                ExplorerSelection selection = _explorerSelectionProvider.GetActiveExplorerSelection();
                // When there is no active Explorer selection, the panel keeps showing what it last
                // had.
                if (selection == null)
                {
                    return;
                }

                Autodesk.Common.IO.FolderPath filteredFolder = ExplorerSelectionPathFilter.GetFilteredFolderPath(
                    selection.FolderPath);
                var filteredFiles = ExplorerSelectionPathFilter
                    .GetFilteredSelectedFiles(selection.SelectedItems)
                    .ToList();

                string signature = BuildSelectionSignature(filteredFolder, filteredFiles);
                // Uses an ordinal comparison, and an unchanged selection is skipped so the view
                // model is not reloaded every second.
                if (string.Equals(signature, _lastSelectionSignature, StringComparison.Ordinal))
                {
                    return;
                }

                // Stored before awaiting, so later ticks with the same selection return early
                // while the load runs. If SetSelectionAsync fails, that selection is not retried
                // until it changes.
                _lastSelectionSignature = signature;

                await _viewModel.SetSelectionAsync(filteredFolder, filteredFiles);
            }
            catch (COMException)
            {
                // Swallow
            }
            catch (Exception exception) when (
                exception is ObjectDisposedException
                or InvalidOperationException)
            {
                // exception swallowed
                _logger.Warn(exception, "Failed to update UDA details panel from Explorer selection.");
            }
        }

        /// <summary>
        /// Joins the folder and files into one comparable string. For example, folder C:\p with
        /// files printing as a and b gives "C:\p|a;b", and a null folder with no files gives
        /// "&lt;null&gt;|".
        /// </summary>
        private static string BuildSelectionSignature(FolderPath folderPath, IReadOnlyList<FileSystemPath> selectedFiles)
        {
            string folder = folderPath?.ToString() ?? "<null>";
            return $"{folder}|{string.Join(";", selectedFiles.Select(f => f.ToString()))}";
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            // Cancel any pending InitializeWebViewAsync work before tearing down the WebView,
            // so EnvironmentOptions assignment / page navigation don't race with shutdown.
            _initCts.Cancel();
            _initCts.Dispose();

            // Stopping the timer prevents new polls, though a load that is already awaiting may
            // still finish.
            _timer.Tick -= this.Timer_Tick;
            _timer.Stop();

            // Unhooked before disposal so no message is posted after the bridge is torn down.
            _eventBridge.UdaPostMessage -= this.OnUdaPostMessage;
            _eventBridge.Dispose();

            this.webViewControl.CloseRequested -= this.OnWebViewCloseRequested;
            this.webViewControl.ReadyRequested -= this.OnWebViewReadyRequested;
            // The web view is stopped and then disposed through its HwndHost base. The view model
            // goes last, once the timer and bridge no longer feed it.
            this.webViewControl.Stop();
            ((HwndHost)this.webViewControl).Dispose();

            _viewModel.Dispose();
        }
    }
}
