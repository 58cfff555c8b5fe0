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
    public sealed partial class UpdatedFileProperty : IUpdatedFileProperty
    {
        public UpdatedFileProperty(FileProperty property, FileState status, string description, Google.Rpc.Status rpcStatus) : this()
        {
            Property = property;
            StatusValue = (int)status;
            Description = description ?? string.Empty;
            if (rpcStatus != null) RpcStatus = rpcStatus;
        }

        IFileProperty IUpdatedFileProperty.Property => Property;

        public FileState Status => (FileState)StatusValue;

        public Exception Exception => RpcStatus?.ToException();
    }
}
