namespace JALVIREX.AddInFramework.FileOperationProviders.HostViews.FileProperties
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using JALVIREX.AddIns.Contracts;

    #region Types

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [Serializable]
    public struct GetFilePropertiesResult : IGetFilePropertiesResult
    {
        #region Fields

        private FileProperty[] _fileProperties;
        private ProviderPropertyResult[] _resultProperties;
        private ProcessedStatus _processedStatus;
        private Exception _exception;

        #endregion

        #region Constructors and Destructors

        IEnumerable<IProviderPropertyResult> IGetFilePropertiesResult.ResultProperties =>
            ProviderPropertyResult.Convert(ResultProperties);

        IEnumerable<IFileProperty> IGetFilePropertiesResult.FileProperties =>
            FileProperty.Convert(FileProperties);

        ProcessedStatus IGetFilePropertiesResult.ProcessedStatus => ProcessedStatus;

        public GetFilePropertiesResult(FileProperty[] fileProperties, ProviderPropertyResult[] resultProperties, ProcessedStatus processedStatus, Exception exception)
        {
            _fileProperties = fileProperties;
            _resultProperties = resultProperties;
            _processedStatus = processedStatus;
            _exception = exception;
        }

        #endregion

        #region Properties

        public ProviderPropertyResult[] ResultProperties
        {
            get { return _resultProperties; }
        }

        public FileProperty[] FileProperties
        {
            get { return _fileProperties; }
        }

        public ProcessedStatus ProcessedStatus
        {
            get { return _processedStatus; }
        }

        public Exception Exception
        {
            get { return _exception; }
        }

        #endregion
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [Serializable]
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

        #region Constructors and Destructors

        DataTypeEnum IFileProperty.PropertyDataType => PropertyDataType;

        ReadWriteEnum IFileProperty.ReadWrite => ReadWrite;

        ClassificationEnum IFileProperty.Classification => Classification;

        public static IEnumerable<IFileProperty> Convert(IEnumerable<FileProperty> properties)
        {
            return properties?.Select(Convert).ToList() ?? Enumerable.Empty<IFileProperty>();
        }

        private static IFileProperty Convert(FileProperty p) => p;

        public FileProperty(string propId, string propSetId, DataTypeEnum propertyDataType, object value, string name, string displayName, ReadWriteEnum readWrite, bool canRemove, bool canCreateNew, ClassificationEnum classification, string globalKey, object tag, string providerId, bool isDefined, Exception exception)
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

        public string PropId
        {
            get { return _propId; }
        }

        public string PropSetId
        {
            get { return _propSetId; }
        }

        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string DisplayName
        {
            get { return _displayName; }
        }

        public DataTypeEnum PropertyDataType
        {
            get { return _propertyDataType; }
        }

        public ReadWriteEnum ReadWrite
        {
            get { return _readWrite; }
        }

        public bool CanRemove
        {
            get { return _canRemove; }
        }

        public bool CanCreateNew
        {
            get { return _canCreateNew; }
        }

        public ClassificationEnum Classification
        {
            get { return _classification; }
        }

        public string GlobalKey
        {
            get { return _globalKey; }
        }

        public object Tag
        {
            get { return _tag; }
        }

        public string ProviderId
        {
            get { return _providerId; }
        }

        public bool IsDefined
        {
            get { return _isDefined; }
        }

        public Exception Exception
        {
            get { return _exception; }
            set { _exception = value; }
        }

        #endregion
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [Serializable]
    public struct FilePropertyDefinitionResult : IFilePropertyDefinitionResult
    {
        #region Fields

        private FileProperty _filePropertyDefinition;
        private bool _success;
        private Exception _exception;

        #endregion

        #region Constructors and Destructors

        IFileProperty IFilePropertyDefinitionResult.FilePropertyDefinition =>
            FilePropertyDefinition;

        public FilePropertyDefinitionResult(FileProperty filePropertyDefinition, bool success, Exception exception)
        {
            _filePropertyDefinition = filePropertyDefinition;
            _success = success;
            _exception = exception;
        }

        #endregion

        #region Properties

        public bool Success
        {
            get { return _success; }
        }

        public Exception Exception
        {
            get { return _exception; }
        }

        public FileProperty FilePropertyDefinition
        {
            get { return _filePropertyDefinition; }
        }

        #endregion
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [Serializable]
    public struct FilePropertyIn : IFilePropertyIn
    {
        #region Fields

        private string _propId;
        private string _propSetId;
        private DataTypeEnum _propertyDataType;
        private object _value;

        DataTypeEnum IFilePropertyIn.PropertyDataType => PropertyDataType;

        #endregion

        #region Constructors and Destructors

        public static FilePropertyIn[] Cast(IEnumerable<IFilePropertyIn> properties)
            => properties.Select(Cast).ToArray();

        private static FilePropertyIn Cast(IFilePropertyIn p) => (FilePropertyIn)p;

        public FilePropertyIn(string propId, string propSetId, DataTypeEnum propertyDataType, object value)
        {
            _propId = propId;
            _propSetId = propSetId;
            _propertyDataType = propertyDataType;
            _value = value;
        }

        #endregion

        #region Properties

        public string PropId
        {
            get { return _propId; }
        }

        public string PropSetId
        {
            get { return _propSetId; }
        }

        public DataTypeEnum PropertyDataType
        {
            get { return _propertyDataType; }
        }

        public object Value
        {
            get { return _value; }
        }

        #endregion
    }


    #endregion
}
