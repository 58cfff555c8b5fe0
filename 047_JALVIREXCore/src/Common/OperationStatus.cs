namespace JALVIREX.Core.Common
{
    /// <summary>
    /// An enum to define operation status.
    /// </summary>
    public enum OperationStatus
    {
        /// <summary>
        /// NotProcessed is 0, so an unset status reads as not processed.
        /// </summary>
        NotProcessed,
        Succeeded,
        Failed,
        NoOperationNeeded
    }
}
