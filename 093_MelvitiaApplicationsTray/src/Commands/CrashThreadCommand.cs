/*
 * CER test entry with a fixed, unlocalized label, routed under "Tray.CrashThread" through
 * CerTestLegacyCommand.
 */
namespace Melvitia.Applications.Tray.Commands
{
    sealed class CrashThreadCommand : CerTestLegacyCommand
    {
        public CrashThreadCommand(ILegacyCommandRouter router)
            : base(CommandId.CrashThread,
                "Tray.CrashThread",
                "CER CrashThread",
                router)
        {

        }
    }
}
