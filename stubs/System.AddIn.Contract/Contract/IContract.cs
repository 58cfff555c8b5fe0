// Stand-in for System.AddIn.Contract.IContract: the base of every pipeline contract. The add-ins run in the host's
// process here (see System.AddIn's AddInToken), so no member is needed to reach a contract across a boundary.
namespace System.AddIn.Contract
{
    public interface IContract
    {
    }
}
