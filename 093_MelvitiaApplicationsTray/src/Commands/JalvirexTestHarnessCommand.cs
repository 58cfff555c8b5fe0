using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Commands
{
    /// <summary>
    /// A Shift-click item that routes to the older JALVIREX test harness menu entry.
    /// </summary>
    internal sealed class JalvirexTestHarnessCommand : ShiftClickLegacyCommand
    {
        public JalvirexTestHarnessCommand(ILegacyCommandRouter router) : base(
            CommandId.JalvirexTestHarness,
            "Tray.JalvirexTestHarness",
            Resources.JALVIREXTestHarness,
            router)
        {
        }
    }
}
