// Stand-in for LaunchDarkly.Sdk.Client.ConfigurationBuilder of the LaunchDarkly SDK.
namespace LaunchDarkly.Sdk.Client;

public sealed class ConfigurationBuilder
{
    private readonly string _mobileKey;
    private bool _evaluationReasons;

    internal ConfigurationBuilder(string mobileKey) => _mobileKey = mobileKey;

    public ConfigurationBuilder EvaluationReasons(bool evaluationReasons)
    {
        _evaluationReasons = evaluationReasons;
        return this;
    }

    public Configuration Build() => new Configuration(_mobileKey, _evaluationReasons);
}
