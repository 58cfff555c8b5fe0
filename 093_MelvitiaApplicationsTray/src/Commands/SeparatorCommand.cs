/*
 * A marker command with no name or action, left disabled by the Command defaults.
 */
namespace Melvitia.Applications.Tray.Commands
{
    internal class SeparatorCommand : Command
    {
        public SeparatorCommand()
        {
        }
    }
}
