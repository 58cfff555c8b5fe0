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
    public sealed partial class UpdatedFileReference : IUpdatedFileReference
    {
        public UpdatedFileReference(FileReference reference, FileState status, string description, Google.Rpc.Status rpcStatus) : this()
        {
            Reference = reference;
            StatusValue = (int)status;
            Description = description ?? string.Empty;
            if (rpcStatus != null) RpcStatus = rpcStatus;
        }

        IFileReference IUpdatedFileReference.Reference => Reference;

        public FileState Status => (FileState)StatusValue;

        public Exception Exception => RpcStatus?.ToException();
    }
}
