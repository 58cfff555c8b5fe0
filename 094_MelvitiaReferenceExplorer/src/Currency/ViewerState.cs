namespace Melvitia.ReferenceExplorer.Currency
{
    /// <summary>
    ///     The reference explorer can have different viewer states which can affect how it is shown. 
    /// </summary>
    public enum ViewerState
    {
        /// <summary>
        ///     There is no graph to show for the reference explorer.
        /// </summary>
        Empty,
        /// <summary>
        ///     The graph for viewing is currently loading. 
        /// </summary>
        Loading,
        /// <summary>
        ///     The referenced are loaded and ready to be supplied to the views.
        /// </summary>
        Loaded
    }
}
