/*
 * Declares access to command-line arguments and to named environment variables.
 */
using System.Collections.Generic;

namespace JALVIREX.AddInProcess.Common
{
  internal interface IEnvironment
  {
    IReadOnlyCollection<string> GetCommandLineArgs();

    string GetEnvironmentVariable(string variable);
  }
}
