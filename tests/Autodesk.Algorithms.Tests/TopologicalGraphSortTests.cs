using System.Linq;
using Autodesk.Algorithms.Graphs;
using Xunit;

namespace Autodesk.Algorithms.Tests
{
    public class TopologicalGraphSortTests
    {
        [Fact]
        public void Sort_PutsChildrenInLowerLevelsThanTheirParents()
        {
            var graph = new Graph<string>();
            graph.AddEdge("assembly", "part");
            graph.AddEdge("assembly", "subassembly");
            graph.AddEdge("subassembly", "part");

            Levels<string> levels = new TopologicalGraphSort<string>(graph).Sort(new[] { "assembly" });

            Assert.Equal(3, levels.LevelCount);
            Assert.Equal(new[] { "part" }, levels[0]);
            Assert.Equal(new[] { "subassembly" }, levels[1]);
            Assert.Equal(new[] { "assembly" }, levels[2]);
            Assert.Empty(levels[3]);
        }

        [Fact]
        public void Sort_OnlyCoversVerticesReachableFromTheRoots()
        {
            var graph = new Graph<string>();
            graph.AddEdge("a", "b");
            graph.AddEdge("other", "b");

            Levels<string> levels = new TopologicalGraphSort<string>(graph).Sort(new[] { "a", "missing" });

            Assert.Equal(new[] { "b", "a" }, Enumerable.Range(0, levels.LevelCount).SelectMany(i => levels[i]));
        }

        [Fact]
        public void Sort_BreaksCyclesAndReportsTheRemovedEdge()
        {
            var graph = new Graph<string>();
            graph.AddEdge("a", "b", "ab");
            graph.AddEdge("b", "c", "bc");
            graph.AddEdge("c", "a", "ca");
            graph.AddEdge("a", "a", "self");

            var sort = new TopologicalGraphSort<string>(graph);
            Levels<string> levels = sort.Sort(new[] { "a" });

            Assert.Equal(new[] { "a->a", "c->a" }, sort.RemovedEdges.Select(e => $"{e.Parent}->{e.Child}").OrderBy(x => x));
            Assert.Equal("ca", sort.RemovedEdges.Single(e => e.Parent == "c").Tag);
            Assert.Equal(new[] { "c", "b", "a" }, Enumerable.Range(0, levels.LevelCount).SelectMany(i => levels[i]));
        }
    }
}
