namespace Autodesk.Common.MethodSpecification;

/// <summary>How a method may end, as its specification promises.</summary>
public enum AllowedOutcome
{
    /// <summary>The method may return or throw.</summary>
    ReturnsOrThrows,

    /// <summary>The method returns and never lets an exception out.</summary>
    StrictlyNeverThrows,
}
