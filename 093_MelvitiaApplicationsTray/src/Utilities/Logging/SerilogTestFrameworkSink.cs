using System.Collections.Generic;
using System.Linq;
using Autodesk.Extensions;
using JetBrains.Annotations;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Melvitia.Applications.Tray.Utilities.Logging
{
    [UsedImplicitly]
    internal class SerilogTestFrameworkSink : ILogEventSink
    {
        private readonly ITestFrameworkLogger _testFrameworkLogger;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="testFrameworkLogger">Test framework logger to be passed LogForTest calls</param>
        public SerilogTestFrameworkSink(ITestFrameworkLogger testFrameworkLogger)
        {
            Check.IsNotNull(testFrameworkLogger, nameof(testFrameworkLogger));
            _testFrameworkLogger = testFrameworkLogger;
        }

        /// <summary>
        /// Adds a log entry based on the log event in the format specified by the test framework logger.
        /// </summary>
        /// <param name="logEvent">Event logged by the logger.</param>
        public void Emit(LogEvent logEvent)
        {
            // The name passed is that of the LogEvent type, not of the parameter.
            Check.IsNotNull(logEvent, nameof(LogEvent));

            // In Serilog the log entry's template is stored in the Text property.
            // For example, for a log entry "File {0} downloaded from the cloud" the template is "File {FilePath} downloaded from the cloud"
            string messageTemplate = logEvent.MessageTemplate.Text;

            List<KeyValuePair<string, string>> keyValuePairs = new();

            // Add the log entry itself into the key-value pairs list
            keyValuePairs.Add(new KeyValuePair<string, string>("Message", messageTemplate));

            // Add the rest of the information encapsulated in the event into the key-value pairs list.
            // For example, for a template "Downloading file {FilePath}", this would add a key-value pair ("FilePath", <filename>) to the list.
            foreach (KeyValuePair<string, LogEventPropertyValue> property in logEvent.Properties)
            {
                // A scalar that is not a string, such as a number, is converted to text with its
                // ToString; a null scalar stays null.
                string? propertyValueAsString = null;

                if (property.Value is ScalarValue scalarValue)
                {
                    propertyValueAsString = scalarValue.Value?.ToString();
                }
                else
                {
                    // If the value is not a scalar value, just use the ToString.
                    propertyValueAsString = property.Value.ToString();
                }

                // Property names may repeat the "Message" key added above, since duplicates are
                // not checked.
                keyValuePairs.Add(new KeyValuePair<string, string>(property.Key, propertyValueAsString));
            }

            // Pass the information provided to this function by Serilog as a list of name-value pairs to the testFrameworkLogger's 
            // LogForTest function, which was passed into the serilog sink in this class's constructor.
            _testFrameworkLogger?.LogForTest(keyValuePairs.ToArray());
        }
    }

    internal static class SerilogTestFrameworkSinkExtensions
    {
        /// <summary>
        /// Lets the sink be attached with WriteTo.SerilogTestFrameworkSink, as in the
        /// test-framework configuration of the logger.
        /// </summary>
        public static LoggerConfiguration SerilogTestFrameworkSink(
            this LoggerSinkConfiguration loggerConfiguration,
            ITestFrameworkLogger testFrameworkLogger)
        {
            return loggerConfiguration.Sink(
                new SerilogTestFrameworkSink
                    (testFrameworkLogger));
        }
    }
}
