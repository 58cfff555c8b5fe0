// Stand-in for LaunchDarkly.Sdk.ContextBuilder of the LaunchDarkly SDK.
using System.Collections.Generic;

namespace LaunchDarkly.Sdk;

public sealed class ContextBuilder
{
    private readonly string _key;
    private readonly Dictionary<string, string> _attributes = new Dictionary<string, string>();

    internal ContextBuilder(string key) => _key = key;

    public ContextBuilder Set(string attributeName, string value)
    {
        _attributes[attributeName] = value;
        return this;
    }

    public Context Build() => new Context(_key, new Dictionary<string, string>(_attributes));
}
