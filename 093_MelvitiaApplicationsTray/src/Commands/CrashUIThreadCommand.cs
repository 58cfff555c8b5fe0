/*
 * CER test entry with a fixed, unlocalized label, routed under "Tray.CrashUIThread" through
 * CerTestLegacyCommand.
 */
namespace Melvitia.Applications.Tray.Commands
{
    sealed class CrashUIThreadCommand : CerTestLegacyCommand
    {
        public CrashUIThreadCommand(ILegacyCommandRouter router)
            : base(CommandId.CrashUIThread,
                "Tray.CrashUIThread",
                "CER Crash UI Thread",
                router)
        {

        }
    }
}
