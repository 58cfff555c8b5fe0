/*
 * Supplies a fixed dashed black edge style and a one-label tooltip for edges the caller treats as
 * circular references. Neither method reads the edge or its callback, so any output computed
 * before is replaced.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using yWorks.Graph.Styles;
using Arrow = yWorks.Graph.Styles.Arrow;
using ArrowType = yWorks.Graph.Styles.ArrowType;
using Color = System.Windows.Media.Color;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.ReferenceExplorer.Properties;

namespace Melvitia.ReferenceExplorer.yWorksGraph.StyleProviders
{
    internal sealed class CircularReferenceEdgeStyleProvider : IGraphNodeEdgeStyleProvider, IGraphEdgeTooltipStackPanelProvider
    {
        public PolylineEdgeStyle GetEdgeStyle(ILocalFileEdge edge, Func<PolylineEdgeStyle> getCurrentEdgeStyle)
        {
            return GetCircularReferenceEdgeStyle();
        }

        public StackPanel GetTooltipStackPanel(ILocalFileEdge edge, Func<StackPanel> getCurrentTooltipStackPanel)
        {
            // A new panel on each call, so no two edges share one WPF element.
            var stackPanel = new StackPanel();
            var label = new Label { Content = Resources.ReferenceExplorerGraphViewCircularReference, Foreground = Brushes.Black };

            stackPanel.Children.Add(label);

            return stackPanel;
        }

        private static PolylineEdgeStyle GetCircularReferenceEdgeStyle()
        {
            var arrow = new Arrow(Color.FromRgb(0, 0, 0))
            {
                Type = ArrowType.Standard,
            };

            // Dash array 5,5 with offset 0: WPF measures dashes in pen widths, so with this 1-unit
            // pen the dashes and gaps are each 5 units long.
            var pen = new Pen(Brushes.Black, 1d)
            {
                DashStyle = new DashStyle(new[] { 5d, 5d }, 0)
            };

            // Only the pen and the target arrow are set; every other property keeps the
            // PolylineEdgeStyle defaults.
            return new PolylineEdgeStyle
            {
                Pen = pen,
                TargetArrow = arrow
            };
        }
    }
}
