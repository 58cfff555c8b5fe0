/*
 * CER test entry with a fixed, unlocalized label, routed under "Tray.CrashDispatcher" through
 * CerTestLegacyCommand.
 */
namespace Melvitia.Applications.Tray.Commands
{
    sealed class CrashDispatcherCommand : CerTestLegacyCommand
    {
        public CrashDispatcherCommand(ILegacyCommandRouter router)
            : base(CommandId.CrashDispatcher,
                "Tray.CrashDispatcher",
                "CER Crash Dispatcher",
                router)
        {

        }
    }
}
