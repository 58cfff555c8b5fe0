using System;
using System.Collections.Generic;
using JALVIREX.Service.Contracts;

namespace JALVIREX.Testing.TestPlugins.Core.Currency
{
    /// <summary>
    /// What a plugin reports after running its operation on a file.
    /// </summary>
    public class SetFileResult
    {
        public SetFileResult(ResultStatus status, OperTimingInfo timingInfo, string errorString, IDictionary<string, ProviderPropertyResult> fileOperationResultProperties)
        {
            Status = status;
            ErrorString = errorString ?? string.Empty;
            FileOperationResultProperties = fileOperationResultProperties;
            TotalMgrExecutionTime = timingInfo?.TotalMgrExecutionTime;
            TotalProviderExecutionTime = timingInfo?.TotalProviderExecutionTime;
            TotalServiceExecutionTime = timingInfo?.TotalServiceExecutionTime;
        }

        public ResultStatus Status { get; }

        public string ErrorString { get; }

        public IDictionary<string, ProviderPropertyResult> FileOperationResultProperties { get; }

        public TimeSpan? TotalMgrExecutionTime { get; }

        public TimeSpan? TotalProviderExecutionTime { get; }

        public TimeSpan? TotalServiceExecutionTime { get; }
    }
}
