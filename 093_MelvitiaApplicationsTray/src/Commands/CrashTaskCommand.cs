/*
 * CER test entry with a fixed, unlocalized label, routed under "Tray.CrashTask" through
 * CerTestLegacyCommand.
 */
namespace Melvitia.Applications.Tray.Commands
{
    sealed class CrashTaskCommand : CerTestLegacyCommand
    {
        public CrashTaskCommand(ILegacyCommandRouter router)
            : base(CommandId.CrashTask,
                "Tray.CrashTask",
                "CER Crash Task",
                router)
        {

        }
    }
}
