namespace Melvitia.Common.Contracts.Interfaces;

public interface IReadOnlyDragDropHandlerSettings
{
    bool DragDropCommandsEnabled { get; }

    bool AlwaysAskToIncludeReferences { get; }
}
