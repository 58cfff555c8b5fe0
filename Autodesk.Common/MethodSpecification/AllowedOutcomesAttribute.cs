using System;

namespace Autodesk.Common.MethodSpecification;

/// <summary>States how the marked method may end (for readers and analyzers; nothing enforces it at run time).</summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property, Inherited = true)]
public sealed class AllowedOutcomesAttribute : Attribute
{
    public AllowedOutcomesAttribute(AllowedOutcome outcome)
    {
        Outcome = outcome;
    }

    public AllowedOutcome Outcome { get; }
}
