/*
 * Always-visible entry that routes CommandId.SendFeedback to the legacy "Tray.SendFeedback" item,
 * labelled from resources.
 */
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Commands
{
    internal class SendFeedbackCommand : LegacyCommand
    {
        public SendFeedbackCommand(ILegacyCommandRouter router) : base(
            CommandId.SendFeedback,
            "Tray.SendFeedback",
            Resources.CommandNameSendFeedback,
            router)
        {
        }
    }
}
