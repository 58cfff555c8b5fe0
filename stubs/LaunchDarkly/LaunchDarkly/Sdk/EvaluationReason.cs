// Stand-in for LaunchDarkly.Sdk.EvaluationReason of the LaunchDarkly SDK.
namespace LaunchDarkly.Sdk;

public readonly struct EvaluationReason
{
    private readonly string? _detail;

    public EvaluationReason(EvaluationReasonKind kind, string? detail = null)
    {
        Kind = kind;
        _detail = detail;
    }

    public EvaluationReasonKind Kind { get; }

    public override string ToString() => _detail is null ? Kind.ToString().ToUpperInvariant() : $"{Kind.ToString().ToUpperInvariant()}({_detail})";
}
