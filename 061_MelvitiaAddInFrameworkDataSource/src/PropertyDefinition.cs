namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct PropertyDefinition
    {
        private string _id;
        private string _formatString;
        private DataType _valueDataType;
        private DataType _displayDataType;
        private bool _isVisible;
        private DerivedPropertyId[] _derivedPropertyIds;

        public PropertyDefinition(string id, string formatString, DataType valueDataType, DataType displayDataType, bool isVisible)
        {
            _id = id;
            _formatString = formatString;
            _valueDataType = valueDataType;
            _displayDataType = displayDataType;
            _isVisible = isVisible;
        }

        public PropertyDefinition(string id, string formatString, DataType valueDataType, DataType displayDataType, bool isVisible, DerivedPropertyId[] derivedPropertyIds)
            : this(id, formatString, valueDataType, displayDataType, isVisible)
        {
            _derivedPropertyIds = derivedPropertyIds;
        }

        public DerivedPropertyId[] DerivedPropertyIds
        {
            get
            {
                return _derivedPropertyIds;
            }
            set
            {
                _derivedPropertyIds = value;
            }
        }

        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public string FormatString
        {
            get
            {
                return _formatString;
            }
            set
            {
                _formatString = value;
            }
        }

        public DataType ValueDataType
        {
            get
            {
                return _valueDataType;
            }
            set
            {
                _valueDataType = value;
            }
        }

        public DataType DisplayDataType
        {
            get
            {
                return _displayDataType;
            }
            set
            {
                _displayDataType = value;
            }
        }

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
            }
        }
    }
}
