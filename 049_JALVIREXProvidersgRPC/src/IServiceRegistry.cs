/*
 * Registers an object under type T; the compiler does not check it matches T.
 */
namespace JALVIREX.Providers.gRPC
{
    interface IServiceRegistry
    {
        void Register<T>(object TWrapper);
    }
}
