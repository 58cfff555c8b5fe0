// Stand-in for LaunchDarkly.Sdk.Client.ConfigurationBuilder of the LaunchDarkly SDK.
namespace LaunchDarkly.Sdk.Client;

public sealed class ConfigurationBuilder
{
    internal ConfigurationBuilder()
    {
    }

    public ConfigurationBuilder EvaluationReasons(bool evaluationReasons) => this;

    public Configuration Build() => new Configuration();
}
