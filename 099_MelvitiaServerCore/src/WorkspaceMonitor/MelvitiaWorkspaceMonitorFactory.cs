/*
 * Builds workspace monitors from a process manager and core logger captured once at construction,
 * so every monitor it creates shares those two dependencies.
 */
using Melvitia.Common.Utilities.Process;
using Melvitia.Server.Core.Utils.LoggingInterfaces;

namespace Melvitia.Server.Core.WorkspaceMonitor
{
    internal sealed class MelvitiaWorkspaceMonitorFactory : IMelvitiaWorkspaceMonitorFactory
    {
       private readonly IProcessManager _processManager;
        private readonly ICoreLogger _coreLogger;

        public MelvitiaWorkspaceMonitorFactory(IProcessManager processManager,
            ICoreLogger coreLogger
        )
        {
            _processManager = processManager;
            _coreLogger = coreLogger;
        }

        /// <summary>
        /// Each call constructs a new monitor, whose constructor can throw ExitException if setup
        /// fails.
        /// </summary>
        public IMelvitiaWorkspaceMonitor Create()
        {
            return new MelvitiaWorkspaceMonitor(_processManager, _coreLogger);
        }
    }
}
