/*
 * Creates a new CoreCallback, with its own unsignaled event, on each call.
 */
using JALVIREX.Core.Contracts;

namespace JALVIREX.Core
{
    internal class JALVIREXCoreFactory : IFOSCoreFactory
    {
        public ICoreCallback CreateCoreCallback()
        {
            return new CoreCallback();
        }
    }
}
