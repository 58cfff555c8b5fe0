// Stand-in for LaunchDarkly.Sdk.LdValue of the LaunchDarkly SDK: a JSON value.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace LaunchDarkly.Sdk;

public readonly struct LdValue
{
    private readonly JToken? _token;

    private LdValue(JToken? token) => _token = token;

    public static LdValue Null => default;

    public static LdValue Parse(string json) => new LdValue(JToken.Parse(json));

    public bool IsNull => _token is null || _token.Type == JTokenType.Null;

    public string? AsString => IsNull ? null : _token!.Type == JTokenType.String ? (string?)_token : _token.ToString(Newtonsoft.Json.Formatting.None);

    public IReadOnlyList<LdValue> List => _token is JArray array ? array.Select(t => new LdValue(t)).ToList() : new List<LdValue>();

    public IReadOnlyDictionary<string, LdValue> Dictionary
        => _token is JObject obj ? obj.Properties().ToDictionary(p => p.Name, p => new LdValue(p.Value)) : new Dictionary<string, LdValue>();

    public override string ToString() => IsNull ? "null" : _token!.ToString(Newtonsoft.Json.Formatting.None);
}
