/*
 * Exposes the legacy "Tray.SignOn.Environment" item, labelled by the router. The item is shown
 * only while the login manager reports a sign-on environment other than Production, and this check
 * runs on every visibility query.
 */
using Autodesk.Extensions;

using Melvitia.Applications.Tray.SingleSignOn;

namespace Melvitia.Applications.Tray.Commands
{
    internal class SignInDiagnosticsCommand : LegacyCommand
    {
        private readonly ILoginManager _loginManager;

        public SignInDiagnosticsCommand(ILegacyCommandRouter router, ILoginManager loginManager) : base(
            CommandId.SignInDiagnostics,
            "Tray.SignOn.Environment",
            router)
        {
            Check.IsNotNull(loginManager, nameof(loginManager));

            _loginManager = loginManager;
        }

        public override bool IsVisible() => _loginManager.Environment != Melvitia.Common.Contracts.Currency.SingleSignOnEnvironment.Production;
    }
}
