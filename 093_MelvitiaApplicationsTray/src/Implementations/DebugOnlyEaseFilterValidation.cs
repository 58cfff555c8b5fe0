/*
 * In DEBUG builds, shows an OK/Cancel dialog saying the file system monitor component needs
 * one-time extra setup. The dialog is skipped when the override environment variable is non-blank
 * or when a signing certificate can be read from the monitor executable next to the assembly. The
 * public method always delegates to a Conditional("DEBUG") helper, so in other builds the call
 * does nothing.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using System.IO;

namespace Melvitia.Applications.Tray.Implementations
{
    [ExcludeFromCodeCoverage]
    internal sealed class DebugOnlyEaseFilterValidation : IDebugOnlyEaseFilterValidation
    {
        /// <summary>
        /// Any non-blank value of this environment variable suppresses the warning.
        /// </summary>
        private const string OverrideRegisterKeyEnvironmentVariable = "DesktopConnector.OverrideEaseFilterLicense";

        /// <summary>
        /// Resolved against the assembly directory when the signature is checked.
        /// </summary>
        private static readonly string FileSystemMonitorRelativePath = Path.Combine("FSM_WindowsService", "FileSystemMonitor.WindowsService.exe");

        private readonly IGenericDialogPresenter _genericDialogPresenter;

        public DebugOnlyEaseFilterValidation(IGenericDialogPresenter genericDialogPresenter)
        {
            _genericDialogPresenter = genericDialogPresenter;
        }

        public void ShowDebugOnlyEaseFilterWarningWhenApplicable()
        {
            ShowWarningWhenApplicable(_genericDialogPresenter);
        }

        /// <summary>
        /// Calls to this method are dropped from builds without the DEBUG symbol, which is why it
        /// returns void.
        /// </summary>
        [Conditional("DEBUG")]
        private static void ShowWarningWhenApplicable(IGenericDialogPresenter genericDialogPresenter)
        {
            // if override key is set
            var overrideLicenseRegisterValue = EnvironmentUtil.GetEnvironmentVariable(OverrideRegisterKeyEnvironmentVariable);

            if (!string.IsNullOrWhiteSpace(overrideLicenseRegisterValue))
            {
                return;
            }

            // Checked after the override so the file is only touched when no override is set.
            if (IsFileSystemMonitorSigned())
            {
                return;
            }

            genericDialogPresenter.ShowOkCancelDialog("[DEBUG ONLY] Configuration Required",
                "Additional action is required to run the product",
                "The EaseFilter component requires a one-time additional configuration to run in a development environment.\n" +
                "Click the Learn More link below for instructions.\nOnce configured, hit OK.",
                "https://wiki.example/pages/Developer+Environment+Ease+Filter+Setup", null);
        }

        private static bool IsFileSystemMonitorSigned()
        {
            var fsm = Path.Combine(Autodesk.Common.IO.Directory.AssemblyDirectory, FileSystemMonitorRelativePath);
            // A missing executable counts as unsigned, so the dialog is shown.
            if (!System.IO.File.Exists(fsm))
            {
                return false;
            }
            try
            {
                // Only whether a certificate can be read matters; it is disposed straight away and
                // not otherwise inspected.
                using var cert = X509Certificate.CreateFromSignedFile(fsm);
            }
            catch (CryptographicException)
            {
                // CreateFromSignedFile throws CryptographicException for a file without a
                // signature, which maps to false.
                return false;
            }

            return true;
        }
    }
}
