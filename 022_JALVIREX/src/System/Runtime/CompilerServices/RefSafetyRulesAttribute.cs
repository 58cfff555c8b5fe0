/*
 * Declares a module-level attribute that stores one integer version, given to its constructor.
 */
namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// At most one may be applied per module, and it is not inherited.
    /// </summary>
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        public readonly int Version;

        public RefSafetyRulesAttribute(int version)
        {
            this.Version = version;
        }
    }
}
