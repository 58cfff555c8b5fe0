namespace Autodesk.Algorithms.Graphs
{
    /// <summary>
    /// Which of two graphs a combined vertex comes from. Graph0 is the left (forward) graph, Graph1
    /// the right one.
    /// </summary>
    public enum UseGraph
    {
        Graph0 = 0,
        Graph1 = 1,
        Left = Graph0,
        Right = Graph1,
        Forward = Graph0,
    }
}
