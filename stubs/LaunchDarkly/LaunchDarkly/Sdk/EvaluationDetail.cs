// Stand-in for LaunchDarkly.Sdk.EvaluationDetail of the LaunchDarkly SDK.
namespace LaunchDarkly.Sdk;

public readonly struct EvaluationDetail<T>
{
    public EvaluationDetail(T value, EvaluationReason reason)
    {
        Value = value;
        Reason = reason;
    }

    public T Value { get; }

    public EvaluationReason Reason { get; }

    /// <summary>True when the value is the caller's default because the flag could not be evaluated.</summary>
    public bool IsDefaultValue => Reason.Kind == EvaluationReasonKind.Error;
}
