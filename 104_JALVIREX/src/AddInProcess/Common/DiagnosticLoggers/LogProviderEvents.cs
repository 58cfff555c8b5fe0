/*
 * Writes one diagnostic log line for each provider lifecycle event. The constructor subscribes
 * handlers to ProviderStarting, ProviderStarted and ProviderStopped, and each handler calls Log
 * without an argument, so the logged message is the handler's own method name.
 */
using JALVIREX.Common.Contracts;
using JALVIREX.Providers.gRPC;

namespace JALVIREX.AddInProcess.Common.DiagnosticLoggers
{
  internal sealed class LogProviderEvents : DiagnosticLoggerBase, ICreateOnStartup
  {
    public LogProviderEvents(IDiagnosticLogger logger, IProviderEvents providerEvents) : base(logger)
    {
      providerEvents = providerEvents ?? throw new System.ArgumentNullException(nameof(providerEvents));

      providerEvents.ProviderStarting += ProviderStarting;
      providerEvents.ProviderStarted += ProviderStarted;
      providerEvents.ProviderStopped += ProviderStopped;
    }

    private void ProviderStarting()
    {
      Log();
    }

    private void ProviderStarted()
    {
      Log();
    }

    private void ProviderStopped()
    {
      Log();
    }
  }
}
