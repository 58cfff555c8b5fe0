/*
 * Declares three parameterless events for a provider starting, started and stopped.
 */
using System;

namespace JALVIREX.Providers.gRPC
{
    public interface IProviderEvents
    {
        event Action ProviderStarting;
        event Action ProviderStarted;
        event Action ProviderStopped;
    }
}
