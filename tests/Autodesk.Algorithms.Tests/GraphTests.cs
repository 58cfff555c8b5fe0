using System;
using System.Linq;
using Autodesk.Algorithms.Graphs;
using Xunit;

namespace Autodesk.Algorithms.Tests
{
    public class GraphTests
    {
        private sealed class TaggedEdge : Edge<string>
        {
            public TaggedEdge(string parent, string child, string id)
                : base(parent, child)
            {
                Tag = id;
            }
        }

        [Fact]
        public void AddVertex_ReturnsTheVertexAlreadyHeld()
        {
            var graph = new Graph<string>();
            string first = graph.AddVertex(new string('a', 1));

            Assert.Same(first, graph.AddVertex(new string('a', 1)));
            Assert.Single(graph.GetVertices());
        }

        [Fact]
        public void AddEdge_AddsMissingEnds_AndKeepsTheFirstEdgeBetweenTwoVertices()
        {
            var graph = new Graph<string>();
            graph.AddEdge("a", "b", "ref1");
            graph.AddEdge("a", "b", "ref2");

            Assert.Equal(new[] { "a", "b" }, graph.GetVertices());
            Assert.Equal("ref1", graph.FindEdge("a", "b").Tag);
            Assert.Equal(new[] { "a" }, graph.GetParents("b"));
            Assert.Null(graph.FindEdge("b", "a"));
        }

        [Fact]
        public void IsInCircularReference_FindsCyclesThroughOtherVertices()
        {
            var graph = new Graph<string>();
            graph.AddEdge("a", "b");
            graph.AddEdge("b", "c");
            graph.AddEdge("c", "a");
            graph.AddEdge("c", "d");

            Assert.True(graph.IsInCircularReference("b"));
            Assert.False(graph.IsInCircularReference("d"));
        }

        [Fact]
        public void RemoveUnreachableVertices_DropsWhatNoRootReaches()
        {
            var graph = new Graph<string>();
            graph.AddEdge("root", "child");
            graph.AddEdge("orphan", "child");
            graph.AddEdge("x", "y");
            graph.AddEdge("y", "x");

            Assert.Equal(new[] { "orphan", "x", "y" }, graph.RemoveUnreachableVertices(new[] { "root" }));
            Assert.Equal(new[] { "root", "child" }, graph.GetVertices());
            Assert.Empty(graph.GetParents("child").Where(p => p == "orphan"));
        }

        [Fact]
        public void ReplaceVertex_MovesEdgesOntoTheNewVertex()
        {
            var graph = new Graph<string>();
            graph.AddEdge(new TaggedEdge("p", "old", "r1"));
            graph.AddEdge(new TaggedEdge("old", "c", "r2"));

            Assert.True(graph.ReplaceVertex("old", "new", (edge, parent, child) => new TaggedEdge(parent, child, (string)edge.Tag)));

            Assert.False(graph.ContainsVertex("old"));
            Assert.Equal("r1", graph.FindEdge("p", "new").Tag);
            Assert.Equal("r2", graph.FindEdge("new", "c").Tag);
            Assert.False(graph.ReplaceVertex("absent", "z", (e, p, c) => e));
        }

        [Fact]
        public void Merge_AddsTheOtherGraph_KeepingExistingEdges()
        {
            var graph = new Graph<string>();
            graph.AddEdge("a", "b", "mine");
            var other = new Graph<string>();
            other.AddEdge("a", "b", "theirs");
            other.AddEdge("b", "c", "new");

            Assert.Equal(1, graph.Merge(other));
            Assert.Equal("mine", graph.FindEdge("a", "b").Tag);
            Assert.Equal("new", graph.FindEdge("b", "c").Tag);
        }
    }
}
