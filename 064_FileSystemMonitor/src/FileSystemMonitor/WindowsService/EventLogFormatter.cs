/*
 * Turns a Serilog event into plain text: the message rendered with invariant culture, any
 * exception framed by blank lines, then one "name = value" line per property and a closing blank
 * line.
 */
using System.Globalization;
using System.IO;
using Serilog.Events;
using Serilog.Formatting;

namespace FileSystemMonitor.WindowsService
{
    public class EventLogFormatter : ITextFormatter
    {
        public void Format(LogEvent logEvent, TextWriter output)
        {
            logEvent.RenderMessage(output, CultureInfo.InvariantCulture);
            output.WriteLine();
            // Events without an exception go straight to the property list.
            if (logEvent.Exception != null)
            {
                output.WriteLine();
                output.WriteLine(logEvent.Exception);
                output.WriteLine();
            }

            foreach (var property in logEvent.Properties)
            {
                output.Write(property.Key + " = ");
                property.Value.Render(output);
                output.WriteLine();
            }
            output.WriteLine();
        }
    }
}
