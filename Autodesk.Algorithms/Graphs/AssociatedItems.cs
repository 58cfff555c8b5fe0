namespace Autodesk.Algorithms.Graphs
{
    /// <summary>
    /// The two counterparts of one item, the left from <see cref="UseGraph.Left"/> and the right from
    /// <see cref="UseGraph.Right"/>.
    /// </summary>
    public sealed class AssociatedItems<T>
    {
        public AssociatedItems(T leftItem, T rightItem)
        {
            LeftItem = leftItem;
            RightItem = rightItem;
        }

        public T LeftItem { get; }

        public T RightItem { get; }
    }
}
