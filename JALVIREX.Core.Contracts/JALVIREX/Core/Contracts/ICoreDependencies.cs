using System;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Contracts.AddIns;
using JALVIREX.Common.Utils;

namespace JALVIREX.Core.Contracts
{
    /// <summary>The services the host core takes from its composition root.</summary>
    public interface ICoreDependencies
    {
        IAddInExceptions AddInExceptions { get; }
        IAddInProcessFactory AddInProcessFactory { get; }
        IAddInStoreFactory AddInStoreFactory { get; }
        IFileOperationProviderTypes FileOperationProviderTypes { get; }
        IInitializationContextFactory InitializationContextFactory { get; }
    }
}
