using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IUpdatedFileReference
    {
        IFileReference Reference { get; }
        FileState Status { get; }
        string Description { get; }
        Exception Exception { get; }
    }
}
