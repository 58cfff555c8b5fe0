/*
 * Lets a logger configuration add the ADP sink as WriteTo.SerilogAdpSink().
 */
using Serilog;
using Serilog.Configuration;

namespace Melvitia.Applications.Tray.Utilities.Logging
{
    public static class SerilogAdpSinkExtensions
    {
        public static LoggerConfiguration SerilogAdpSink(
            this LoggerSinkConfiguration loggerConfiguration)
        {
            // Each call builds its own sink instance, which keeps no state.
            return loggerConfiguration.Sink(new SerilogAdpSink());
        }
    }
}
