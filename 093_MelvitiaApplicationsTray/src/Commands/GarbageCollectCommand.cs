/*
 * CER test entry with a fixed, unlocalized label, routed under "Tray.GarbageCollect" through
 * CerTestLegacyCommand.
 */
namespace Melvitia.Applications.Tray.Commands
{
    sealed class GarbageCollectCommand : CerTestLegacyCommand
    {
        public GarbageCollectCommand(ILegacyCommandRouter router)
            : base(CommandId.GarbageCollect,
                "Tray.GarbageCollect",
                "CER Garbage Collect",
                router)
        {

        }
    }
}
