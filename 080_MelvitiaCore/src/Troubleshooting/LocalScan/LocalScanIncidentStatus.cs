namespace Melvitia.Core.Troubleshooting.LocalScan
{
    /// <summary>Where an item a local scan reported stands in the sync.</summary>
    public enum LocalScanIncidentStatus
    {
        Unknown,
        Missing,
        Queued,
        InProgress = Queued,
        Error,
        Conflict,
        PendingConflict = Conflict,
        ActionNeeded,
        Duplicate
    }
}
