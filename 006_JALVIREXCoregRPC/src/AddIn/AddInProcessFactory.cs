/*
 * Hands out a new AddInProcess on each call, with no process or gRPC handle attached yet.
 */
using JALVIREX.Common.Contracts.AddIns;

namespace JALVIREX.Core.gRPC.AddIn;

internal sealed class AddInProcessFactory : IAddInProcessFactory
{
    public IAddInProcess Create() => new AddInProcess();
}
