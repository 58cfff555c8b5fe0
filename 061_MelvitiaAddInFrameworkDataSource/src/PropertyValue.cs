namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct PropertyValue
    {
        private string _itemId;
        private string _propertyDefinitionId;
        private object _value;
        private object _displayValue;

        public PropertyValue(string itemId, string propertyDefinitionId, object value, object displayValue)
        {
            _itemId = itemId;
            _propertyDefinitionId = propertyDefinitionId;
            _value = value;
            _displayValue = displayValue;
        }

        public string ItemId
        {
            get
            {
                return _itemId;
            }
            set
            {
                _itemId = value;
            }
        }

        public string PropertyDefinitionId
        {
            get
            {
                return _propertyDefinitionId;
            }
            set
            {
                _propertyDefinitionId = value;
            }
        }

        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        public object DisplayValue
        {
            get
            {
                return _displayValue;
            }
            set
            {
                _displayValue = value;
            }
        }
    }
}
