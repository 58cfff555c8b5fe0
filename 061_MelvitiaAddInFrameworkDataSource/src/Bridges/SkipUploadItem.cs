namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct SkipUploadItem
    {
        private Item _sourceItem;
        private Item _destinationItem;

        public SkipUploadItem(Item sourceItem, Item destinationItem)
        {
            _sourceItem = sourceItem;
            _destinationItem = destinationItem;
        }

        public Item SourceItem
        {
            get
            {
                return _sourceItem;
            }
            set
            {
                _sourceItem = value;
            }
        }

        public Item DestinationItem
        {
            get
            {
                return _destinationItem;
            }
            set
            {
                _destinationItem = value;
            }
        }
    }
}
