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
    public sealed partial class FilePropertyIn : IFilePropertyIn
    {
        public FilePropertyIn(string propId, string propSetId, DataTypeEnum propertyDataType, object value) : this()
        {
            PropId = propId ?? string.Empty;
            PropSetId = propSetId ?? string.Empty;
            PropertyDataTypeValue = (int)propertyDataType;
            ValueBytes = Extensions.ValueBytes.ToBytes(value);
        }

        public DataTypeEnum PropertyDataType => (DataTypeEnum)PropertyDataTypeValue;

        public object Value => Extensions.ValueBytes.FromBytes(ValueBytes);
    }
}
