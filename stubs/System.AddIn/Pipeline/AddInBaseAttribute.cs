// Stand-in for System.AddIn.Pipeline.AddInBaseAttribute: marks an add-in view, the base type add-ins derive from.
namespace System.AddIn.Pipeline
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false)]
    public sealed class AddInBaseAttribute : Attribute
    {
    }
}
