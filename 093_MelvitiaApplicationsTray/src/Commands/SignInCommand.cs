/*
 * Routes CommandId.SignIn to the legacy "Tray.SignOn" item and takes its label from that item's
 * text.
 */
namespace Melvitia.Applications.Tray.Commands
{
    internal class SignInCommand : LegacyCommand
    {
        public SignInCommand(ILegacyCommandRouter router) : base(
            CommandId.SignIn,
            "Tray.SignOn",
            router)
        {
        }
    }
}
