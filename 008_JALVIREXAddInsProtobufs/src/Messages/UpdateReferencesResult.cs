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
    public sealed partial class UpdateReferencesResult : IUpdateReferencesResult
    {
        public UpdateReferencesResult(IEnumerable<UpdatedFileReference> updatedReferences, IEnumerable<ProviderPropertyResult> resultProperties, Google.Rpc.Status rpcStatus) : this()
        {
            if (updatedReferences != null) UpdatedReferences.Add(updatedReferences);
            if (resultProperties != null) ResultProperties.Add(resultProperties);
            if (rpcStatus != null) RpcStatus = rpcStatus;
        }

        IEnumerable<IUpdatedFileReference> IUpdateReferencesResult.UpdatedReferences => UpdatedReferences;

        IEnumerable<IProviderPropertyResult> IUpdateReferencesResult.ResultProperties => ResultProperties;

        public Exception Exception => RpcStatus?.ToException();
    }
}
