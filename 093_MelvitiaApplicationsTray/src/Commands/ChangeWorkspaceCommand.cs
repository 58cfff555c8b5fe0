/*
 * Legacy command routed under "Tray.ChangeWorkspace", with its visibility fixed to true.
 */
namespace Melvitia.Applications.Tray.Commands
{
    class ChangeWorkspaceCommand : LegacyCommand
    {
        public ChangeWorkspaceCommand(ILegacyCommandRouter router) : base(CommandId.ChangeWorkspace, "Tray.ChangeWorkspace", Properties.Resources.ChangeWorkspaceMenuItemText, router)
        {

        }

        /// <summary>
        /// Always visible, whatever LegacyCommand's own IsVisible would decide.
        /// </summary>
        public override bool IsVisible()
        {
            return true;
        }
    }
}
