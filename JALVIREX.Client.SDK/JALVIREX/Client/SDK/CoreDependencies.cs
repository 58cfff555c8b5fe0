using JALVIREX.Common.Contracts.AddIns;
using JALVIREX.Common.Utils;
using JALVIREX.Core.Contracts;

namespace JALVIREX.Client.SDK
{
    /// <summary>The services the core takes from the composition root.</summary>
    internal sealed class CoreDependencies : ICoreDependencies
    {
        public CoreDependencies(IAddInExceptions addInExceptions, IAddInProcessFactory addInProcessFactory, IAddInStoreFactory addInStoreFactory, IFileOperationProviderTypes fileOperationProviderTypes, IInitializationContextFactory initializationContextFactory)
        {
            AddInExceptions = addInExceptions;
            AddInProcessFactory = addInProcessFactory;
            AddInStoreFactory = addInStoreFactory;
            FileOperationProviderTypes = fileOperationProviderTypes;
            InitializationContextFactory = initializationContextFactory;
        }

        public IAddInExceptions AddInExceptions { get; }
        public IAddInProcessFactory AddInProcessFactory { get; }
        public IAddInStoreFactory AddInStoreFactory { get; }
        public IFileOperationProviderTypes FileOperationProviderTypes { get; }
        public IInitializationContextFactory InitializationContextFactory { get; }
    }
}
