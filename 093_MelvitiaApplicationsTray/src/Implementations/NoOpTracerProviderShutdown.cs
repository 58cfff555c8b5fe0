using Melvitia.Applications.Tray.Interfaces;

namespace Melvitia.Applications.Tray.Implementations
{
    /// <summary>
    /// Used when no telemetry export is configured: there is nothing to stop.
    /// </summary>
    internal sealed class NoOpTracerProviderShutdown : ITracerProviderShutdown
    {
        public void Shutdown()
        {
        }
    }
}
