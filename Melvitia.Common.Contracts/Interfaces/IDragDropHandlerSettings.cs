using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IDragDropHandlerSettings
{
    ushort AlwaysAskToIncludeReferencesNotificationCountRemaining { get; set; }

    bool DragDropCommandsEnabled { get; }
}
