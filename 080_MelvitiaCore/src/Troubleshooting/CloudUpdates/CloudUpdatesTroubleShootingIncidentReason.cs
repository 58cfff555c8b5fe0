namespace Melvitia.Core.Troubleshooting.CloudUpdates
{
    /// <summary>Why a cloud change is listed: it failed, or it was not tried yet.</summary>
    public enum CloudUpdatesTroubleShootingIncidentReason
    {
        NotAttempted,
        Failed
    }
}
