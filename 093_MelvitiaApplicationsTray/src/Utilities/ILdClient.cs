/*
 * Wraps LaunchDarkly flag evaluation for bool, int and JSON flags. Each lookup returns an
 * EvaluationDetail holding the value and the SDK's evaluation reason, and the given default stands
 * in when evaluation fails. The wrapper also exposes whether it is initialized and its current
 * Context.
 */
using System;
using LaunchDarkly.Sdk;
using LaunchDarkly.Sdk.Client;

namespace Melvitia.Applications.Tray.Utilities;

internal interface ILdClient : IDisposable
{
    bool Initialized { get; }
    Context Context { get; }

    /// <seealso cref="LdClient.BoolVariationDetail(string, bool)"/>
    EvaluationDetail<bool> BoolVariationDetail(string key, bool defaultValue);
    
    /// <seealso cref="LdClient.IntVariationDetail(string, int)"/>
    EvaluationDetail<int> IntVariationDetail(string key, int defaultValue);
    
    /// <seealso cref="LdClient.JsonVariationDetail(string, LdValue)"/>
    EvaluationDetail<LdValue> JsonVariationDetail(string key, LdValue defaultValue);
}
