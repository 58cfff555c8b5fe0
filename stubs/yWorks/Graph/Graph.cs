// Stand-in for the yWorks graph model (yWorks library not served): nodes, edges and labels kept in lists,
// with the layout calls the reference explorer makes.
using System;
using System.Collections.Generic;
using yWorks.Geometry;
using yWorks.Graph.Styles;

namespace yWorks.Graph
{
    [Flags]
    public enum GraphItemTypes
    {
        None = 0,
        Node = 1,
        Edge = 2,
        Label = 4,
        Port = 8
    }

    public interface IModelItem
    {
        object Tag { get; set; }
    }

    public interface ILabel : IModelItem
    {
        string Text { get; }
        ILabelStyle Style { get; }
        SizeD PreferredSize { get; }
    }

    public interface INode : IModelItem
    {
        IRectangle Layout { get; }
        INodeStyle Style { get; }
        IEnumerable<ILabel> Labels { get; }
    }

    public interface IEdge : IModelItem
    {
        INode SourceNode { get; }
        INode TargetNode { get; }
        IEdgeStyle Style { get; }
        IEnumerable<ILabel> Labels { get; }
    }

    public interface IGraph
    {
        IEnumerable<INode> Nodes { get; }
        IEnumerable<IEdge> Edges { get; }

        INode CreateNode(RectD layout, INodeStyle style, object tag);
        IEdge CreateEdge(INode source, INode target, IEdgeStyle style, object tag);
        ILabel AddLabel(IModelItem owner, string text, ILabelStyle style, SizeD preferredSize, object tag);
        void SetNodeLayout(INode node, RectD layout);
        void SetLabelPreferredSize(ILabel label, SizeD size);

        /// <summary>Lets the layout place the nodes.</summary>
        void ApplyLayout(Layout.ILayoutAlgorithm layout, Layout.LayoutData layoutData);
    }

    public class DefaultGraph : IGraph
    {
        private readonly List<Node> _nodes = new List<Node>();
        private readonly List<Edge> _edges = new List<Edge>();

        public IEnumerable<INode> Nodes => _nodes;
        public IEnumerable<IEdge> Edges => _edges;

        public INode CreateNode(RectD layout, INodeStyle style, object tag)
        {
            var node = new Node { Layout = layout, Style = style ?? new ShapeNodeStyle(), Tag = tag };
            _nodes.Add(node);
            return node;
        }

        public IEdge CreateEdge(INode source, INode target, IEdgeStyle style, object tag)
        {
            var edge = new Edge { SourceNode = source, TargetNode = target, Style = style ?? new PolylineEdgeStyle(), Tag = tag };
            _edges.Add(edge);
            return edge;
        }

        public ILabel AddLabel(IModelItem owner, string text, ILabelStyle style, SizeD preferredSize, object tag)
        {
            var label = new Label { Text = text, Style = style ?? new DefaultLabelStyle(), PreferredSize = preferredSize, Tag = tag };
            (owner is Node node ? node.LabelList : ((Edge)owner).LabelList).Add(label);
            return label;
        }

        public void SetNodeLayout(INode node, RectD layout) => ((Node)node).Layout = layout;

        public void SetLabelPreferredSize(ILabel label, SizeD size) => ((Label)label).PreferredSize = size;

        public void ApplyLayout(Layout.ILayoutAlgorithm layout, Layout.LayoutData layoutData) => layout.ApplyLayout(this, layoutData);

        private sealed class Node : INode
        {
            public readonly List<ILabel> LabelList = new List<ILabel>();
            public object Tag { get; set; }
            public IRectangle Layout { get; set; }
            public INodeStyle Style { get; set; }
            public IEnumerable<ILabel> Labels => LabelList;
        }

        private sealed class Edge : IEdge
        {
            public readonly List<ILabel> LabelList = new List<ILabel>();
            public object Tag { get; set; }
            public INode SourceNode { get; set; }
            public INode TargetNode { get; set; }
            public IEdgeStyle Style { get; set; }
            public IEnumerable<ILabel> Labels => LabelList;
        }

        private sealed class Label : ILabel
        {
            public object Tag { get; set; }
            public string Text { get; set; }
            public ILabelStyle Style { get; set; }
            public SizeD PreferredSize { get; set; }
        }
    }
}
