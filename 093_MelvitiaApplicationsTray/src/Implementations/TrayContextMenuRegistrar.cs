using System;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Melvitia.ShellExtensions.IExplorerCommand.Registration;
using Melvitia.ShellExtensions.Registration;

namespace Melvitia.Applications.Tray.Implementations
{
    /// <summary>
    /// Registers Explorer context menu components on first construction.
    /// Dispose to unregister them again when the tray application exits.
    /// </summary>
    internal sealed class TrayContextMenuRegistrar : IAsyncDisposable
    {
        private readonly IExplorerCommandRegistrar _explorerCommandRegistrar;
        private readonly IShellExtensionRegistrar _shellExtensionRegistrar;
        private readonly Task _registrationTask;
        private readonly IShellExtensionUnregistrar _shellExtensionUnregistrar;

        public TrayContextMenuRegistrar(
            IExplorerCommandRegistrar explorerCommandRegistrar,
            IShellExtensionRegistrar shellExtensionRegistrar,
            IShellExtensionUnregistrar shellExtensionUnregistrar)
        {
            Check.IsNotNull(explorerCommandRegistrar, nameof(explorerCommandRegistrar));
            Check.IsNotNull(shellExtensionRegistrar, nameof(shellExtensionRegistrar));
            Check.IsNotNull(shellExtensionUnregistrar, nameof(shellExtensionUnregistrar));

            _explorerCommandRegistrar = explorerCommandRegistrar;
            _shellExtensionRegistrar = shellExtensionRegistrar;
            _shellExtensionUnregistrar = shellExtensionUnregistrar;
            // Fire-and-forget: do not block the container from finishing construction on
            // first-run-heavy work (MSIX sparse package install, COM shell extension
            // registration). DisposeAsync awaits this task before unregistering, so the
            // two halves of the lifecycle remain balanced.
            _registrationTask = RegisterContextMenuAsync();
        }

        /// <summary>
        /// Setting the variable to "true" (any case) skips both registrations; the task then
        /// completes at once, and DisposeAsync still runs UnregisterAll.
        /// </summary>
        private async Task RegisterContextMenuAsync()
        {
            if (string.Equals(Environment.GetEnvironmentVariable("DesktopConnector.SkipExplorerContextMenus"), "true", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // The MSIX registration is awaited before the COM extensions are registered, so the
            // two never overlap.
            await _explorerCommandRegistrar.TryRegisterSparseMsixAsync().ConfigureAwait(false);
            _shellExtensionRegistrar.RegisterAll();
        }

        /// <summary>
        /// If registration faulted, the await rethrows and UnregisterAll is not reached.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            await _registrationTask.ConfigureAwait(false);
            _shellExtensionUnregistrar.UnregisterAll();
        }
    }
}
