/*
 * Exposes two pipe names, one for control and one for the server.
 */
namespace JALVIREX.AddInProcess.Common
{
  internal interface IPipeInfo
  {
    string ControlPipeName { get; }
    string ServerPipeName { get; }
  }
}
