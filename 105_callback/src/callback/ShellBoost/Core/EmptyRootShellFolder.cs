namespace callback.ShellBoost.Core
{
    /// <summary>
    /// An empty (non functional) shell folder (typically used as a settings holder).
    /// </summary>
    internal class EmptyRootShellFolder : ShellFolder
    {
        /// <summary>
        /// Adds no behavior; it only hands the id list to ShellFolder.
        /// </summary>
        public EmptyRootShellFolder(ShellItemIdList idList) : base(idList)
        {}
    }
}
