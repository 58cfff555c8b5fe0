using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IFileReference
    {
        string RefId { get; }
        string Path { get; }
        string StoredPath { get; }
        UpdateSupport UpdateSupportType { get; }
        IDictionary<string, string> Metadata { get; }
    }
}
