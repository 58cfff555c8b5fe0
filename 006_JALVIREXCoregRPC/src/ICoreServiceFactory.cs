/*
 * Builds contract objects over a gRPC CallInvoker, a provider-process handle, and a callback
 * binder over a server's ServiceBinderBase. AddInToken uses every method except the
 * property-service configuration.
 */
using JALVIREX.AddIns.Contracts;
using Grpc.Core;

namespace JALVIREX.Core.gRPC
{
    internal interface ICoreServiceFactory
    {
        IFileOperationProviderConfiguration CreateFileOperationProviderConfiguration(CallInvoker callInvoker);

        IFilePropertyServiceConfiguration CreateFilePropertyServiceConfiguration(CallInvoker callInvoker);

        IFileOperationProvider CreateFileOperationProvider(CallInvoker callInvoker, ICallbackBinder callbackBinder);

        ICallbackBinder CreateCallbackBinder(ServiceBinderBase serviceBinder);

        IProviderProcess CreateProviderProcess(CallInvoker callInvoker);
    }
}
