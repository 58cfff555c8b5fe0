// Stand-in for System.AddIn.Contract.IContract: the base of every pipeline contract; no caller uses its members.
namespace System.AddIn.Contract
{
    public interface IContract
    {
    }
}
