using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading.Tasks;
using Autodesk.DM.Wip.Operations;

namespace Autodesk.DM.Wip
{
    /// <summary>
    /// Runs one service call and reports it: a Start event before, then Stop, or Error with the
    /// exception when the call throws or sets an error message. A service set to be forced to fail
    /// throws <see cref="ForcedServiceFailureException"/> without running the call.
    /// </summary>
    public static class ServiceCallWrapper
    {
        public static void Execute(Logger logger, string operation, ServiceNames service, string? url, string? inputPayload, string? context, string? requestId, Action<LogRequest> call)
        {
            ExecuteAsync(logger, operation, service, url, inputPayload, context, requestId, request =>
            {
                call(request);
                return Task.FromResult(true);
            }).GetAwaiter().GetResult();
        }

        public static async Task<bool> ExecuteAsync(Logger logger, string operation, ServiceNames service, string? url, string? inputPayload, string? context, string? requestId, Func<LogRequest, Task<bool>> call)
        {
            if (logger == null) throw new ArgumentNullException(nameof(logger));
            if (call == null) throw new ArgumentNullException(nameof(call));
            var watch = Stopwatch.StartNew();
            var request = new LogRequest(watch);
            logger.Log(operation, service, TraceEventType.Start, Properties(url, inputPayload, context, requestId, null, null));
            try
            {
                if (Logger.IsForcedToFail(service))
                {
                    throw new ForcedServiceFailureException(service, operation);
                }
                var result = await call(request).ConfigureAwait(false);
                var done = Properties(url, null, context, requestId, request, watch);
                logger.Log(operation, service, request.ErrorMessage == null ? TraceEventType.Stop : TraceEventType.Error, done);
                return result;
            }
            catch (Exception ex)
            {
                var failed = Properties(url, null, context, requestId, request, watch);
                failed["Exception"] = ex.GetType().FullName + ": " + ex.Message;
                logger.Log(operation, service, TraceEventType.Error, failed);
                throw;
            }
        }

        private static IDictionary<string, string> Properties(string? url, string? inputPayload, string? context, string? requestId, LogRequest? request, Stopwatch? watch)
        {
            var properties = new Dictionary<string, string>(StringComparer.Ordinal);
            Add(properties, "Url", url);
            Add(properties, "InputPayload", inputPayload);
            Add(properties, "Context", context);
            Add(properties, "RequestId", requestId);
            Add(properties, "OutputPayload", request?.OutputPayload);
            Add(properties, "ErrorMessage", request?.ErrorMessage);
            Add(properties, "CompletedAfterMs", request?.CompletedAfterMs?.ToString(CultureInfo.InvariantCulture));
            Add(properties, "DurationMs", watch?.ElapsedMilliseconds.ToString(CultureInfo.InvariantCulture));
            return properties;
        }

        private static void Add(IDictionary<string, string> properties, string key, string? value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                properties[key] = value!;
            }
        }
    }
}
