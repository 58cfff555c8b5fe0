namespace Melvitia.Applications.Tray.Interfaces
{
    /// <summary>
    /// Flushes and stops the telemetry export when the tray exits.
    /// </summary>
    internal interface ITracerProviderShutdown
    {
        void Shutdown();
    }
}
