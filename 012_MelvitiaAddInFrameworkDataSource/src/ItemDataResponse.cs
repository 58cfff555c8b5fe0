namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct ItemDataResponse
    {
        private DataFormatStatus _dataFormat;
        private Item _item;

        public ItemDataResponse(DataFormatStatus dataFormat, Item item)
        {
            _dataFormat = dataFormat;
            _item = item;
        }

        public Item Item
        {
            get
            {
                return _item;
            }
            set
            {
                _item = value;
            }
        }

        public DataFormatStatus DataFormat
        {
            get
            {
                return _dataFormat;
            }
            set
            {
                _dataFormat = value;
            }
        }
    }
}
