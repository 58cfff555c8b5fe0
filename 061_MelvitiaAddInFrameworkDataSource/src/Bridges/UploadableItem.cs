namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct UploadableItem
    {
        private Item _sourceItem;
        private string _destinationRelativePath;
        private Item _destinationItem;

        public UploadableItem(Item sourceItem, string destinationRelativePath, Item destinationItem)
        {
            _sourceItem = sourceItem;
            _destinationRelativePath = destinationRelativePath;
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

        public string DestinationRelativePath
        {
            get
            {
                return _destinationRelativePath;
            }
            set
            {
                _destinationRelativePath = value;
            }
        }
    }
}
