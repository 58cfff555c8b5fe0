/*
 * Gives the reference graph its base look: the node fill depends on whether the vertex is the
 * selected file, the tooltip shows the file path, edges are plain with an arrow, and the label is
 * the vertex name. Only the tooltip method uses its callback; the others ignore it and build new
 * objects on each call.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using yWorks.Graph.Styles;
using Arrow = yWorks.Graph.Styles.Arrow;
using ArrowType = yWorks.Graph.Styles.ArrowType;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.ReferenceExplorer.yWorksGraph.StyleProviders
{
    internal sealed class DefaultGraphStyleProvider : IGraphNodeStyleProvider, IGraphNodeTooltipStackPanelProvider, IGraphNodeEdgeStyleProvider, IGraphNodeLabelProvider
    {
        public ShapeNodeStyle GetNodeStyle(ILocalFileVertex vertex, Func<ShapeNodeStyle> getCurrentNodeStyle)
        {
            // The selected file gets a fixed hex fill and a black border of thickness 3. Other
            // nodes get a LightYellow fill and keep ShapeNodeStyle's default pen.
            if (vertex.IsSelectedFile)
            {
                return new ShapeNodeStyle
                {
                    Brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#C9EAFC")),
                    Pen = new Pen(Brushes.Black, 3),
                };
            }

            return new ShapeNodeStyle
            {
                Brush = Brushes.LightYellow,
            };
        }

        public StackPanel GetTooltipStackPanel(ILocalFileVertex vertex, Func<StackPanel> getCurrentTooltipStackPanel)
        {
            // Reuses the callback's panel, or makes a new one when it is null. Clear then drops
            // any labels already in it, so the path label ends up as the only child.
            var stackPanel = getCurrentTooltipStackPanel() ?? new StackPanel();
            var label = new Label { Content = vertex.Path.Value };

            stackPanel.Children.Clear();
            stackPanel.Children.Add(label);

            return stackPanel;
        }

        public PolylineEdgeStyle GetEdgeStyle(ILocalFileEdge edge, Func<PolylineEdgeStyle> getCurrentEdgeStyle)
        {
            // Only a standard black target arrow is set; the pen stays at PolylineEdgeStyle's
            // default.
            var arrow = new Arrow(Color.FromRgb(0, 0, 0))
            {
                Type = ArrowType.Standard,
            };

            return new PolylineEdgeStyle
            {
                TargetArrow = arrow
            };
        }

        public string GetLabel(ILocalFileVertex vertex, Func<string> getCurrentLabel)
        {
            // Ignores any earlier label.
            return vertex.Name;
        }
    }
}
