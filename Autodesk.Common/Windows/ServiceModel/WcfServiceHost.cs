using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Autodesk.Common.Logging;

namespace Autodesk.Common.Windows.ServiceModel;

/// <summary>Runs one WCF service host: opens it on start and closes it on stop, logging both and any fault.</summary>
public sealed class WcfServiceHost : IDisposable
{
    private readonly ServiceHost _host;
    private readonly ILogger? _logger;

    internal WcfServiceHost(ServiceHost host, ILogger? logger)
    {
        _host = host;
        _logger = logger;
        _host.Faulted += (_, _) => _logger?.Log(LogType.Error, "The service host for {Address} faulted", Address);
    }

    /// <summary>The address the service listens on.</summary>
    public Uri Address => _host.Description.Endpoints[0].Address.Uri;

    public CommunicationState State => _host.State;

    /// <exception cref="CommunicationException">The host can't listen (for example, the address is in use).</exception>
    public async Task StartAsync()
    {
        _logger?.Log(LogType.Info, "Opening the service host for {Address}", Address);
        await Task.Run(() => _host.Open()).ConfigureAwait(false);
        _logger?.Log(LogType.Info, "The service host for {Address} is open", Address);
    }

    /// <summary>Closes the host, letting calls in progress end; a faulted host is aborted instead.</summary>
    public async Task StopAsync()
    {
        if (_host.State == CommunicationState.Closed)
            return;
        if (_host.State != CommunicationState.Opened)
        {
            _host.Abort();
            return;
        }
        try
        {
            await Task.Run(() => _host.Close()).ConfigureAwait(false);
            _logger?.Log(LogType.Info, "The service host for {Address} is closed", Address);
        }
        catch (Exception e) when (e is CommunicationException || e is TimeoutException)
        {
            _logger?.Log(LogType.Warning, null, null, e, "Closing the service host for {Address} failed; aborting it", Address);
            _host.Abort();
        }
    }

    public void Dispose()
    {
        if (_host.State == CommunicationState.Opened)
            _host.Close();
        else
            _host.Abort();
    }
}
