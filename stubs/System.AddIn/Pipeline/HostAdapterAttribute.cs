// Stand-in for System.AddIn.Pipeline.HostAdapterAttribute: marks a host-side adapter, which turns a contract into a host view.
namespace System.AddIn.Pipeline
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class HostAdapterAttribute : Attribute
    {
    }
}
