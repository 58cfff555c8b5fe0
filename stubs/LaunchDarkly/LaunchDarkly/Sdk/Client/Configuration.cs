// Stand-in for LaunchDarkly.Sdk.Client.Configuration of the LaunchDarkly SDK. There is no flag service to
// connect to, so the configuration carries nothing (evaluation reasons are always given).
namespace LaunchDarkly.Sdk.Client;

public sealed class Configuration
{
    internal Configuration()
    {
    }

    public static ConfigurationBuilder Builder(string mobileKey) => new ConfigurationBuilder();
}
