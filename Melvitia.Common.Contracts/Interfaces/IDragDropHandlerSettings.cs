using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IDragDropHandlerSettings
{
    bool AlwaysAskToIncludeReferences { get; set; }

    ushort AlwaysAskToIncludeReferencesNotificationCountRemaining { get; set; }

    bool DragDropCommandsEnabled { get; }
}
