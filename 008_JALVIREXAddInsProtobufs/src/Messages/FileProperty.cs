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
    public sealed partial class FileProperty : IFileProperty
    {
        public FileProperty(string propId, string propSetId, DataTypeEnum propertyDataType, object value, string name,
            string displayName, ReadWriteEnum readWrite, bool canRemove, bool canCreateNew, ClassificationEnum classification,
            string globalKey, object tag, string providerId, bool isDefined, Google.Rpc.Status exception) : this()
        {
            PropId = propId ?? string.Empty;
            PropSetId = propSetId ?? string.Empty;
            PropertyDataTypeValue = (int)propertyDataType;
            ValueBytes = Extensions.ValueBytes.ToBytes(value);
            Name = name ?? string.Empty;
            DisplayName = displayName ?? string.Empty;
            ReadWriteValue = (int)readWrite;
            CanRemove = canRemove;
            CanCreateNew = canCreateNew;
            ClassificationValue = (int)classification;
            GlobalKey = globalKey ?? string.Empty;
            TagBytes = Extensions.ValueBytes.ToBytes(tag);
            ProviderId = providerId ?? string.Empty;
            IsDefined = isDefined;
            if (exception != null) RpcStatus = exception;
        }

        public DataTypeEnum PropertyDataType => (DataTypeEnum)PropertyDataTypeValue;

        public object Value
        {
            get => Extensions.ValueBytes.FromBytes(ValueBytes);
            set => ValueBytes = Extensions.ValueBytes.ToBytes(value);
        }

        public ReadWriteEnum ReadWrite => (ReadWriteEnum)ReadWriteValue;

        public ClassificationEnum Classification => (ClassificationEnum)ClassificationValue;

        public object Tag => Extensions.ValueBytes.FromBytes(TagBytes);

        public Exception Exception
        {
            get => RpcStatus?.ToException();
            set => RpcStatus = value?.ToStatus();
        }
    }
}
