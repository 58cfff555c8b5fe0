namespace Melvitia.ReferenceExplorer.yWorksGraph
{
    using System;
    using System.Windows.Controls;
    using Common.Contracts.Interfaces;

    internal interface IGraphNodeTooltipStackPanelProvider
    {
        /// <summary>
        /// The callback yields the current panel, letting an implementation add to or replace it.
        /// </summary>
        StackPanel GetTooltipStackPanel(ILocalFileVertex vertex, Func<StackPanel> getCurrentTooltipStackPanel);
    }
}
