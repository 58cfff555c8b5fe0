namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// The licence state that the component sets on the synchronizer. The synchronizer itself
    /// (src/callback/ValviVan/Core/Synchronization/MultiPointSynchronizer.cs) is left out of the
    /// build with the rest of the sync engine.
    /// </summary>
    public partial class MultiPointSynchronizer
    {
        internal static int theta1;
    }
}
