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
    public sealed partial class GetReferencesResult : IGetReferencesResult
    {
        public GetReferencesResult(IEnumerable<FileReference> references, IEnumerable<ProviderPropertyResult> resultProperties, Google.Rpc.Status rpcStatus, bool isCacheable) : this()
        {
            if (references != null) References.Add(references);
            if (resultProperties != null) ResultProperties.Add(resultProperties);
            if (rpcStatus != null) RpcStatus = rpcStatus;
            IsCacheable = isCacheable;
        }

        IEnumerable<IFileReference> IGetReferencesResult.References => References;

        IEnumerable<IProviderPropertyResult> IGetReferencesResult.ResultProperties => ResultProperties;

        public Exception Exception => RpcStatus?.ToException();
    }
}
