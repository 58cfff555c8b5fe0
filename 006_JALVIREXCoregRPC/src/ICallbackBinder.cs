/*
 * Attaches host-side logger, configuration and core-callback implementations so add-in processes
 * can call them.
 */
namespace JALVIREX.Core.gRPC
{
    internal interface ICallbackBinder
    {
        void BindLogger(JALVIREX.AddIns.Contracts.ILogger logger);
        void BindConfigurationService(JALVIREX.AddIns.Contracts.IConfigurationService service);
        void BindCoreCallback(ICoreCallback coreCallback);
    }
}
