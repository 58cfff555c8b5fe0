/*
 * Declares line-based console writing and reading behind an interface.
 */
namespace JALVIREX.AddInProcess.Common
{
  internal interface IConsole
  {
    void WriteLine(string message);

    string ReadLine();
  }
}
