/*
 * Adapts the static AdminServicesUtilities.StartDependentWindowsServices helper to the
 * IAdminServicesUtilities interface. The logger and host application given to the constructor are
 * stored and passed on every call. Callers supply only the Windows service names and get the
 * helper's result unchanged.
 */
using System.Collections.Generic;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Core.Utils.LoggingInterfaces;


namespace Melvitia.Server.Core.Service
{
    internal sealed class AdminServicesUtilitiesWrapper : IAdminServicesUtilities
    {
        private readonly ICoreLogger _iCoreLogger;
        private readonly IHostApplication _iHostApplication;

        public AdminServicesUtilitiesWrapper(ICoreLogger coreLogger, IHostApplication hostApplication)
        {
            _iCoreLogger = coreLogger;
            _iHostApplication = hostApplication;
        }

        public AdminServicesUtilities.StartDependentWindowsServicesResult StartDependentWindowsServices(
            List<string> windowsServiceNames)
        {
            return AdminServicesUtilities.StartDependentWindowsServices(_iCoreLogger, _iHostApplication, windowsServiceNames);
        }
    }
}
