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
    public sealed partial class FileReferenceIn : IFileReferenceIn
    {
        public FileReferenceIn(string refId, string path, System.Guid? providerId) : this()
        {
            RefId = refId ?? string.Empty;
            Path = path ?? string.Empty;
            if (providerId.HasValue) ProviderIdValue = providerId.Value.ToString();
        }

        public System.Guid? ProviderId => HasProviderIdValue ? System.Guid.Parse(ProviderIdValue) : (System.Guid?)null;
    }
}
