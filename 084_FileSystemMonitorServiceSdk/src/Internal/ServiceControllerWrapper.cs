/*
 * Adapts a ServiceController to IServiceController so WindowsServiceMonitor can poll it; Status
 * returns the controller's cached value, which changes only after Refresh.
 */
using System.ServiceProcess;

namespace FileSystemMonitor.Service.Sdk.Internal
{
    sealed class ServiceControllerWrapper : IServiceController
    {
        ServiceController d;

        public ServiceControllerWrapper(ServiceController controller)
        {
            d = controller;
        }

        public ServiceControllerStatus Status
        {
            get
            {
                return d.Status;
            }
        }

        public ServiceStartMode StartType
        {
            get
            {
                return d.StartType;
            }
        }

        /// <summary>
        /// Drops cached data so the next Status read queries the service again.
        /// </summary>
        public void Refresh()
        {
            d.Refresh();
        }
    }
}
