// Stand-in for the yWorks layout algorithms (yWorks library not served): simple placements of the nodes,
// in layers (hierarchic), on a grid (orthogonal) or on a circle (organic, circular); edges stay straight.
using System;
using System.Collections.Generic;
using System.Linq;
using yWorks.Geometry;
using yWorks.Graph;

namespace yWorks.Layout
{
    public interface ILayoutAlgorithm
    {
        void ApplyLayout(IGraph graph, LayoutData layoutData);
    }

    public class LayoutData
    {
    }

    public abstract class LayoutBase : ILayoutAlgorithm
    {
        public bool ConsiderNodeLabels { get; set; }
        public bool IntegratedEdgeLabeling { get; set; }

        public void ApplyLayout(IGraph graph, LayoutData layoutData)
        {
            var nodes = graph.Nodes.ToList();
            var cell = new SizeD(nodes.Select(n => n.Layout.Width).DefaultIfEmpty(0).Max(), nodes.Select(n => n.Layout.Height).DefaultIfEmpty(0).Max());
            var centers = Place(graph, nodes, cell);
            for (var i = 0; i < nodes.Count; i++)
            {
                graph.SetNodeLayout(nodes[i], RectD.FromCenter(centers[i], new SizeD(nodes[i].Layout.Width, nodes[i].Layout.Height)));
            }
        }

        /// <summary>The centre of each node; <paramref name="cell"/> holds the largest node size.</summary>
        protected abstract IList<PointD> Place(IGraph graph, IList<INode> nodes, SizeD cell);

        protected static IList<PointD> OnCircle(IList<INode> nodes, SizeD cell)
        {
            var radius = Math.Max(cell.Width, cell.Height) * nodes.Count / Math.PI;
            return nodes.Select((n, i) => 2 * Math.PI * i / nodes.Count).Select(a => new PointD(radius * Math.Cos(a), radius * Math.Sin(a))).ToList();
        }
    }
}

namespace yWorks.Layout.Hierarchic
{
    public class EdgeLayoutDescriptor
    {
        public double MinimumLength { get; set; }
    }

    public class HierarchicLayoutData : LayoutData
    {
    }

    public class HierarchicLayout : LayoutBase
    {
        public double NodeToNodeDistance { get; set; } = 30;
        public bool BackLoopRouting { get; set; }
        public EdgeLayoutDescriptor EdgeLayoutDescriptor { get; } = new EdgeLayoutDescriptor { MinimumLength = 20 };

        protected override IList<PointD> Place(IGraph graph, IList<INode> nodes, SizeD cell)
        {
            var layers = Layers(graph, nodes);
            var used = new Dictionary<int, int>();
            return nodes.Select(n =>
            {
                used.TryGetValue(layers[n], out var position);
                used[layers[n]] = position + 1;
                return new PointD(position * (cell.Width + NodeToNodeDistance), layers[n] * (cell.Height + EdgeLayoutDescriptor.MinimumLength));
            }).ToList();
        }

        /// <summary>Each node's layer: one below the deepest of its parents, nodes on a cycle keep their first layer.</summary>
        private static Dictionary<INode, int> Layers(IGraph graph, IList<INode> nodes)
        {
            var layers = nodes.ToDictionary(n => n, n => 0);
            var targets = new HashSet<INode>(graph.Edges.Select(e => e.TargetNode));
            var queue = new Queue<INode>(nodes.Where(n => !targets.Contains(n)));
            var seen = new HashSet<INode>(queue);
            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                foreach (var child in graph.Edges.Where(e => e.SourceNode == node).Select(e => e.TargetNode).Where(seen.Add))
                {
                    layers[child] = layers[node] + 1;
                    queue.Enqueue(child);
                }
            }

            return layers;
        }
    }
}

namespace yWorks.Layout.Orthogonal
{
    public class OrthogonalLayout : LayoutBase
    {
        protected override IList<PointD> Place(IGraph graph, IList<INode> nodes, SizeD cell)
        {
            var columns = (int)Math.Ceiling(Math.Sqrt(nodes.Count));
            return nodes.Select((n, i) => new PointD(i % columns * cell.Width * 1.5, i / columns * cell.Height * 2)).ToList();
        }
    }
}

namespace yWorks.Layout.Organic
{
    public class OrganicLayout : LayoutBase
    {
        protected override IList<PointD> Place(IGraph graph, IList<INode> nodes, SizeD cell) => OnCircle(nodes, cell);
    }
}

namespace yWorks.Layout.Circular
{
    public class CircularLayout : LayoutBase
    {
        protected override IList<PointD> Place(IGraph graph, IList<INode> nodes, SizeD cell) => OnCircle(nodes, cell);
    }
}
