namespace Melvitia.Applications.Tray.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Melvitia.Applications.Tray.Implementations;
    using Melvitia.Applications.Tray.Interfaces;
    using Melvitia.Applications.Tray.SingleSignOn;
    using Melvitia.Branding.Properties;
    using Melvitia.Common.Contracts.Currency;
    using Melvitia.Common.Utilities.Net;
    using Melvitia.Server.Core;
    using Melvitia.Server.Core.Exceptions;
    using TrayResources = Melvitia.Applications.Tray.Properties.Resources;

    /// <summary>
    /// Asks the signed-in user in the tray's own process: message boxes, the folder picker and the
    /// Inventor project file picker, parented to the given window when there is one.
    /// </summary>
    internal sealed class InteractiveHandler :
        Melvitia.Server.Core.IInteractive,
        Melvitia.Common.Contracts.Interfaces.IInteractive
    {
        private readonly IApplicationEventsInvoker _applicationEventsInvoker;
        private readonly ILoginManager _loginManager;

        public InteractiveHandler(IApplicationEventsInvoker applicationEventsInvoker, ILoginManager loginManager)
        {
            _applicationEventsInvoker = applicationEventsInvoker ?? throw new ArgumentNullException(nameof(applicationEventsInvoker));
            _loginManager = loginManager ?? throw new ArgumentNullException(nameof(loginManager));
        }

        public void ShowMessage(IntPtr parentWindowHandle, string? caption, string text, bool allowCancel = false, IconOption iconOption = IconOption.Information)
        {
            MessageBox.Show(Owner(parentWindowHandle), text, caption ?? Resources.ProductName,
                allowCancel ? MessageBoxButtons.OKCancel : MessageBoxButtons.OK, ToIcon(iconOption));
        }

        public bool AskYesNoQuestion(IntPtr parentWindowHandle, string caption, string instruction, string text, IconOption iconOption = IconOption.Question)
        {
            string message = string.IsNullOrEmpty(instruction) ? text : instruction + Environment.NewLine + Environment.NewLine + text;
            return MessageBox.Show(Owner(parentWindowHandle), message, caption, MessageBoxButtons.YesNo, ToIcon(iconOption)) == DialogResult.Yes;
        }

        /// <summary>The chosen folder, or null when the user cancels.</summary>
        public string SelectFolder(IntPtr parentWindowHandle, bool isModal = true)
        {
            using var dialog = new FolderBrowserDialog { ShowNewFolderButton = true };
            return dialog.ShowDialog(Owner(parentWindowHandle)) == DialogResult.OK ? dialog.SelectedPath : null!;
        }

        /// <summary>The chosen Inventor project file, or null when the user cancels.</summary>
        public string GetInventorProjectFile(IntPtr parentWindowHandle)
        {
            using var dialog = new OpenFileDialog
            {
                Title = TrayResources.SelectInventorProjectFileDialog_Title,
                Filter = TrayResources.SelectInventorProjectFileFilter,
                CheckFileExists = true,
                Multiselect = false,
            };
            return dialog.ShowDialog(Owner(parentWindowHandle)) == DialogResult.OK ? dialog.FileName : null!;
        }

        public bool EnsureSsoAuthentication(IntPtr parentWindowHandle) => _loginManager.EnsureAuthentication();

        public bool IsAuthenticated() => _loginManager.IsAuthenticated();

        /// <summary>Test entries go only to a test framework's out-of-process handler; in process they are dropped.</summary>
        public void LogForTest(KeyValuePair<string, string>[] keyValuePairs)
        {
        }

        public CopyFileOption ShouldOverwriteExistingFiles(IntPtr parentWindowHandle, bool hasReferences)
        {
            string text = hasReferences
                ? "Some of these files or the files they reference are already there. Copy them all and replace the existing files?"
                : "Some of these files are already there. Copy them all and replace the existing files?";
            return MessageBox.Show(Owner(parentWindowHandle), text, Resources.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK
                ? CopyFileOption.CopyAllFiles
                : CopyFileOption.Cancel;
        }

        public PendingTasksOption DeletePendingTasksOrContinue()
        {
            string text = TrayResources.ErrorReadingPendingTasksInstruction + Environment.NewLine + Environment.NewLine + TrayResources.DeleteFileButtonText + "?";
            return MessageBox.Show(text, Resources.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes
                ? PendingTasksOption.DeleteFile
                : PendingTasksOption.StopProcessing;
        }

        public bool ShouldDeleteSelection(IntPtr parentWindowHandle, ConnectivityState connectivityState)
        {
            bool online = connectivityState == ConnectivityState.Online || connectivityState == ConnectivityState.Connected;
            string text = online ? TrayResources.InteractiveHandlerDeletePromptMessage : TrayResources.InteractiveHandlerDeletePromptMessageOffline;
            return MessageBox.Show(Owner(parentWindowHandle), text, TrayResources.InteractiveHandlerDeletePromptCaption,
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
        }

        public void InvokeExit(ExitException exception, string source, bool isManualExit)
        {
            _applicationEventsInvoker.InvokeExiting(exception, source, isManualExit);
        }

        public ProxyWrapper GetDownloadProxyWrapper()
        {
            return new ProxyWrapper(30, Resources.ProductName, TrayResources.ProxyPromptText);
        }

        private static IWin32Window? Owner(IntPtr parentWindowHandle)
            => parentWindowHandle == IntPtr.Zero ? null : new Updates.WindowWrapper(parentWindowHandle);

        private static MessageBoxIcon ToIcon(IconOption iconOption) => iconOption switch
        {
            IconOption.Question => MessageBoxIcon.Question,
            IconOption.Warning => MessageBoxIcon.Warning,
            IconOption.Error => MessageBoxIcon.Error,
            _ => MessageBoxIcon.Information,
        };
    }
}
