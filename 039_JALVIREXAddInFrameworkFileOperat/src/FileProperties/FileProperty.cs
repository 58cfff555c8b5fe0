using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion;
using JALVIREX.AddIns.Contracts;
using System;
using System.CodeDom.Compiler;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties
{
    /// <summary>
    /// Specifies a file property.
    /// </summary>
    [Serializable]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct FileProperty : IFileProperty
    {
        #region Fields
        private string _propId;
        private string _propSetId;
        private DataTypeEnum _propertyDataType;
        private object _value;
        private string _name;
        private string _displayName;
        private ReadWriteEnum _readWrite;
        private bool _canRemove;
        private bool _canCreateNew;
        private ClassificationEnum _classification;
        private string _globalKey;
        private object _tag;
        private string _providerId;
        private bool _isDefined;
        private Exception _exception;

        #endregion

        #region Constructors & Destructors
        public FileProperty(string propId, string propSetId, DataTypeEnum propertyDataType, object value, string name, string displayName,
            ReadWriteEnum readWrite, bool canRemove, bool canCreateNew, ClassificationEnum classification, string globalKey, object tag, string providerId, bool isDefined, Exception exception)
        {
            _propId = propId;
            _propSetId = propSetId;
            _propertyDataType = propertyDataType;
            _value = value;
            _name = name;
            _displayName = displayName;
            _readWrite = readWrite;
            _canRemove = canRemove;
            _canCreateNew = canCreateNew;
            _classification = classification;
            _globalKey = globalKey;
            _tag = tag;
            _providerId = providerId;
            _isDefined = isDefined;
            _exception = exception;
        }
        #endregion

        #region Properties
        public string PropId => _propId;
        public string PropSetId => _propSetId;
        public object Value { get { return _value; } set { _value = value; } }
        public string Name => _name;
        public string DisplayName => _displayName;
        public DataTypeEnum PropertyDataType => _propertyDataType;
        public ReadWriteEnum ReadWrite => _readWrite;
        public bool CanRemove => _canRemove;
        public bool CanCreateNew => _canCreateNew;
        public ClassificationEnum Classification => _classification;
        public string GlobalKey => _globalKey;
        public object Tag => _tag;
        public string ProviderId => _providerId;
        public bool IsDefined => _isDefined;
        public Exception Exception { get { return _exception; } set { _exception = value; } }
        JALVIREX.AddIns.Contracts.DataTypeEnum IFileProperty.PropertyDataType => this.PropertyDataType.ConvertDataTypeEnumToContract();
        JALVIREX.AddIns.Contracts.ReadWriteEnum IFileProperty.ReadWrite => ReadWrite.ConvertReadWriteEnumToContract();
        JALVIREX.AddIns.Contracts.ClassificationEnum IFileProperty.Classification => Classification.ConvertClassificationEnumToContract();
        #endregion

    }
}
