using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Google.Protobuf;
using Google.Protobuf.Collections;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs.Extensions;

namespace JALVIREX.AddIns.Protobufs
{
    public sealed partial class ProviderProperty : IProviderProperty
    {
        public ProviderProperty(string name, System.Guid id, PropertyDataType dataType, string description, bool isPublic, bool readOnly,
            string defaultValue, string resultPropertyName, PropertyDataType resultDataType, bool resultIsGlobal) : this()
        {
            Name = name ?? string.Empty;
            IdValue = id.ToString();
            DataTypeValue = (int)dataType;
            Description = description ?? string.Empty;
            IsPublic = isPublic;
            ReadOnly = readOnly;
            DefaultValue = defaultValue ?? string.Empty;
            ResultPropertyName = resultPropertyName ?? string.Empty;
            ResultDataTypeValue = (int)resultDataType;
            ResultIsGlobal = resultIsGlobal;
        }

        public System.Guid Id => string.IsNullOrEmpty(IdValue) ? System.Guid.Empty : System.Guid.Parse(IdValue);

        public PropertyDataType DataType => (PropertyDataType)DataTypeValue;

        public PropertyDataType ResultDataType => (PropertyDataType)ResultDataTypeValue;
    }
}
