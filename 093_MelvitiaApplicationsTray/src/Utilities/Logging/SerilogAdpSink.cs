using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;

using Autodesk.Extensions;

using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Server.Core.Exceptions;

using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Display;

namespace Melvitia.Applications.Tray.Utilities.Logging
{
    /// <summary>
    /// Serilog Sink that logs to ADP
    /// </summary>
    public class SerilogAdpSink : ILogEventSink
    {
        /// <inheritdoc/>
        public void Emit(LogEvent logEvent)
        {
            Check.IsNotNull(logEvent, "LogEvent");

            // "AdpReport" picks the route. Without it the event is a normal log; with it, the
            // "PerformanceReport" tag sends it as a performance report, and any other event goes
            // out as a generated report.
            bool hasAdpProperty = TryGetProperty(logEvent, "AdpReport", out string? _);
            var tags = SerilogLogger.GetTags(logEvent);

            // The lack of the AdpReport property means it is a normal log
            if (!hasAdpProperty)
            {
                EmitNormalAdp(logEvent);
                return;
            }

            if (tags.Contains("PerformanceReport"))
            {
                EmitPerformanceAdp(logEvent);
                return;
            }

            // Rest are generated logs, where all properties are sent
            EmitGeneratedAdp(logEvent);
        }

        private static void EmitNormalAdp(LogEvent logEvent)
        {
            string adpReport = logEvent.MessageTemplate.Text;

            // The exception is added only when there is one, so normal messages get no trailing
            // blank lines.
            string adpMessage = StringFromTemplate(logEvent.Exception != null ? "{Message}{NewLine}{NewLine}{Exception}" : "{Message}", logEvent);

            // We don't really have a generic type to put these as, so we'll just serialize all of them to JSON
            string properties = StringFromTemplate("{Properties:j}", logEvent);

            GenericType logType = GetLogType(logEvent);

            // Check exceptions for non-ADP loggable error types and show them as such
            if (IsExpectedException(logEvent.Exception))
            {
                logType = GenericType.Hidden;
            }

            AdpUtils.LogEventLogEntry(adpReport, adpMessage, logType,
                new[] { new Tuple<string, string>("Properties", properties) });
        }

        private static void EmitPerformanceAdp(LogEvent logEvent)
        {
            var adpProps = GetAdpRequestedProperties(logEvent);
            // A performance event is sent only if it names at least one property and has a
            // non-empty Duration. Otherwise it is dropped without notice.
            if (adpProps.Any()
                && TryGetProperty(logEvent, "Duration", out string? duration)
                && !string.IsNullOrEmpty(duration))
            {
                // Pre-fill the Duration property
                var customProps = new List<Tuple<string, string>> { new ("Duration", duration) };
                customProps.AddRange(adpProps);

                GenericType logType = GetLogType(logEvent);
                string messageTemplate = logEvent.MessageTemplate.Text;
                // A non-string AdpCategory still returns true, so its invariant-culture text is
                // passed through as the category.
                string category = TryGetProperty(logEvent, "AdpCategory", out string? cat)
                    ? cat!
                    : "PerformanceReport";
                AdpUtils.LogGenericReport(category, messageTemplate, logType, customProps);
            }
        }

        private static void EmitGeneratedAdp(LogEvent logEvent)
        {
            var adpProps = GetAdpRequestedProperties(logEvent);
            if (adpProps.Any())
            {
                GenericType logType = GetLogType(logEvent);
                string messageTemplate = logEvent.MessageTemplate.Text;
                string category = TryGetProperty(logEvent, "AdpCategory", out string? cat)
                    ? cat!
                    : "Generic";
                AdpUtils.LogGenericReport(category, messageTemplate, logType, adpProps);
            }
        }

        /// <summary>
        /// Requested names with no matching scalar property are skipped. A scalar that is not a
        /// string is sent as its invariant-culture text.
        /// </summary>
        private static IEnumerable<Tuple<string, string>> GetAdpRequestedProperties(LogEvent logEvent)
        {
            var results = new List<Tuple<string, string>>();
            foreach (string propName in GetAdpRequestedPropertyNames(logEvent))
            {
                if (TryGetProperty(logEvent, propName, out string? value))
                {
                    results.Add(new Tuple<string, string>(propName, value!));
                }
            }

            return results;
        }

        private static IEnumerable<string> GetAdpRequestedPropertyNames(LogEvent logEvent)
        {
            // "AdpReport" is a comma-separated list of property names, and line breaks are removed
            // first. For example "A,\r\nB" gives "A" and "B". Spaces are not trimmed, so "A, B"
            // asks for " B".
            if (TryGetProperty(logEvent, "AdpReport", out string? props) && !string.IsNullOrEmpty(props))
            {
                return props!
                    .Replace("\r\n", string.Empty)
                    .Split(',');
            }

            return Array.Empty<string>();
        }

        /// <summary>
        /// Gets the log type for the specified <see cref="LogEvent"/>.
        /// </summary>
        /// <param name="logEvent">The event.</param>
        private static GenericType GetLogType(LogEvent logEvent)
        {
            GenericType type;

            // Verbose, Debug and Information all map to Information. Warning keeps its own type,
            // and Error and Fatal map to Error.
            switch (logEvent.Level)
            {
                case LogEventLevel.Warning:
                    type = GenericType.Warning;
                    break;

                case LogEventLevel.Error:
                case LogEventLevel.Fatal:
                    type = GenericType.Error;
                    break;

                default:
                    type = GenericType.Information;
                    break;
            }

            return type;
        }

        /// <summary>
        /// Gets a string with a given template filled with the logEvent.
        /// </summary>
        /// <param name="template">The template.</param>
        /// <param name="logEvent">The event.</param>
        private static string StringFromTemplate(string template, LogEvent logEvent)
        {
            // To access invidual pieces of a Serilog.Event.LogEvent one needs to use a formatter to access the
            // piece of information desired.
            var formatter = new MessageTemplateTextFormatter(template, CultureInfo.InvariantCulture);

            // Write the log event into a string. Why? There is no way access the finished message content in a LogEvent
            // other than by rendering it in a formatter and writing it to a TextWriter, hence the StringWriter.
            using var writer = new StringWriter(CultureInfo.InvariantCulture);
            formatter.Format(logEvent, writer);

            return writer.ToString();
        }

        private static bool TryGetProperty(LogEvent logEvent, string propertyName, out string? result)
        {
            result = null;

            // Only scalar values count. Structured, sequence and dictionary values are treated as
            // absent.
            if (logEvent.Properties.TryGetValue(propertyName, out var value)
                && value is ScalarValue scalarValue)
            {
                result = scalarValue.Value == null ? null : Convert.ToString(scalarValue.Value, CultureInfo.InvariantCulture);
                return true;
            }

            return false;
        }

        private static bool IsExpectedException(Exception ex)
        {
            var providerException = ex as ProviderException;

            return ex is IExpectedException ||
                (
                    providerException != null && providerException.IsAuthenticationError ||
                    ex is WebException);
        }
    }
}
