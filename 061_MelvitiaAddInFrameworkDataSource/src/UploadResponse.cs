namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct UploadResponse
    {
        private Item _newItem;
        private UploadedItemStatus _itemStatus;
        private KeyValuePair[] _versionIdentityProperties;

        public UploadResponse(Item newItem, UploadedItemStatus itemStatus, KeyValuePair[] versionIdentityProperties)
        {
            _newItem = newItem;
            _itemStatus = itemStatus;
            _versionIdentityProperties = versionIdentityProperties;
        }

        public Item NewItem
        {
            get
            {
                return _newItem;
            }
            set
            {
                _newItem = value;
            }
        }

        public UploadedItemStatus ItemStatus
        {
            get
            {
                return _itemStatus;
            }
            set
            {
                _itemStatus = value;
            }
        }

        public KeyValuePair[] VersionIdentityProperties
        {
            get
            {
                return _versionIdentityProperties;
            }
        }
    }
}
