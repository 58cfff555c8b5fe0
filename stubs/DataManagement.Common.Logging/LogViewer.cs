// Stand-in for the log viewer of the shared data-management logging library: there is no viewer
// program here, so a launch always reports Error.
using System;
using JALVIREX.Core.Contracts;

namespace DataManagement.Common.Logging
{
    public static class LogViewer
    {
        public static LaunchResult Launch()
        {
            return new LaunchResult(IDataManagementLogger.LaunchResultType.Error);
        }

        public sealed class LaunchResult
        {
            public LaunchResult(IDataManagementLogger.LaunchResultType status)
            {
                Status = status;
            }

            public IDataManagementLogger.LaunchResultType Status { get; }
        }
    }
}
