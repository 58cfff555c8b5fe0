/*
 * Defines how to build an edge's tooltip panel from the edge alone, with no callback for the
 * current panel.
 */
namespace Melvitia.ReferenceExplorer.yWorksGraph
{
    using Common.Contracts.Interfaces;
    using System.Windows.Controls;

    internal interface IGraphEdgeTooltipStackPanelStyler
    {
        StackPanel GetTooltipStackPanel(ILocalFileEdge edge);
    }
}
