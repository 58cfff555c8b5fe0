namespace Melvitia.ReferenceExplorer.Currency
{
    /// <summary>
    /// The view types for the reference explorer.
    /// </summary>
    public enum ViewTypes
    {
        /// <summary>
        /// Values start at 1, so the default value 0 matches no view.
        /// </summary>
        ListView = 1,
        TreeView = 2,
        GraphView = 3
    }
}
