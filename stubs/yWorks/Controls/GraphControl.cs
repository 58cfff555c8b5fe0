// Stand-in for the yWorks canvas and graph controls (yWorks library not served): a WPF control that draws the
// graph's nodes, edges and labels at the current zoom, and asks the viewer input mode for node tool tips.
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using yWorks.Controls.Input;
using yWorks.Geometry;
using yWorks.Graph;
using yWorks.Graph.Styles;

namespace yWorks.Controls
{
    public class CanvasControl : Control
    {
        private double _zoom = 1;

        public double MinimumZoom { get; set; } = 0.05;
        public double MaximumZoom { get; set; } = 10;
        public RectD ContentRect { get; set; }

        public double Zoom
        {
            get => _zoom;
            set { _zoom = Math.Max(MinimumZoom, Math.Min(MaximumZoom, value)); InvalidateVisual(); }
        }

        internal virtual void Draw(DrawingContext context)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.PushTransform(new ScaleTransform(Zoom, Zoom));
            drawingContext.PushTransform(new TranslateTransform(-ContentRect.X, -ContentRect.Y));
            Draw(drawingContext);
            drawingContext.Pop();
            drawingContext.Pop();
        }
    }

    public class GraphControl : CanvasControl
    {
        private IGraph _graph = new DefaultGraph();

        public IGraph Graph
        {
            get => _graph;
            set { _graph = value; InvalidateVisual(); }
        }

        public IInputMode InputMode { get; set; }

        public void MorphLayout(Layout.ILayoutAlgorithm layout, TimeSpan duration, Layout.LayoutData layoutData)
        {
            Graph.ApplyLayout(layout, layoutData);
            FitGraphBounds();
        }

        /// <summary>Makes the content rectangle hold every node and zooms so that it fits the control.</summary>
        public void FitGraphBounds()
        {
            var bounds = Graph.Nodes.Select(n => new RectD(n.Layout.X, n.Layout.Y, n.Layout.Width, n.Layout.Height)).ToList();
            ContentRect = bounds.Count == 0 ? new RectD() : bounds.Aggregate(RectD.Add);
            if (ActualWidth > 0 && ActualHeight > 0 && ContentRect.Width > 0 && ContentRect.Height > 0)
            {
                Zoom = Math.Min(1, Math.Min(ActualWidth / ContentRect.Width, ActualHeight / ContentRect.Height));
            }

            InvalidateVisual();
        }

        internal override void Draw(DrawingContext context)
        {
            foreach (var edge in Graph.Edges)
            {
                var style = edge.Style as PolylineEdgeStyle;
                var from = RectangleExtensions.GetCenter(edge.SourceNode.Layout);
                var to = RectangleExtensions.GetCenter(edge.TargetNode.Layout);
                context.DrawLine(style?.Pen ?? new Pen(Brushes.Black, 1), new Point(from.X, from.Y), new Point(to.X, to.Y));
                DrawLabels(context, edge.Labels, new Point((from.X + to.X) / 2, (from.Y + to.Y) / 2));
            }

            foreach (var node in Graph.Nodes)
            {
                var style = node.Style as ShapeNodeStyle;
                context.DrawRectangle(style?.Brush, style?.Pen, new Rect(node.Layout.X, node.Layout.Y, node.Layout.Width, node.Layout.Height));
                var center = RectangleExtensions.GetCenter(node.Layout);
                DrawLabels(context, node.Labels, new Point(center.X, center.Y));
            }
        }

        private static void DrawLabels(DrawingContext context, System.Collections.Generic.IEnumerable<ILabel> labels, Point center)
        {
            foreach (var label in labels)
            {
                var style = label.Style as DefaultLabelStyle;
                var box = new Rect(center.X - label.PreferredSize.Width / 2, center.Y - label.PreferredSize.Height / 2, label.PreferredSize.Width, label.PreferredSize.Height);
                if (style?.BackgroundBrush != null)
                {
                    context.DrawRectangle(style.BackgroundBrush, null, box);
                }

                var text = new FormattedText(label.Text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 12, style?.TextBrush ?? Brushes.Black, 1.0);
                context.DrawText(text, new Point(center.X - text.Width / 2, center.Y - text.Height / 2));
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (InputMode is not GraphViewerInputMode viewer || (viewer.ToolTipItems & GraphItemTypes.Node) == 0)
            {
                return;
            }

            var at = e.GetPosition(this);
            double x = at.X / Zoom + ContentRect.X, y = at.Y / Zoom + ContentRect.Y;
            var node = Graph.Nodes.LastOrDefault(n => x >= n.Layout.X && x <= n.Layout.X + n.Layout.Width && y >= n.Layout.Y && y <= n.Layout.Y + n.Layout.Height);
            ToolTip = node == null ? null : viewer.QueryToolTip(node);
        }
    }
}
