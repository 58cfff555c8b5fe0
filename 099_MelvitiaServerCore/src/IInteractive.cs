using System.Collections.Generic;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Net;
using Melvitia.Server.Core.Exceptions;

namespace Melvitia.Server.Core
{
    /// <summary>
    /// This interface adds the core-specific prompts to the common IInteractive contract. Methods
    /// that take a parentWindowHandle use it to own the dialog; passing zero leaves the dialog
    /// unparented. The method ShouldOverwriteExistingFiles returns Cancel or CopyAllFiles.
    /// </summary>
    public interface IInteractive : Common.Contracts.Interfaces.IInteractive
    {
        /// <summary>
        /// Prompts the user to determine if the overwrite of existing files should be allowed.
        /// </summary>
        /// <param name="parentWindowHandle">The parent window handle.</param>
        /// <param name="hasReferences">Indicates if there are any files with references.</param>
        /// <returns>A copy file option.</returns>
        CopyFileOption ShouldOverwriteExistingFiles(nint parentWindowHandle, bool hasReferences);

        /// <summary>
        /// Checks if pending tasks should be deleted or to stop processing.
        /// </summary>
        PendingTasksOption DeletePendingTasksOrContinue();

        /// <summary>
        /// Checks if selection should be removed when going offline.
        /// </summary>
        bool ShouldDeleteSelection(nint parentWindowHandle, ConnectivityState connectivityState);

        /// <summary>
        /// Invokes an exit (shutdown) request.
        /// </summary>
        /// <param name="exception">The exception causing the reason for ITIP shutdown.</param>
        /// <param name="source">The source of shutdown request.</param>
        /// <param name="isManualExit">Indicates the shutdown request is from system tray exit or is an unexpected shutdown.</param>
        void InvokeExit(ExitException exception, string source, bool isManualExit);

        /// <summary>
        /// Gets the Inventor Project File.
        /// </summary>
        /// <param name="parentWindowHandle">The parent window handle.</param>
        /// <returns>The path to the Inventor Project.</returns>
        string GetInventorProjectFile(nint parentWindowHandle);

        /// <summary>
        /// Ensures SSO authentication. Invokes the interactive prompt if not already authenticated.
        /// Successful prompt shows "Sync Complete" balloon.
        /// Failed prompt or closed prompt shows "Sync Stopped" balloon.
        /// </summary>
        /// <param name="parentWindowHandle">Owner window handle for prompt to be parented on. Pass <see cref="System.IntPtr.Zero"/> to show SSO prompt without parenting (ie. window will be open in bottom left corner)</param>
        bool EnsureSsoAuthentication(nint parentWindowHandle);

        /// <summary>
        /// Gets the ProxyWrapper that should be used for downloads.
        /// This is only dependent on the zero-touch proxy setting - interactive settings
        /// for proxy are handled the same for downloads as any other network transmission.
        /// </summary>
        /// <returns>The proxy wrapper to be used by the IDownloadManager.</returns>
        ProxyWrapper GetDownloadProxyWrapper();

        /// <summary>
        /// C# implementation of detour that endpoints to COM interface in DS.HostViews.V900.Interactive.
        /// </summary>
        /// <param name="keyValuePairs"> The key-value pairs of messages that will be logged to the client's log.</param>
        void LogForTest(KeyValuePair<string, string>[] keyValuePairs);

        /// <summary>
        /// Gets authentication from UC.
        /// </summary>
        bool IsAuthenticated();
    }
}
