/*
 * Base for diagnostic loggers created at startup: subclasses call Log with no argument, so the
 * compiler supplies the calling member's name as the message.
 */
using System.Runtime.CompilerServices;

using JALVIREX.Common.Contracts;

namespace JALVIREX.AddInProcess.Common.DiagnosticLoggers
{
  internal class DiagnosticLoggerBase : ICreateOnStartup
  {
    private readonly IDiagnosticLogger logger;

    public DiagnosticLoggerBase(IDiagnosticLogger logger)
    {
      this.logger = logger ?? throw new System.ArgumentNullException(nameof(logger));
    }

    protected void Log([CallerMemberName] string message = "")
    {
      this.logger.Log(message);
    }
  }
}
