namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct ReferencedItem
    {
        private Item _item;
        private string _referenceId;
        private bool _hasPathChanged;

        public ReferencedItem(Item item, string referenceId, bool hasPathChanged)
        {
            _item = item;
            _referenceId = referenceId;
            _hasPathChanged = hasPathChanged;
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

        public string ReferenceId
        {
            get
            {
                return _referenceId;
            }
            set
            {
                _referenceId = value;
            }
        }

        public bool HasPathChanged
        {
            get
            {
                return _hasPathChanged;
            }
            set
            {
                _hasPathChanged = value;
            }
        }
    }
}
