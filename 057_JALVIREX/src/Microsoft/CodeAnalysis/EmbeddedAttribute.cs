/*
 * Declares a member-less attribute, EmbeddedAttribute, that may be applied to classes, interfaces,
 * enums, structs and delegates.
 */
namespace Microsoft.CodeAnalysis
{
    [global::System.AttributeUsage(
        global::System.AttributeTargets.Class | 
        global::System.AttributeTargets.Interface | 
        global::System.AttributeTargets.Enum | 
        global::System.AttributeTargets.Struct | 
        global::System.AttributeTargets.Delegate)]
    sealed class EmbeddedAttribute : global::System.Attribute { }
}
