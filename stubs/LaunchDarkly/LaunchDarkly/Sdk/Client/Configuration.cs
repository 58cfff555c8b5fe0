// Stand-in for LaunchDarkly.Sdk.Client.Configuration of the LaunchDarkly SDK.
namespace LaunchDarkly.Sdk.Client;

public sealed class Configuration
{
    internal Configuration(string mobileKey, bool evaluationReasons)
    {
        MobileKey = mobileKey;
        EvaluationReasons = evaluationReasons;
    }

    public string MobileKey { get; }

    public bool EvaluationReasons { get; }

    public static ConfigurationBuilder Builder(string mobileKey) => new ConfigurationBuilder(mobileKey);
}
