/*
 * Exposes one read-only flag telling whether diagnostic logging is enabled.
 */
namespace JALVIREX.AddInProcess.Common
{
  internal interface IDiagnosticLoggerSettings
  {
    bool IsEnabled { get; }
  }
}
