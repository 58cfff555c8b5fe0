// Stand-in for the yWorks graph builder (yWorks library not served): creates a node per data item and an edge
// per data item whose two ids name created nodes, with the styles and labels the creators give.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using yWorks.Geometry;
using yWorks.Graph.Styles;

namespace yWorks.Graph.DataBinding
{
    public class GraphBuilder
    {
        private readonly List<Action<Dictionary<object, INode>>> _nodeSteps = new List<Action<Dictionary<object, INode>>>();
        private readonly List<Action<Dictionary<object, INode>>> _edgeSteps = new List<Action<Dictionary<object, INode>>>();

        public GraphBuilder(IGraph graph) { Graph = graph; }

        public IGraph Graph { get; }

        public NodesSource<T> CreateNodesSource<T>(IEnumerable<T> data, Func<T, object> idProvider)
        {
            var source = new NodesSource<T>();
            _nodeSteps.Add(nodes =>
            {
                foreach (var item in data)
                {
                    var node = Graph.CreateNode(new RectD(0, 0, 30, 30), source.NodeCreator.StyleProvider?.Invoke(item), item);
                    source.NodeCreator.AddLabels(Graph, node, item);
                    nodes[idProvider(item)] = node;
                }
            });
            return source;
        }

        public EdgesSource<T> CreateEdgesSource<T>(IEnumerable<T> data, Func<T, object> sourceIdProvider, Func<T, object> targetIdProvider)
        {
            var source = new EdgesSource<T>();
            _edgeSteps.Add(nodes =>
            {
                foreach (var item in data)
                {
                    if (nodes.TryGetValue(sourceIdProvider(item), out var from) && nodes.TryGetValue(targetIdProvider(item), out var to))
                    {
                        var edge = Graph.CreateEdge(from, to, source.EdgeCreator.StyleProvider?.Invoke(item), item);
                        source.EdgeCreator.AddLabels(Graph, edge, item);
                    }
                }
            });
            return source;
        }

        public IGraph BuildGraph()
        {
            var nodes = new Dictionary<object, INode>();
            _nodeSteps.ForEach(step => step(nodes));
            _edgeSteps.ForEach(step => step(nodes));
            return Graph;
        }
    }

    public class NodesSource<T>
    {
        public NodeCreator<T> NodeCreator { get; } = new NodeCreator<T>();
    }

    public class EdgesSource<T>
    {
        public EdgeCreator<T> EdgeCreator { get; } = new EdgeCreator<T>();
    }

    public abstract class ItemCreator<T>
    {
        private readonly List<LabelCreator<T>> _labels = new List<LabelCreator<T>>();

        public LabelCreator<T> CreateLabelBinding(Func<T, string> textProvider)
        {
            var creator = new LabelCreator<T>(textProvider);
            _labels.Add(creator);
            return creator;
        }

        internal void AddLabels(IGraph graph, IModelItem owner, T item)
        {
            foreach (var creator in _labels)
            {
                var text = creator.TextProvider(item) ?? string.Empty;
                var formatted = new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 12, Brushes.Black, 1.0);
                graph.AddLabel(owner, text, creator.StyleProvider?.Invoke(item), new SizeD(formatted.WidthIncludingTrailingWhitespace, formatted.Height), item);
            }
        }
    }

    public class NodeCreator<T> : ItemCreator<T>
    {
        public Func<T, INodeStyle> StyleProvider { get; set; }
    }

    public class EdgeCreator<T> : ItemCreator<T>
    {
        public Func<T, IEdgeStyle> StyleProvider { get; set; }
    }

    public class LabelCreator<T>
    {
        internal LabelCreator(Func<T, string> textProvider) { TextProvider = textProvider; }

        internal Func<T, string> TextProvider { get; }

        public Func<T, ILabelStyle> StyleProvider { get; set; }
    }
}
