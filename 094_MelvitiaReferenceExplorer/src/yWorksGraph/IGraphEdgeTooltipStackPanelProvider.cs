/*
 * Defines how to get an edge's tooltip panel. The implementation is given the edge and a callback
 * that returns the panel currently in effect.
 */
namespace Melvitia.ReferenceExplorer.yWorksGraph
{
    using System;
    using System.Windows.Controls;
    using Common.Contracts.Interfaces;

    internal interface IGraphEdgeTooltipStackPanelProvider
    {
        StackPanel GetTooltipStackPanel(ILocalFileEdge edge,
                                        Func<StackPanel> getCurrentTooltipStackPanel);
    }
}
