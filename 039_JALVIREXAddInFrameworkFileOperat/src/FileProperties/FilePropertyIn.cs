using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion;
using JALVIREX.AddIns.Contracts;
using System;
using System.CodeDom.Compiler;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties
{
    /// <summary>
    /// Specifies a file property to update or create.
    /// </summary>
    [Serializable]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct FilePropertyIn : IFilePropertyIn
    {
        #region Fields

        private string _propId;
        private string _propSetId;
        private DataTypeEnum _propertyDataType;
        private object _value;
        #endregion

        #region Constructors & Destructors

        public FilePropertyIn(string propId, string propSetId, DataTypeEnum propertyDataType, object value)
        {
            _propId = propId;
            _propSetId = propSetId;
            _propertyDataType = propertyDataType;
            _value = value;
        }
        #endregion

        #region Properties

        public string PropId => _propId;
        public string PropSetId => _propSetId;
        public DataTypeEnum PropertyDataType => _propertyDataType;
        public object Value => _value;
        JALVIREX.AddIns.Contracts.DataTypeEnum IFilePropertyIn.PropertyDataType => this.PropertyDataType.ConvertDataTypeEnumToContract();

        #endregion
    }
}
