namespace Melvitia.Core.ConflictManagement
{
    /// <summary>
    /// Actions available to resolve a conflict.
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// The values are explicit and sequential, so their numeric meaning stays fixed.
        /// </summary>
        KeepLocal = 0,
        KeepBoth = 1,
        TakeRemote = 2,
        Delete = 3,
        Restore = 4,
        ResolveManually = 5,
        AutoRename = 6,
        DoNothing = 7,
    }
}
