namespace Melvitia.ReferenceExplorer.Interfaces
{
    using Melvitia.Common.Contracts.Interfaces;

    /// <summary>
    /// Interface to edit the file references graph for the Reference Explorer.
    /// </summary>
    public interface IReferenceGraphEditor
    {
        /// <summary>
        /// The current representation of the graph based on the given reference gathering model.
        /// </summary>
        ILocalReferenceGraph Graph { get; }
    }
}
