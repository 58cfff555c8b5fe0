// Stand-in for System.AddIn.Pipeline.AddInContractAttribute: marks a contract, the pipeline segment between the adapters.
namespace System.AddIn.Pipeline
{
    [AttributeUsage(AttributeTargets.Interface, AllowMultiple = false)]
    public sealed class AddInContractAttribute : Attribute
    {
    }
}
