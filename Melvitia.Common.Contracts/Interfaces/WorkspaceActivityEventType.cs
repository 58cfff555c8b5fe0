namespace Melvitia.Common.Contracts.Interfaces;

public enum WorkspaceActivityEventType
{
    TrackerMispredicted,
    MovedOutOfScope,
    MovedIntoScope,
    LiveTelemetry,
    AccessedFile,
    Deleted,
    OpenedFile,
    ClosedFileWithoutModifying,
    DataModified,
    Modified,
    Created,
    Locked,
    Updated,
}
