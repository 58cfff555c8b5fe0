namespace Melvitia.ReferenceExplorer.yWorksGraph
{
    using Common.Contracts.Interfaces;
    using System.Windows.Controls;

    internal interface IGraphNodeTooltipStackPanelStyler
    {
        /// <summary>
        /// Builds the tooltip content shown for the given vertex.
        /// </summary>
        StackPanel GetTooltipStackPanel(ILocalFileVertex vertex);
    }
}
