using System.ServiceProcess;

namespace FileSystemMonitor.Service.Sdk.Internal
{
    /// <summary>
    /// The parts of a ServiceController that WindowsServiceMonitor reads.
    /// </summary>
    interface IServiceController
    {
        ServiceControllerStatus Status { get; }

        ServiceStartMode StartType { get; }

        void Refresh();
    }
}
