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
    public sealed partial class GetFilePropertiesResult : IGetFilePropertiesResult
    {
        public GetFilePropertiesResult(IEnumerable<FileProperty> fileProperties, IEnumerable<ProviderPropertyResult> resultProperties, ProcessedStatus processedStatus, Google.Rpc.Status rpcStatus) : this()
        {
            if (fileProperties != null) FileProperties.Add(fileProperties);
            if (resultProperties != null) ResultProperties.Add(resultProperties);
            ProcessedStatus = (int)processedStatus;
            if (rpcStatus != null) RpcStatus = rpcStatus;
        }

        IEnumerable<IFileProperty> IGetFilePropertiesResult.FileProperties => FileProperties;

        IEnumerable<IProviderPropertyResult> IGetFilePropertiesResult.ResultProperties => ResultProperties;

        Contracts.ProcessedStatus IGetFilePropertiesResult.ProcessedStatus => (Contracts.ProcessedStatus)ProcessedStatus;

        public Exception Exception => RpcStatus?.ToException();
    }
}
