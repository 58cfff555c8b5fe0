/*
 * Tracks whether the data explorer may show data: the user must be signed in and the services must
 * report online. Login changes, and connectivity changes once SetMelvitiaServices has been called,
 * both raise ValidStateChanged, which tells listeners to re-check IsValid. GetInvalidStateDetails
 * supplies the title, message and image for whichever condition fails.
 */
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.SingleSignOn;
using Melvitia.Server.Core.Service;
using Autodesk.Extensions;
using System;

namespace Melvitia.Applications.Tray.Dialogs.DataExplorer
{
    internal sealed class DataExplorerGlobalController : IDataExplorerGlobalController, IDataExplorerGlobalControllerInitializer, IDisposable
    {
        public event EventHandler? ValidStateChanged;
        private readonly ILoginManager _loginManager;
        private IMelvitiaServices? _melvitiaServices;

        public DataExplorerGlobalController(ILoginManager loginManager)
        {
            Check.IsNotNull(loginManager, nameof(loginManager));
            _loginManager = loginManager;
            _loginManager.LoginStatusChanged += OnLoginStatusChanged;
        }

        /// <summary>
        /// Counts as offline until SetMelvitiaServices supplies the services.
        /// </summary>
        public bool IsValid => _loginManager.IsAuthenticated() && IsOnline;

        /// <summary>
        /// Sign-out is checked before connectivity, so a user who is both signed out and offline
        /// sees the signed-out message. Null is returned only when both checks pass, which matches
        /// IsValid.
        /// </summary>
        public InvalidStateDetails? GetInvalidStateDetails()
        {
            if (!_loginManager.IsAuthenticated())
            {
                return new InvalidStateDetails(Resources.DataExplorerSignedOutTitle, Resources.DataExplorerSignedOutMessage, Resources.Vault);
            }

            if (!IsOnline)
            {
                return new InvalidStateDetails(Resources.DataExplorerOfflineTitle, Resources.DataExplorerOfflineMessage, Resources.Connectivity);
            }

            return null;
        }

        public void SetMelvitiaServices(IMelvitiaServices melvitiaServices)
        {
            Check.IsNotNull(melvitiaServices, nameof(melvitiaServices));
            _melvitiaServices = melvitiaServices;
            // Connectivity events start only here; before this call no connectivity change is
            // reported and IsOnline stays false.
            _melvitiaServices.ReceiveConnectivityStateChangedEvents(ConnectivityStateChanged);
        }

        private void OnLoginStatusChanged(object? sender, bool e)
        {
            // The login flag is not used; listeners re-read IsValid themselves.
            ValidStateChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ConnectivityStateChanged(object? sender, ConnectivityStateChangedEventArgs e)
        {
            ValidStateChanged?.Invoke(this, EventArgs.Empty);
        }

        private bool IsOnline => _melvitiaServices is not null && _melvitiaServices.IsOnline();

        public void Dispose()
        {
            _loginManager.LoginStatusChanged -= OnLoginStatusChanged;
        }
    }

    /// <summary>
    /// Carries the text and image shown in place of data when the global state is invalid.
    /// </summary>
    internal class InvalidStateDetails
    {
        public InvalidStateDetails(string title, string message, System.Drawing.Bitmap bitmap)
        {
            Title = title;
            Message = message;
            Bitmap = bitmap;
        }

        public string Title { get; }

        public string Message { get; }

        public System.Drawing.Bitmap Bitmap { get; }
    }
}
