namespace JALVIREX.AddInFramework.FileOperationProviders.HostViews
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using JALVIREX.AddIns.Contracts;

    #pragma warning disable 1591

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [Serializable]
    public struct ProviderProperty : IProviderProperty
    {
        #region Fields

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

        #endregion

        #region Constructors and Destructors

        public ProviderProperty(
            string name, 
            Guid id, 
            PropertyDataType dataType, 
            string description, 
            bool isPublic, 
            bool readOnly, 
            string defaultValue, 
            string resultPropertyName, 
            PropertyDataType resultDataType, 
            bool resultIsGlobal)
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

        #endregion

        #region Properties

        public string Name
        {
            get { return _name; }
        }

        public Guid Id
        {
            get { return _id; }
        }

        public PropertyDataType DataType
        {
            get { return _dataType; }
        }

        public string Description
        {
            get { return _description; }
        }

        public bool IsPublic
        {
            get { return _isPublic; }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
        }

        public string DefaultValue
        {
            get { return _defaultValue; }
        }

        public string ResultPropertyName
        {
            get { return _resultPropertyName; }
        }

        public PropertyDataType ResultDataType
        {
            get { return _resultDataType; }
        }

        public bool ResultIsGlobal
        {
            get { return _resultIsGlobal; }
        }

        PropertyDataType IProviderProperty.DataType => Convert(DataType);

        PropertyDataType IProviderProperty.ResultDataType => Convert(ResultDataType);

        private static PropertyDataType Convert(PropertyDataType p) => p;

        public static IEnumerable<IProviderProperty> Convert(IEnumerable<ProviderProperty> properties)
        {
            return properties?.Select(Convert).ToList() ?? Enumerable.Empty<IProviderProperty>();
        }

        private static IProviderProperty Convert(ProviderProperty p) => p;

        public static ProviderProperty[] Cast(IEnumerable<IProviderProperty> properties)
            => properties.Select(Cast).ToArray();

        private static ProviderProperty Cast(IProviderProperty p) => (ProviderProperty)p;

        #endregion
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [Serializable]
    public struct ProviderPropertyResult : IProviderPropertyResult
    {
        #region Fields

        private string _name;

        private string _value;

        private bool _isGlobal;

        private TraceEventType? _status;

        private string _statusMessage;

        #endregion

        #region Constructors and Destructors

        public ProviderPropertyResult(string name, string value, bool isGlobal, TraceEventType? status, string statusMessage)
        {
            _name = name;
            _value = value;
            _isGlobal = isGlobal;
            _status = status;
            _statusMessage = statusMessage;
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return _name; }
        }

        public string Value
        {
            get { return _value; }
        }

        public bool IsGlobal
        {
            get { return _isGlobal; }
        }

        public TraceEventType? Status
        {
            get { return _status; }
        }

        public string StatusMessage
        {
            get { return _statusMessage; }
        }

        public static IEnumerable<IProviderPropertyResult> Convert(IEnumerable<ProviderPropertyResult> results)
        {
            return results?.Select(Convert).ToList() ?? Enumerable.Empty<IProviderPropertyResult>();
        }

        private static IProviderPropertyResult Convert(ProviderPropertyResult r) => r;

        #endregion
    }

    #pragma warning restore 1591
}
