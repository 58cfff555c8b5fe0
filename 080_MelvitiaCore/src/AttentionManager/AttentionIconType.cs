namespace Melvitia.Core.AttentionManager
{
    /// <summary>
    /// Icon shown with a dialog attention incident.
    /// </summary>
    public enum AttentionIconType
    {
        /// <summary>
        /// The value is explicit, so it stays stable if more icons are added.
        /// </summary>
        DeleteNotification = 0,
    }
}
