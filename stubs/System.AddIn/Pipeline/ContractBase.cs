// Stand-in for System.AddIn.Pipeline.ContractBase: the base of the add-in-side adapters that implement a contract.
// It stays a MarshalByRefObject, as the framework's is; the add-ins run in the host's process here.
using System.AddIn.Contract;

namespace System.AddIn.Pipeline
{
    public class ContractBase : MarshalByRefObject, IContract
    {
    }
}
