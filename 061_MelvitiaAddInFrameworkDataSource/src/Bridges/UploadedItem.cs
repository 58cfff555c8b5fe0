namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct UploadedItem
    {
        private Item _sourceItem;
        private Item _destinationItem;
        private KeyValuePair[] _properties;
        private FilePath _filePath;

        public UploadedItem(Item sourceItem, Item destinationItem, KeyValuePair[] properties, FilePath filePath)
        {
            _sourceItem = sourceItem;
            _destinationItem = destinationItem;
            _properties = properties;
            _filePath = filePath;
        }

        public Item SourceItem
        {
            get
            {
                return _sourceItem;
            }
        }

        public Item DestinationItem
        {
            get
            {
                return _destinationItem;
            }
        }

        public KeyValuePair[] Properties
        {
            get
            {
                return _properties;
            }
        }

        public FilePath FilePath
        {
            get
            {
                return _filePath;
            }
        }
    }
}
