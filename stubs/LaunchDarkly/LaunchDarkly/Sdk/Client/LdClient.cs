// Stand-in for LaunchDarkly.Sdk.Client.LdClient of the LaunchDarkly SDK. There is no flag
// service here: a flag's value is the program's appSetting "LaunchDarkly.Flag.<flag key>" (JSON
// for structured values); a flag without a setting evaluates to the default with an error
// reason (FLAG_NOT_FOUND), as the real client does for an unknown flag.
using System;
using System.Configuration;
using Newtonsoft.Json;

namespace LaunchDarkly.Sdk.Client;

public sealed class LdClient : IDisposable
{
    public const string FlagSettingPrefix = "LaunchDarkly.Flag.";

    private LdClient(Context context)
    {
        Context = context;
    }

    public Context Context { get; }

    public bool Initialized { get; private set; }

    public static LdClient Init(Configuration configuration, Context context, TimeSpan maxWaitTime)
        => new LdClient(context) { Initialized = true };

    public EvaluationDetail<bool> BoolVariationDetail(string key, bool defaultValue = false)
        => Evaluate(key, defaultValue, text => bool.Parse(text));

    public EvaluationDetail<int> IntVariationDetail(string key, int defaultValue = 0)
        => Evaluate(key, defaultValue, text => int.Parse(text, System.Globalization.CultureInfo.InvariantCulture));

    public EvaluationDetail<LdValue> JsonVariationDetail(string key, LdValue defaultValue)
        => Evaluate(key, defaultValue, LdValue.Parse);

    public void Dispose() => Initialized = false;

    private static EvaluationDetail<T> Evaluate<T>(string key, T defaultValue, Func<string, T> parse)
    {
        var text = ConfigurationManager.AppSettings[FlagSettingPrefix + key];
        if (text is null)
        {
            return new EvaluationDetail<T>(defaultValue, new EvaluationReason(EvaluationReasonKind.Error, "FLAG_NOT_FOUND"));
        }

        try
        {
            return new EvaluationDetail<T>(parse(text.Trim()), new EvaluationReason(EvaluationReasonKind.Fallthrough));
        }
        catch (Exception ex) when (ex is FormatException || ex is JsonException || ex is OverflowException)
        {
            return new EvaluationDetail<T>(defaultValue, new EvaluationReason(EvaluationReasonKind.Error, "WRONG_TYPE"));
        }
    }
}
