namespace Autodesk.Algorithms.Graphs
{
    /// <summary>
    /// Finds the counterparts of a node in the two graphs.
    /// </summary>
    public interface IAssociater<T>
    {
        AssociatedItems<T> GetAssociatedItems(T node);
    }
}
