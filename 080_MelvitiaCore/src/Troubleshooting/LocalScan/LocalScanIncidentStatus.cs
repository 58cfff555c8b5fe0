namespace Melvitia.Core.Troubleshooting.LocalScan
{
    /// <summary>Where an item a local scan reported stands in the sync.</summary>
    public enum LocalScanIncidentStatus
    {
        Unknown,
        Missing,
        Queued,
        InProgress,
        Error,
        Conflict,
        PendingConflict,
        ActionNeeded,
        Duplicate
    }
}
