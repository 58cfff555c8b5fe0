/*
 * Gives derived registrars a helper that registers a service object under type T, skipping nulls.
 */
namespace JALVIREX.Providers.gRPC
{
  internal class ServiceRegistererBase
  {
    public ServiceRegistererBase()
    {
    }

    protected void RegisterIfNotNull<T>(IServiceRegistry registry, object o)
    {
      if (o == null)
        return;

      registry.Register<T>(o);
    }
  }
}
