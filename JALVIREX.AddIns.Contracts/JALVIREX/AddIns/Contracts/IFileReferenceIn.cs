using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IFileReferenceIn
    {
        string RefId { get; }
        string Path { get; }
        Guid? ProviderId { get; }
    }
}
