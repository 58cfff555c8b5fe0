// Stand-in for System.AddIn.Pipeline.ContractBase: the base of the adapters that implement a contract, a
// MarshalByRefObject that .NET remoting carries between the host and an add-in process as a proxy. It lives as long as
// its process (no remoting lease ends it).
using System.AddIn.Contract;

namespace System.AddIn.Pipeline
{
    public class ContractBase : MarshalByRefObject, IContract
    {
        public override object InitializeLifetimeService() => null;
    }
}
