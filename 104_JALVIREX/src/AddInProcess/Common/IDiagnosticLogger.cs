/*
 * Public contract that takes one plain string message per Log call.
 */
namespace JALVIREX.AddInProcess.Common
{
  public interface IDiagnosticLogger
  {
    void Log(string message);
  }
}
