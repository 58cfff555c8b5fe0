/*
 * Declares AllocConsole as the only member of this interface.
 */
namespace JALVIREX.AddInProcess.Common
{
  internal interface IConsoleMethods
  {
    void AllocConsole();
  }
}
