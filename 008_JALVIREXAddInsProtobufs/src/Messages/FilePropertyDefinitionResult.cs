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
    public sealed partial class FilePropertyDefinitionResult : IFilePropertyDefinitionResult
    {
        public FilePropertyDefinitionResult(FileProperty filePropertyDefinition, bool success, Google.Rpc.Status rpcStatus) : this()
        {
            FilePropertyDefinition = filePropertyDefinition;
            Success = success;
            if (rpcStatus != null) RpcStatus = rpcStatus;
        }

        IFileProperty IFilePropertyDefinitionResult.FilePropertyDefinition => FilePropertyDefinition;

        public Exception Exception => RpcStatus?.ToException();
    }
}
