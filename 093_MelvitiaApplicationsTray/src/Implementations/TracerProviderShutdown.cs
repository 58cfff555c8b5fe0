using Autodesk.Extensions;
using Melvitia.Applications.Tray.Interfaces;
using OpenTelemetry;
using OpenTelemetry.Metrics;
using OpenTelemetry.Trace;

namespace Melvitia.Applications.Tray.Implementations
{
    /// <summary>
    /// Stops the trace and metric providers, which exports what they still hold.
    /// </summary>
    internal sealed class TracerProviderShutdown : ITracerProviderShutdown
    {
        private readonly TracerProvider _tracerProvider;
        private readonly MeterProvider _meterProvider;

        public TracerProviderShutdown(TracerProvider tracerProvider, MeterProvider meterProvider)
        {
            Check.IsNotNull(tracerProvider, nameof(tracerProvider));
            Check.IsNotNull(meterProvider, nameof(meterProvider));
            _tracerProvider = tracerProvider;
            _meterProvider = meterProvider;
        }

        public void Shutdown()
        {
            _tracerProvider.Shutdown();
            _meterProvider.Shutdown();
        }
    }
}
