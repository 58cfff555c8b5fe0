using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IUpdatedFileProperty
    {
        IFileProperty Property { get; }
        FileState Status { get; }
        string Description { get; }
        Exception Exception { get; }
    }
}
