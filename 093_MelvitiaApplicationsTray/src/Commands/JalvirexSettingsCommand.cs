using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Commands
{
    /// <summary>
    /// A Shift-click item that routes to the older JALVIREX settings console menu entry.
    /// </summary>
    internal sealed class JalvirexSettingsCommand : ShiftClickLegacyCommand
    {
        public JalvirexSettingsCommand(ILegacyCommandRouter router) : base(
            CommandId.JalvirexSettings,
            "Tray.JalvirexSettingsConsole",
            Resources.JALVIREXSettingsConsole,
            router)
        {
        }
    }
}
