/*
 * Contract for building an initialization context from a given custom configuration.
 */
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Providers.gRPC
{
    public interface IInitializationContextFactory
    {
        IInitializationContext CreateInitializationContext(ICustomConfiguration customConfiguration);
    }
}
