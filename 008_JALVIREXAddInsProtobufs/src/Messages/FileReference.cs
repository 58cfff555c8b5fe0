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
    public sealed partial class FileReference : IFileReference
    {
        public FileReference(string refId, string path, string storedPath, UpdateSupport updateSupportType, IDictionary<string, string> metadata) : this()
        {
            RefId = refId ?? string.Empty;
            Path = path ?? string.Empty;
            StoredPath = storedPath ?? string.Empty;
            UpdateSupportTypeValue = (int)updateSupportType;
            if (metadata != null) MetadataMap.Add(metadata);
        }

        public UpdateSupport UpdateSupportType => (UpdateSupport)UpdateSupportTypeValue;

        public IDictionary<string, string> Metadata => MetadataMap;
    }
}
