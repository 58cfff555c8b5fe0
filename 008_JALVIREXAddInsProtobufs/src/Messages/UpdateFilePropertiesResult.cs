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
    public sealed partial class UpdateFilePropertiesResult : IUpdateFilePropertiesResult
    {
        public UpdateFilePropertiesResult(IEnumerable<UpdatedFileProperty> updatedFileProperties, IEnumerable<ProviderPropertyResult> providerPropertyResults, ProcessedStatus processedStatus, Google.Rpc.Status rpcStatus) : this()
        {
            if (updatedFileProperties != null) UpdatedFileProperties.Add(updatedFileProperties);
            if (providerPropertyResults != null) ProviderPropertyResults.Add(providerPropertyResults);
            ProcessedStatusValue = (int)processedStatus;
            if (rpcStatus != null) RpcStatus = rpcStatus;
        }

        IEnumerable<IUpdatedFileProperty> IUpdateFilePropertiesResult.UpdatedFileProperties => UpdatedFileProperties;

        IEnumerable<IProviderPropertyResult> IUpdateFilePropertiesResult.ProviderPropertyResults => ProviderPropertyResults;

        public ProcessedStatus ProcessedStatus => (ProcessedStatus)ProcessedStatusValue;

        public Exception Exception => RpcStatus?.ToException();
    }
}
