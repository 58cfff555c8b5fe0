namespace Melvitia.ReferenceExplorer.Controls
{
    public sealed partial class ReferenceExplorerGraphControl
    {
        private yWorks.Layout.ILayoutAlgorithm GetOrganicLayout()
        {
            return new yWorks.Layout.Organic.OrganicLayout
            {
                ConsiderNodeLabels = true
            };
        }

        private yWorks.Layout.ILayoutAlgorithm GetCircularLayout()
        {
            return new yWorks.Layout.Circular.CircularLayout
            {
                ConsiderNodeLabels = true
            };
        }
    }
}
