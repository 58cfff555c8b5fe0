// Stand-in for LaunchDarkly.Sdk.EvaluationReasonKind of the LaunchDarkly SDK.
namespace LaunchDarkly.Sdk;

public enum EvaluationReasonKind
{
    Off,
    Fallthrough,
    TargetMatch,
    RuleMatch,
    PrerequisiteFailed,
    Error
}
