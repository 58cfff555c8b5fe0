// Stand-in for System.AddIn.Pipeline.AddInAdapterAttribute: marks an add-in-side adapter, which turns an add-in view into a contract.
namespace System.AddIn.Pipeline
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class AddInAdapterAttribute : Attribute
    {
    }
}
