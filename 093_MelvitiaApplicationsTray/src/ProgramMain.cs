/*
 * Starts the tray application. It first gets the single-instance disposable from the run
 * constraint, then validates the user configuration. Next it creates the startup dependencies and
 * finally runs the resolved runtime. The disposable is held until the run ends.
 */
using System;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using MediatR;
using Microsoft.Extensions.Hosting;

#nullable enable

namespace Melvitia.Applications.Tray
{
    internal sealed class ProgramMain
    {
        private readonly IServiceProvider _serviceProvider;

        public ProgramMain(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
        }

        public void Main()
        {
            // The using declaration keeps the single-instance resource alive through runtime.Run
            // and disposes it when Main returns.
            using var disposer = GetEnsureSingleInstanceOfApplicationDisposable();

            // The constraint's bool result is ignored here, so a null disposer is the only sign
            // that running is not allowed.
            if (disposer == null)
            {
                return;
            }

            var runtime = GetRunTime();

            if (runtime == null)
            {
                return;
            }
            
            runtime.Run();
        }

        private IDisposable? GetEnsureSingleInstanceOfApplicationDisposable()
        {
            var constraint = _serviceProvider.GetRequiredService<IIsOkToRunConstraint>();
            var (singeInstanceDisposer, _) = constraint.IsOkToRun();

            return singeInstanceDisposer;
        }

        internal IDesktopConnectorTrayRuntime? GetRunTime()
        {
            if(!_serviceProvider.GetRequiredService<IUserConfigurationValidator>().Validate())
            {
                return null;
            }

            // Resolving these services creates their instances for their side effects; the
            // returned collection itself is discarded.
            var _ = _serviceProvider.GetServices<ICreateOnStartupDependencies>();

            return _serviceProvider.GetRequiredService<IDesktopConnectorTrayRuntime>();
        }
    }
}
