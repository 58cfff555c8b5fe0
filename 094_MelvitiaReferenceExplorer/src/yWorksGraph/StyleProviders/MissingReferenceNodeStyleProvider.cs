/*
 * Marks vertices whose file is missing with a red dashed outline, red label text and an extra red
 * line in the tooltip. Each method checks IsFileMissing, and for other vertices returns what the
 * callback gives. As a result it only changes the output for missing files and leaves every other
 * vertex as the other providers made it.
 */
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.ReferenceExplorer.Properties;
using System;
using System.Windows.Controls;
using System.Windows.Media;
using yWorks.Graph.Styles;

namespace Melvitia.ReferenceExplorer.yWorksGraph.StyleProviders
{
    internal sealed class MissingReferenceNodeStyleProvider : IGraphNodeStyleProvider, IGraphNodeLabelStyleProvider, IGraphNodeTooltipStackPanelProvider
    {
        public ShapeNodeStyle GetNodeStyle(ILocalFileVertex vertex, Func<ShapeNodeStyle> getCurrentNodeStyle)
        {
            if (!ShouldApply(vertex))
            {
                return getCurrentNodeStyle();
            }

            return GetMissingReferenceNodeStyle();
        }

        public DefaultLabelStyle GetNodeLabelStyle(ILocalFileVertex vertex, Func<DefaultLabelStyle> getCurrentLabelStyle)
        {
            if (!ShouldApply(vertex))
            {
                return getCurrentLabelStyle();
            }

            return GetMissingReferenceLabelStyle();
        }

        public StackPanel GetTooltipStackPanel(ILocalFileVertex vertex, Func<StackPanel> getCurrentTooltipStackPanel)
        {
            // The callback runs before the check, so it is invoked for every vertex, even when
            // this provider changes nothing.
            var stackPanel = getCurrentTooltipStackPanel();
            if (!ShouldApply(vertex))
            {
                return stackPanel;
            }

            return GetMissingReferenceStackPanel(stackPanel);
        }

        private static bool ShouldApply(ILocalFileVertex vertex) => vertex.IsFileMissing;

        /// <summary>
        /// Only the pen is set, so the fill is ShapeNodeStyle's default, not a fill chosen by
        /// another provider.
        /// </summary>
        private ShapeNodeStyle GetMissingReferenceNodeStyle()
        {
            var pen = new Pen(Brushes.Red, 1d)
            {
                DashStyle = new DashStyle(new[] { 5d, 5d }, 0)
            };

            return new ShapeNodeStyle
            {
                Pen = pen,
            };
        }

        private DefaultLabelStyle GetMissingReferenceLabelStyle()
        {
            // Only the text brush is set; alignment and background keep the DefaultLabelStyle
            // defaults.
            return new DefaultLabelStyle
            {
                TextBrush = Brushes.Red,
            };
        }

        private StackPanel GetMissingReferenceStackPanel(StackPanel stackPanel)
        {
            // Appends to the existing panel instead of clearing it, so a path label already there
            // stays above the missing-file line. A null panel is replaced by a new one.
            stackPanel = stackPanel ?? new StackPanel();
            var label = new Label { Content = Resources.ReferenceExplorerGraphViewMissingFile, Foreground = Brushes.Red };

            stackPanel.Children.Add(label);

            return stackPanel;
        }
    }
}
