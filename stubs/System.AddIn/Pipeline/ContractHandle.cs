// Stand-in for System.AddIn.Pipeline.ContractHandle: a host-side adapter holds one to keep its contract alive for as
// long as the adapter lives; the contracts have no remoting lease that ends them (see ContractBase), so holding the
// reference does that.
using System.AddIn.Contract;

namespace System.AddIn.Pipeline
{
    public class ContractHandle
    {
        public ContractHandle(IContract contract)
        {
            _contract = contract ?? throw new ArgumentNullException(nameof(contract));
        }

        private readonly IContract _contract;
    }
}
