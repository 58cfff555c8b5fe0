/*
 * Starts the JALVIREX service as soon as this object is constructed, without blocking the
 * constructor, and wraps the start in a startup-logging step.
 */
using System;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.Jalvirex;
using Melvitia.Server.Core.Utils.LoggingInterfaces;

namespace Melvitia.Applications.Tray.Implementations
{
    internal sealed class JalvirexStartupWithLogging
    {
        private readonly IJalvirexServiceStarter _jalvirexServiceStarter;
        private readonly ICoreLogger _coreLogger;
        public JalvirexStartupWithLogging(IJalvirexServiceStarter jalvirexServiceStarter, ICoreLogger coreLogger)
        {
            Check.IsNotNull(jalvirexServiceStarter, nameof(jalvirexServiceStarter));
            Check.IsNotNull(coreLogger, nameof(coreLogger));

            _jalvirexServiceStarter = jalvirexServiceStarter;
            _coreLogger = coreLogger;

            // FireAndForget lets the constructor return before the service has started; the task
            // is not kept, so nothing can await it later.
            Start().FireAndForget();
        }
        private async Task Start()
        {
            // The using scope spans the whole await, so the logged step ends only once
            // StartServiceAsync completes or throws.
            using var startupLogger = new LogStartupInformationStepDisposable(_coreLogger, "Start JALVIREX Service (Platform)");
            await _jalvirexServiceStarter.StartServiceAsync().ConfigureAwait(false);
        }
    }
}
