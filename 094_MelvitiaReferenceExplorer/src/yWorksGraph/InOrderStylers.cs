/*
 * Builds the graph's visual outputs for each node or edge (shapes, edge styles, label styles,
 * label texts and tooltip panels) from ordered lists of providers. Each provider method takes the
 * item plus a callback for the current output, so it can return that value unchanged or replace
 * it. InOrderStyler wraps each provider in an OutputProvider and hands them, with a default value,
 * to OutputFromProvidersInOrder. The typed stylers only choose which provider method to call and
 * which default to pass. ReferenceGraphStyler creates four provider instances, shares them across
 * nine stylers and exposes one method per styler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvitia.Common.Contracts.Interfaces;
using yWorks.Graph.Styles;

namespace Melvitia.ReferenceExplorer.yWorksGraph
{
    /// <summary>
    /// Holds one InOrderStyler and exposes it only through the protected GetOutput, so each derived
    /// styler publishes just its own typed method over the same lookup.
    /// </summary>
    internal abstract class InOrderStylerBase<TItem, TOutput, TProviderType>
    {
        /// <summary>
        /// funcGetOutputFunc picks, for one provider, the method that maps an item and a
        /// current-output callback to an output. Derived classes pass a lambda such as p =&gt;
        /// p.GetNodeStyle, which binds that method to provider p. defaultOutput is one instance,
        /// built when the derived constructor runs, not one per item.
        /// </summary>
        protected InOrderStylerBase(IEnumerable<TProviderType> providers, Func<TProviderType, Func<TItem, Func<TOutput>, TOutput>> funcGetOutputFunc, TOutput defaultOutput)
        {
            _inOrderStyler = new InOrderStyler<TItem, TOutput, TProviderType>(providers, funcGetOutputFunc, defaultOutput);
        }

        protected TOutput GetOutput(TItem item) => _inOrderStyler.GetOutput(item);

        private readonly InOrderStyler<TItem, TOutput, TProviderType> _inOrderStyler;
    }

    internal sealed class InOrderStyler<TItem, TOutput, TProviderType>
    {
        public InOrderStyler(IEnumerable<TProviderType> providers, Func<TProviderType, Func<TItem, Func<TOutput>, TOutput>> funcGetOutputFunc, TOutput defaultOutput)
        {
            // Select is deferred and keeps the order of providers, which is the order the Create*
            // methods list them in. funcGetOutputFunc runs for a provider only when this sequence
            // is enumerated, and runs again on each enumeration.
            var providersAsProvider = providers.Select(p => new OutputProvider<TItem, TOutput>(funcGetOutputFunc(p)));
            _outputProvidersInOrder = new OutputFromProvidersInOrder<TItem, TOutput>(providersAsProvider, defaultOutput);
        }

        public TOutput GetOutput(TItem item) => _outputProvidersInOrder.GetOutput(item);

        private readonly OutputFromProvidersInOrder<TItem, TOutput> _outputProvidersInOrder;
    }

    internal sealed class GraphNodeStyler : InOrderStylerBase<ILocalFileVertex, ShapeNodeStyle, IGraphNodeStyleProvider>, IGraphNodeStyler
    {
        /// <summary>
        /// The default is a single new ShapeNodeStyle, created once per styler.
        /// </summary>
        public GraphNodeStyler(IEnumerable<IGraphNodeStyleProvider> providers) : base(providers, p => p.GetNodeStyle, new ShapeNodeStyle()) { }

        public ShapeNodeStyle GetNodeStyle(ILocalFileVertex vertex) => GetOutput(vertex);
    }

    internal sealed class GraphNodeLabelStyler : InOrderStylerBase<ILocalFileVertex, DefaultLabelStyle, IGraphNodeLabelStyleProvider>, IGraphNodeLabelStyler
    {
        public GraphNodeLabelStyler(IEnumerable<IGraphNodeLabelStyleProvider> providers) : base(providers, p => p.GetNodeLabelStyle, new DefaultLabelStyle()) { }

        public DefaultLabelStyle GetNodeLabelStyle(ILocalFileVertex vertex) => GetOutput(vertex);
    }

    internal sealed class GraphNodeTooltipStackPanelStyler : InOrderStylerBase<ILocalFileVertex, System.Windows.Controls.StackPanel, IGraphNodeTooltipStackPanelProvider>, IGraphNodeTooltipStackPanelStyler
    {
        public GraphNodeTooltipStackPanelStyler(IEnumerable<IGraphNodeTooltipStackPanelProvider> providers) : base(providers, p => p.GetTooltipStackPanel, new System.Windows.Controls.StackPanel()) { }

        public System.Windows.Controls.StackPanel GetTooltipStackPanel(ILocalFileVertex vertex) => GetOutput(vertex);
    }

    internal sealed class GraphEdgeTooltipStackPanelStyler : InOrderStylerBase<ILocalFileEdge, System.Windows.Controls.StackPanel, IGraphEdgeTooltipStackPanelProvider>, IGraphEdgeTooltipStackPanelStyler
    {
        /// <summary>
        /// Unlike the other stylers, this one passes null as defaultOutput instead of a new
        /// instance. The node tooltip providers guard against a null panel with ?? new
        /// StackPanel().
        /// </summary>
        public GraphEdgeTooltipStackPanelStyler(IEnumerable<IGraphEdgeTooltipStackPanelProvider> providers) : base(providers, p => p.GetTooltipStackPanel, null) { }

        public System.Windows.Controls.StackPanel GetTooltipStackPanel(ILocalFileEdge edge) => GetOutput(edge);
    }

    internal sealed class GraphEdgeStyler : InOrderStylerBase<ILocalFileEdge, PolylineEdgeStyle, IGraphNodeEdgeStyleProvider>, IGraphEdgeStyler
    {
        public GraphEdgeStyler(IEnumerable<IGraphNodeEdgeStyleProvider> providers) : base(providers, p => p.GetEdgeStyle, new PolylineEdgeStyle()) { }

        public PolylineEdgeStyle GetEdgeStyle(ILocalFileEdge edge) => GetOutput(edge);
    }

    internal sealed class GraphEdgeLabeler : InOrderStylerBase<ILocalFileEdge, string, IGraphEdgeLabelProvider>, IGraphEdgeLabeler
    {
        /// <summary>
        /// Both labelers default to an empty string rather than null.
        /// </summary>
        public GraphEdgeLabeler(IEnumerable<IGraphEdgeLabelProvider> providers) : base(providers, p => p.GetLabel, "") { }

        public string GetLabel(ILocalFileEdge edge) => GetOutput(edge);
    }

    internal sealed class GraphNodeLabeler : InOrderStylerBase<ILocalFileVertex, string, IGraphNodeLabelProvider>, IGraphNodeLabeler
    {
        public GraphNodeLabeler(IEnumerable<IGraphNodeLabelProvider> providers) : base(providers, p => p.GetLabel, "") { }

        public string GetLabel(ILocalFileVertex vertex) => GetOutput(vertex);
    }

    internal sealed class GraphEdgeLabelStyler : InOrderStylerBase<ILocalFileEdge, ILabelStyle, IGraphEdgeLabelStyleProvider>, IGraphEdgeLabelStyler
    {
        /// <summary>
        /// Declared output is ILabelStyle, so providers may return any label style, not only
        /// DefaultLabelStyle; the default is still a new DefaultLabelStyle.
        /// </summary>
        public GraphEdgeLabelStyler(IEnumerable<IGraphEdgeLabelStyleProvider> providers) : base(providers, p => p.GetEdgeLabelStyle, new DefaultLabelStyle()) { }

        public ILabelStyle GetEdgeLabelStyle(ILocalFileEdge edge) => GetOutput(edge);
    }

    /// <summary>
    /// Answers every styling question for the reference graph by forwarding to a dedicated styler.
    /// Circular-reference edges have their own style and tooltip stylers, separate from ordinary
    /// edges, and the caller picks which method to call.
    /// </summary>
    internal sealed class ReferenceGraphStyler : IReferenceGraphStyler
    {
        public ReferenceGraphStyler()
        {
            // The provider fields are set by their initializers before this body runs, so every
            // Create* call sees non-null providers. No styler depends on another, so the order of
            // these calls does not matter.
            _nodeGraphStyler = CreateNodeStyler();
            _nodeLabelGraphStyler = CreateLabelStyler();
            _nodeTooltipStyler = CreateNodeToolTipStyler();
            _edgeTooltipStyler = CreateEdgeToolTipStyler();
            _edgeStyler = CreateEdgeStyler();
            _circularReferenceEdgeStyler = CreateCircularReferenceEdgeStyler();
            _edgeLabeler = CreateEdgeLabeler();
            _nodeLabeler = CreateNodeLabeler();
            _edgeLabelStyler = CreateEdgeLabelStyler();
        }

        public ILabelStyle GetNodeLabelStyle(ILocalFileVertex vertex) => _nodeLabelGraphStyler.GetNodeLabelStyle(vertex);

        public INodeStyle GetNodeStyle(ILocalFileVertex vertex) => _nodeGraphStyler.GetNodeStyle(vertex);

        public System.Windows.Controls.StackPanel GetToolTipStackPanel(ILocalFileVertex vertex) => _nodeTooltipStyler.GetTooltipStackPanel(vertex);

        /// <summary>
        /// Goes to the edge tooltip styler, whose only provider is the circular-reference one, so
        /// every edge passed here gets the circular-reference tooltip.
        /// </summary>
        public System.Windows.Controls.StackPanel GetCircularEdgeToolTipStackPanel(ILocalFileEdge edge) => _edgeTooltipStyler.GetTooltipStackPanel(edge);

        public IEdgeStyle GetEdgeStyle(ILocalFileEdge edge) => _edgeStyler.GetEdgeStyle(edge);

        /// <summary>
        /// Separate from _edgeStyler: its only provider ignores the callback, so every edge passed
        /// here gets the dashed circular style.
        /// </summary>
        public IEdgeStyle GetCircularEdgeStyle(ILocalFileEdge edge) => _circularReferenceEdgeStyler.GetEdgeStyle(edge);

        public string GetEdgeLabel(ILocalFileEdge edge) => _edgeLabeler.GetLabel(edge);

        public string GetNodeLabel(ILocalFileVertex vertex) => _nodeLabeler.GetLabel(vertex);

        public ILabelStyle GetEdgeLabelStyle(ILocalFileEdge edge) => _edgeLabelStyler.GetEdgeLabelStyle(edge);

        private IGraphNodeStyler CreateNodeStyler()
        {
            // The missing-file provider is listed before the default provider; this array order is
            // the order handed to the styler.
            return new GraphNodeStyler(new IGraphNodeStyleProvider[]
            {
                _missingNodeStyleProvider,
                _defaultStyleProvider
            });
        }
        private IGraphNodeLabelStyler CreateLabelStyler()
        {
            // The missing-file provider alone; it passes the callback's value through for files
            // that exist.
            return new GraphNodeLabelStyler(new IGraphNodeLabelStyleProvider[]
            {
                _missingNodeStyleProvider,
            });
        }

        private IGraphNodeTooltipStackPanelStyler CreateNodeToolTipStyler()
        {
            // Same order as the node styler: the missing-file provider first, then the default
            // provider.
            return new GraphNodeTooltipStackPanelStyler(new IGraphNodeTooltipStackPanelProvider[]
            {
                _missingNodeStyleProvider,
                _defaultStyleProvider,
            });
        }

        private IGraphEdgeTooltipStackPanelStyler CreateEdgeToolTipStyler()
        {
            return new GraphEdgeTooltipStackPanelStyler(new IGraphEdgeTooltipStackPanelProvider[]
           {
                _circularReferenceStyleProvider
           });
        }

        private IGraphEdgeStyler CreateEdgeStyler()
        {
            // The default provider alone; it ignores the callback and always returns a new style
            // with an arrow.
            return new GraphEdgeStyler(new IGraphNodeEdgeStyleProvider[]
            {
                _defaultStyleProvider
            });
        }

        private IGraphEdgeStyler CreateCircularReferenceEdgeStyler()
        {
            return new GraphEdgeStyler(new IGraphNodeEdgeStyleProvider[]
            {
                _circularReferenceStyleProvider
            });
        }

        private IGraphEdgeLabeler CreateEdgeLabeler()
        {
            // The AutoCAD provider alone: known edge types get letter codes, and other edges fall
            // through to the callback.
            return new GraphEdgeLabeler(new IGraphEdgeLabelProvider[]
            {
                _acadEdgeTypeStyleProvider
            });
        }

        private IGraphNodeLabeler CreateNodeLabeler()
        {
            // The default provider alone, which returns vertex.Name and ignores the callback.
            return new GraphNodeLabeler(new IGraphNodeLabelProvider[]
            {
                _defaultStyleProvider
            });
        }

        private IGraphEdgeLabelStyler CreateEdgeLabelStyler()
        {
            return new GraphEdgeLabelStyler(new IGraphEdgeLabelStyleProvider[]
            {
                _acadEdgeTypeStyleProvider
            });
        }

        private readonly IGraphNodeStyler _nodeGraphStyler;
        private readonly IGraphNodeLabelStyler _nodeLabelGraphStyler;
        private readonly IGraphNodeTooltipStackPanelStyler _nodeTooltipStyler;
        private readonly IGraphEdgeTooltipStackPanelStyler _edgeTooltipStyler;
        private readonly IGraphEdgeStyler _edgeStyler;
        private readonly IGraphEdgeStyler _circularReferenceEdgeStyler;
        private readonly IGraphEdgeLabeler _edgeLabeler;
        private readonly IGraphNodeLabeler _nodeLabeler;
        private readonly IGraphEdgeLabelStyler _edgeLabelStyler;

        /// <summary>
        /// Shared provider instances: the default provider feeds four stylers, the missing-file
        /// provider three, and the circular and AutoCAD providers two each.
        /// </summary>
        private readonly StyleProviders.DefaultGraphStyleProvider _defaultStyleProvider = new();
        private readonly StyleProviders.MissingReferenceNodeStyleProvider _missingNodeStyleProvider = new();
        private readonly StyleProviders.CircularReferenceEdgeStyleProvider _circularReferenceStyleProvider = new();
        private readonly StyleProviders.AcadEdgeTypeStyleProvider _acadEdgeTypeStyleProvider = new();
    }
}
