// Stand-in for LaunchDarkly.Sdk.Context of the LaunchDarkly SDK: the evaluation context's key and attributes.
using System.Collections.Generic;

namespace LaunchDarkly.Sdk;

public sealed class Context
{
    internal Context(string key, IReadOnlyDictionary<string, string> attributes)
    {
        Key = key;
        Attributes = attributes;
    }

    public string Key { get; }

    public IReadOnlyDictionary<string, string> Attributes { get; }

    public static ContextBuilder Builder(string key) => new ContextBuilder(key);
}
