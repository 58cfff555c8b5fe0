using System;
using System.CodeDom.Compiler;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    [Serializable]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct ProviderProperty : IProviderProperty
    {
        private string _name;

        private Guid _id;

        private PropertyDataType _dataType;

        private string _description;

        private bool _isPublic;

        private bool _readOnly;

        private string _defaultValue;

        private string _resultPropertyName;

        private PropertyDataType _resultDataType;

        private bool _resultIsGlobal;

        AddIns.Contracts.PropertyDataType IProviderProperty.DataType => DataType.ConvertPropertyDataTypeToContract();

        AddIns.Contracts.PropertyDataType IProviderProperty.ResultDataType => ResultDataType.ConvertPropertyDataTypeToContract();

        public ProviderProperty(string name, Guid id, PropertyDataType dataType, string description, bool isPublic, bool readOnly, string defaultValue, string resultPropertyName, PropertyDataType resultDataType, bool resultIsGlobal)
        {
            _name = name;
            _id = id;
            _dataType = dataType;
            _description = description;
            _isPublic = isPublic;
            _readOnly = readOnly;
            _defaultValue = defaultValue;
            _resultPropertyName = resultPropertyName;
            _resultDataType = resultDataType;
            _resultIsGlobal = resultIsGlobal;
        }

        public string Name => _name;

        public Guid Id => _id;

        public PropertyDataType DataType => _dataType;

        public string Description => _description;

        public bool IsPublic => _isPublic;

        public bool ReadOnly => _readOnly;

        public string DefaultValue => _defaultValue;

        public string ResultPropertyName => _resultPropertyName;

        public PropertyDataType ResultDataType => _resultDataType;

        public bool ResultIsGlobal => _resultIsGlobal;
    }
}
