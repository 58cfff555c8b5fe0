/*
 * Writes a Serilog event as plain text: the rendered message, then the exception if there is one,
 * then one "key = value" line per property, with a blank line at the end to separate events.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using Serilog.Events;
using Serilog.Formatting;

namespace Melvitia.Applications.Tray.Utilities.Logging
{
    public class EventLogFormatter : ITextFormatter
    {
        public void Format(LogEvent logEvent, TextWriter output)
        {
            // Invariant culture makes numbers and dates render the same whatever the machine's
            // locale.
            logEvent.RenderMessage(output, CultureInfo.InvariantCulture);
            output.WriteLine();

            if (logEvent.Exception != null)
            {
                // Blank lines set the exception apart from the message and the property lines.
                output.WriteLine();
                output.WriteLine(logEvent.Exception);
                output.WriteLine();
            }

            foreach (KeyValuePair<string, LogEventPropertyValue> property in logEvent.Properties)
            {
                output.Write($"{property.Key} = ");
                property.Value.Render(output);
                output.WriteLine();
            }

            output.WriteLine();
        }
    }
}
