/*
 * Thin adapter that forwards initialization state, the context and flag evaluations to a
 * LaunchDarkly LdClient. Because Dispose disposes that client, the wrapper owns it.
 */
using System;
using Melvitia.Common.Contracts.Interfaces;
using LaunchDarkly.Sdk;
using LaunchDarkly.Sdk.Client;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// A consistent interface for the LaunchDarkly client to avoid version-specific APIs.
    /// </summary>
    internal sealed class LdClientWrapper : ILdClient, IDisposable
    {
        private readonly LdClient _ldClient;

        public LdClientWrapper(LdClient client)
        {
            _ldClient = client;
        }

        public bool Initialized => _ldClient.Initialized;

        public Context Context => _ldClient.Context;

        /// <summary>
        /// The default is passed to the SDK, which returns it in the detail when the flag cannot be
        /// evaluated.
        /// </summary>
        public EvaluationDetail<bool> BoolVariationDetail(string key, bool defaultValue)
        {
            return _ldClient.BoolVariationDetail(key, defaultValue);
        }

        public EvaluationDetail<int> IntVariationDetail(string key, int defaultValue)
        {
            return _ldClient.IntVariationDetail(key, defaultValue);
        }

        public EvaluationDetail<LdValue> JsonVariationDetail(string key, LdValue defaultValue)
        {
            return _ldClient.JsonVariationDetail(key, defaultValue);
        }

        public void Dispose()
        {
            _ldClient.Dispose();
        }
    }
}
