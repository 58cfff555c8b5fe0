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
    public sealed partial class GetFilePropertyDefinitionMessage
    {
        public GetFilePropertyDefinitionMessage(string propId, string propSetId, DataTypeEnum dataType) : this()
        {
            PropId = propId ?? string.Empty;
            PropSetId = propSetId ?? string.Empty;
            DataTypeValue = (int)dataType;
        }

        public DataTypeEnum DataType => (DataTypeEnum)DataTypeValue;
    }
}
