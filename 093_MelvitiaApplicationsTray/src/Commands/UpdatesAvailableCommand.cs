/*
 * Exposes the legacy "Tray.Update" item, labelled by the router, and shows it only while the
 * router reports that an application update is available. It keeps its own null-checked router
 * reference for that query.
 */
using Autodesk.Extensions;

using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Commands
{
    internal class UpdatesAvailableCommand : LegacyCommand
    {
        private readonly ILegacyCommandRouter _router;

        public UpdatesAvailableCommand(ILegacyCommandRouter router) : base(
            CommandId.UpdateAvailable,
            "Tray.Update",
            router)
        {
            Check.IsNotNull(router, nameof(router));

            _router = router;
        }

        public override bool IsVisible() => _router.IsApplicationUpdateAvailable();
    }
}
